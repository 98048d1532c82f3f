/*
 * Keeps world map state built from server JSON. parse can pass the payload to
 * DataCache.playerData, rebuild the world list of MapAreaData from "world", and store a single
 * "map" area by its name. getAreaMap then finds areas in the world list by room id.
 */
using System.Collections.Generic;
using SimpleJson;

namespace com.spring.jsgs.domain
{
    public class SceneData
    {

        public List<MapAreaData> worldMapDataList = new List<MapAreaData>();
        public Dictionary<string, MapAreaData> areaMapData = new Dictionary<string, MapAreaData>();
        public SimpleJson.JsonObject mapMsgObj;

        /// <summary>
        /// -1 means no map has been seen yet. parse sets it from the first "map" payload only, and
        /// later maps leave it unchanged.
        /// </summary>
        public int currentMapId = -1;

        public int mapGrade = 0;
        public bool isNoviceMap = false;
        
        public bool isfightRoom= false; 

        public void parse(JsonObject data)
        {
            if (data.ContainsKey("curPlayer"))
            {
                // The whole payload is passed on, not the "curPlayer" value.
                DataCache.playerData.parse(data);
            }

            if (data.ContainsKey("world"))
            {
                List<object> worldData = JsonTransform.josnToArray((JsonObject) data["world"]);
                worldMapDataList = new List<MapAreaData>();
                for (int i = 0; i < worldData.Count; i++)
                {
                    MapAreaData mapData = new MapAreaData();
                    mapData.parse((JsonObject) worldData[i]);
                    worldMapDataList.Add(mapData);
                }
            }

            if (data.ContainsKey("map"))
            {
                MapAreaData areaData = new MapAreaData();
                areaData.parse((JsonObject) data["map"]);
                if (currentMapId < 0)
                {
                    currentMapId = areaData.roomId;
                }

                // Areas are keyed by roomName, so a later map with the same name replaces the
                // earlier one. A map sent without "name" leaves roomName null, and Dictionary
                // rejects a null key with ArgumentNullException.
                if (areaMapData.ContainsKey(areaData.roomName))
                {
                    areaMapData[areaData.roomName] = areaData;
                }
                else
                {
                    areaMapData.Add(areaData.roomName, areaData);
                }
                
            }
        }

        /// <summary>
        /// Linear search of worldMapDataList for the first roomId equal to aId. Returns null when
        /// nothing matches, including before any "world" payload has been parsed.
        /// </summary>
        public MapAreaData getAreaMap(long aId)
        {
            MapAreaData aData = null;
            int len = worldMapDataList.Count;

            for (int i = 0; i < len; i++)
            {
                if (aId == worldMapDataList[i].roomId)
                {
                    aData = worldMapDataList[i];
                    break;
                }
            }

            return aData;
        }
    }
}
