/*
 * Builds one map room or area from a server JsonObject. parse copies each optional key into its
 * field, puts the four "size" numbers into a new RoomAreaSize, and parses every "link" entry as a
 * further MapAreaData through this same method. bornRoomList has no initializer and is only
 * created by parse, so getBornRoomsId must not run before parse. A missing key keeps the field's
 * current value rather than clearing it.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using SimpleJson;
using UnityEngine;

namespace com.spring.jsgs.domain
{
    public class MapAreaData
    {
        public int roomId;
        public string roomName;
        public string roomAreaName;
        public string roomDescription;
        public int roomX;
        public int roomY;
        public RoomAreaSize roomAreaSize;
        /// <summary>
        /// 当前地图的版本
        /// </summary>
        public float mapVersion = 0;

        /// <summary>
        /// 当前地图背景
        /// </summary>
        public string mapBgPath;
        public List<int> bornRoomList;
        /// <summary>
        /// 地图连接列表
        /// </summary>
        public List<MapAreaData> mapList=new List<MapAreaData>();

        public List<Monster> monsterList = new List<Monster>();
        public List<GameNPC> npcList = new List<GameNPC>();
        public List<Goods> goodsList = new List<Goods>();
        public string textColor;
        public List<int> mobList;

        public void parse(JsonObject data)
        {
            if (data.ContainsKey("id"))
            {
                roomId = Convert.ToInt32(data["id"]);
            }

            if (data.ContainsKey("name"))
            {
                roomName = Convert.ToString(data["name"]);
            }


            if (data.ContainsKey("areaName"))
            {
                roomAreaName = Convert.ToString(data["areaName"]);
            }

            if (data.ContainsKey("desc"))
            {
                roomDescription = Convert.ToString(data["desc"]);
            }

            if (data.ContainsKey("bg"))
            {
                mapBgPath = Convert.ToString(data["bg"]);
            }
            if (data.ContainsKey("textColor"))
            {
                textColor = Convert.ToString(data["textColor"]);
            }

            if (data.ContainsKey("x"))
            {
                roomX = Convert.ToInt32(data["x"]);
            }

            if (data.ContainsKey("y"))
            {
                roomY = Convert.ToInt32(data["y"]);
            }

            if (data.ContainsKey("size"))
            {
                // A new RoomAreaSize replaces any earlier one, so all four widths come from this
                // payload's "size" object; any of its keys that are absent read as 0.
                roomAreaSize = new RoomAreaSize();
                JsonObject mapSizeData = new JsonObject();
                mapSizeData = (JsonObject) data["size"];
                roomAreaSize.parse(mapSizeData);
            }

            if (data.ContainsKey("link"))
            {
                // Each "link" element recurses into parse, so a linked room's own "link" nests
                // more MapAreaData objects. The list is rebuilt only when the key is present;
                // otherwise the earlier list, or the initial empty one, stays.
                List<object> worldData = JsonTransform.josnToArray((JsonObject) data["link"]);
                mapList = new List<MapAreaData>();
                for (int i = 0; i < worldData.Count; i++)
                {
                    MapAreaData mapData = new MapAreaData();
                    mapData.parse((JsonObject) worldData[i]);
                    mapList.Add(mapData);
                }
            }
            // Created anew on every parse whether or not "bornRooms" is sent, so after any parse
            // the list is not null; with no key it is empty.
            bornRoomList = new List<int>();
            if (data.ContainsKey("bornRooms"))
            {
                List<object> bornRooms = JsonTransform.josnToArray((JsonObject)data["bornRooms"]);
                for (int j = 0; j < bornRooms.Count; j++)
                {
                    int itemRoom = Convert.ToInt32(bornRooms[j]);
                    bornRoomList.Add(itemRoom);
                }
            }
        }

        /// <summary>
        /// Picks a random id from bornRoomList. UnityEngine.Random.Range with int arguments
        /// excludes its upper bound, so for [101, 205, 307] k is 3 and the index is 0, 1 or 2. An
        /// empty list returns 0. Before the first parse bornRoomList is null and the Count read
        /// throws NullReferenceException.
        /// </summary>
        public int getBornRoomsId()
        {
            int bornId = 0;
            int k = bornRoomList.Count;
            if(k > 0)
            {
                int indexRoom = UnityEngine.Random.Range(0, k);
                bornId = bornRoomList[indexRoom];
            }
           
            return bornId;
        }
    }

    /// <summary>
    /// ProtoMember numbers 1 to 4 are the protobuf wire keys of the four widths, so renumbering
    /// them breaks data already serialized with them.
    /// </summary>
    [ProtoContract]
    public class RoomAreaSize
    {
        ///左边宽度
        [ProtoMember(1)] public int leftWidth;

        ///右边宽度
        [ProtoMember(2)] public int rightWidth;

        ///顶部宽度
        [ProtoMember(3)] public int topWidth;

        ///下放宽度
        [ProtoMember(4)] public int belowWidth;

        public RoomAreaSize()
        {
        }

        /// <summary>
        /// Maps w1 to leftWidth, w2 to rightWidth, h1 to topWidth and h2 to belowWidth; an absent
        /// key keeps the field's current value, which is 0 on a fresh instance.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("w1"))
            {
                leftWidth = Convert.ToInt32(data["w1"]);
            }

            if (data.ContainsKey("w2"))
            {
                rightWidth = Convert.ToInt32(data["w2"]);
            }

            if (data.ContainsKey("h1"))
            {
                topWidth = Convert.ToInt32(data["h1"]);
            }

            if (data.ContainsKey("h2"))
            {
                belowWidth = Convert.ToInt32(data["h2"]);
            }
        }
    }
}
