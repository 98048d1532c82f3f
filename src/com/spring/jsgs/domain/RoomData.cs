/*
 * Builds the contents of one game room from server JSON and declares the protobuf contract for
 * storing them. RoomData.parse reads the room id and head count, hands the "entities" object to
 * RoomDetailData, and calls dispath last. RoomDetailData fills lists of Monster, GameNPC and
 * PlayerData from the mob, mirror, npc and player arrays, and its lookup methods search the room
 * held in DataCache.roomData. Monster and GameNPC each parse one entity, resolve extra data from
 * DataCache lists by kindId, and turn acceptAction names into EntityMutualType values.
 */
using System;
using System.Collections.Generic;
using garnotix.units;
using ProtoBuf;
using SimpleJson;

namespace com.spring.jsgs.domain
{
    /// <summary>
    /// The ProtoMember tags are protobuf wire keys: 1 to 3 here, 4 to 8 in RoomDetailData, 9 to 15
    /// in GameNPC and 16 to 26 in Monster. Renumbering one makes data already serialized read into
    /// the wrong field or be dropped.
    /// </summary>
    [ProtoContract]
    public class RoomData : DataBase
    {
        [ProtoMember(1)]
        ///房间id
        public int roomId;
        [ProtoMember(2)]
        ///房间详细信息
        public RoomDetailData roomDetailData;
        [ProtoMember(3)]
        ///人数
        public int count;

        public RoomData()
        {
           
        }

        /// <summary>
        /// Fields are set only for keys that are present. roomDetailData is replaced only when
        /// "entities" arrives, so a payload without it keeps the earlier room contents. dispath
        /// runs after every field from this payload has been assigned.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("roomId"))
                roomId = Convert.ToInt32(data["roomId"]);
            if (data.ContainsKey("count"))
                count = Convert.ToInt32(data["count"]);
            if (data.ContainsKey("entities"))
            {
                roomDetailData = new RoomDetailData();
                JsonObject detailData = new JsonObject();
                detailData = (JsonObject) data["entities"];
                roomDetailData.parse(detailData);
            }
            dispath();
        }
    }

    [ProtoContract]
    public class RoomDetailData
    {
        [ProtoMember(4)]
        public List<Monster> monsterList;
        [ProtoMember(5)]
        public List<GameNPC> npcList;
        [ProtoMember(6)]
        public List<PlayerData> playerList;
        [ProtoMember(7)]
        public List<Goods> itemsList;
        [ProtoMember(8)]
        public int length;

        public RoomDetailData()
        {
        }

        /// <summary>
        /// All four lists are replaced with new empty ones on every call, so entities from an
        /// earlier parse do not carry over, even for arrays the new payload omits. length is copied
        /// from the payload, not counted from the lists.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("length"))
                length = Convert.ToInt32((data["length"]));
            
            npcList = new List<GameNPC>();
            monsterList = new List<Monster>();
            playerList = new List<PlayerData>();
            itemsList = new List<Goods>();
            if (data.ContainsKey("mob"))
            {
                List<object> list = JsonTransform.josnToArray((JsonObject) data["mob"]);
                for (int i = 0; i < list.Count; i++)
                {
                    Monster m = new Monster();
                    m.parse((JsonObject) list[i]);
                    monsterList.Add(m);
                }
            }
            // Entries under "mirror" are parsed as Monster and appended after the "mob" entries in
            // the same monsterList. Monster.parse sets their entityType to Mirror only if the
            // matching character kind is "mirror".
            if (data.ContainsKey("mirror"))
            {
                List<object> list = JsonTransform.josnToArray((JsonObject) data["mirror"]);
                for (int i = 0; i < list.Count; i++)
                {
                    Monster m = new Monster();
                    m.parse((JsonObject) list[i]);
                    monsterList.Add(m);
                }
            }

            if (data.ContainsKey("npc"))
            {
                List<object> list = JsonTransform.josnToArray((JsonObject) data["npc"]);
                for (int i = 0; i < list.Count; i++)
                {
                    GameNPC gameNpc = new GameNPC();
                    gameNpc.parse((JsonObject) list[i]);
                    npcList.Add(gameNpc);
                }
            }

            if (data.ContainsKey("player"))
            {
                List<object> list = JsonTransform.josnToArray((JsonObject) data["player"]);
                for (int i = 0; i < list.Count; i++)
                {
                    // Null slots are skipped. Each entry is wrapped in a new JsonObject under the
                    // key "player", so PlayerData.parse receives it under that key rather than as
                    // the top-level object.
                    if (list[i] != null)
                    {
                        JsonObject playerSet = new JsonObject();
                        playerSet.Add("player", list[i]);
                        PlayerData pd = new PlayerData();
                        pd.parse(playerSet);
                        playerList.Add(pd);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search for the first NPC whose entityId equals tId, returning null when none
        /// matches. It reads DataCache.roomData.roomDetailData.npcList, not this instance's
        /// npcList, so the result is the same whichever RoomDetailData it is called on, and
        /// DataCache.roomData must already hold a room with parsed entities.
        /// </summary>
        public GameNPC getNPC(int tId)
        {
            GameNPC targetEnity = null;
            List<GameNPC> npcList = DataCache.roomData.roomDetailData.npcList;
            int len = npcList.Count;
            
            for (int i = 0; i < len; i++)
            {
                if (npcList[i].entityId == tId)
                {
                    targetEnity = npcList[i];
                    break;
                }
            }
            
            return targetEnity;
        }
        /// <summary>
        /// 得到对战实体信息
        /// </summary>
        /// <param name="tId"></param>
        /// <param name="isMonster">是否必须被挑战方必须是monster</param>
        /// <returns></returns>
        public FightEntity getFightEntityData(long tId, bool isMonster)
        {
            // Players are searched first, again in DataCache.roomData rather than this instance; a
            // player with id tId is returned even when isMonster is true.
            FightEntity targetEnity = null;
            List<PlayerData> playerDatas = DataCache.roomData.roomDetailData.playerList;
            int len = playerDatas.Count;
            for (int i = 0; i < len; i++)
            {
                if (playerDatas[i].entityId == tId)
                {
                    targetEnity = playerDatas[i];
                    break;
                }
            }

            // Monsters are searched only when no player matched and isMonster is true. For a tId
            // that matches only a monster, isMonster true returns that Monster and isMonster false
            // returns null.
            if (targetEnity == null && isMonster)
            {
                List<Monster> monsterDatas = DataCache.roomData.roomDetailData.monsterList;
                int monsterLen = monsterDatas.Count;
                for (int j = 0; j < monsterLen; j++)
                {
                    if (monsterDatas[j].entityId == tId)
                    {
                        targetEnity = monsterDatas[j];
                        break;
                    }
                }
            }

            return targetEnity;
        }
    }

    [ProtoContract]
    public class Monster : FightEntity
    {
        [ProtoMember(16)]
        public int areaId;
        [ProtoMember(17)]
        public int mobNum;
        [ProtoMember(18)]
        public string kind;
        [ProtoMember(19)]
        public string englishName;
        [ProtoMember(20)]
        public string type;
        [ProtoMember(21)]
        public int mobLevel;
        [ProtoMember(22)]
        public int roomId;
        [ProtoMember(23)]
        public bool died;
        [ProtoMember(24)]
        public int level;
        [ProtoMember(25)]
        public int age;
        [ProtoMember(26)]
        public int sex;

        /// <summary>
        /// These four fields carry no ProtoMember attribute, so they are outside the protobuf
        /// contract and are only set by parse.
        /// </summary>
        public List<object> eTypeList;
        public int weaponKindId;
        public EquipmentData weapon;
        public CharacterData characterData;

        public Monster()
        {
        }

        /// <summary>
        /// Every key is optional, and a missing one keeps the current value. Order matters: kindId
        /// is read before the DataCache.characterList lookup below, and hp is read before the
        /// status is derived from it.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("entityId"))
            {
                entityId = Convert.ToInt64(data["entityId"]);
            }

            if (data.ContainsKey("kindId"))
            {
                kindId = Convert.ToInt64(data["kindId"]);
            }

            if (data.ContainsKey("areaId"))
            {
                areaId = Convert.ToInt32(data["areaId"]);
            }

            if (data.ContainsKey("kind"))
            {
                kind = Convert.ToString(data["kind"]);
            }

            if (data.ContainsKey("kindName"))
            {
                kindName = Convert.ToString(data["kindName"]);
            }

            // When both "kindName" and "name" are sent, "name" is read second and wins.
            if (data.ContainsKey("name"))
            {
                kindName = Convert.ToString(data["name"]);
            }

            if (data.ContainsKey("englishName"))
            {
                englishName = Convert.ToString(data["englishName"]);
            }

            if (data.ContainsKey("hp"))
            {
                hp = Convert.ToInt32(data["hp"]);
            }

            if (data.ContainsKey("level"))
            {
                level = Convert.ToInt32(data["level"]);
            }

            if (data.ContainsKey("age"))
            {
                age = Convert.ToInt32(data["age"]);
            }

            if (data.ContainsKey("sex"))
            {
                sex = Convert.ToInt32(data["sex"]);
            }

            if (data.ContainsKey("weaponKindId"))
            {
                weaponKindId = Convert.ToInt32(data["weaponKindId"]);
                // weapon is looked up in DataCache.equipmentList by weaponKindId during parse, so
                // this step depends on that list being populated before monsters are parsed.
                weapon = DataCache.equipmentList.getEqData(weaponKindId);
            }

            if (data.ContainsKey("np"))
            {
                // np and maxNp are converted to text first. An empty text leaves the previous
                // value, and any other text goes through Convert.ToInt64, which throws
                // FormatException unless it is a whole number.
                string npStr = Convert.ToString(data["np"]);
                if(npStr != string.Empty)
                    np = Convert.ToInt64(npStr);
            }

            if (data.ContainsKey("maxHp"))
            {
                maxHp = Convert.ToInt32(data["maxHp"]);
            }

            if (data.ContainsKey("maxNp"))
            {
                string maxNpStr = Convert.ToString(data["maxNp"]);
                if(maxNpStr != string.Empty)
                    maxNp = Convert.ToInt64(maxNpStr);
            }

            if (data.ContainsKey("type"))
            {
                type = Convert.ToString(data["type"]);
            }

            // The same "level" value that filled level above also fills mobLevel, so both hold the
            // same number after a parse that includes the key.
            if (data.ContainsKey("level"))
            {
                mobLevel = Convert.ToInt32(data["level"]);
            }

            if (data.ContainsKey("roomId"))
            {
                roomId = Convert.ToInt32(data["roomId"]);
            }

            // Status is first derived from hp and then overridden by the flags. When "faint" is
            // present, "died" is not read at all. For example, hp 0 with faint 1 gives Faint; hp
            // 50 with no faint key and died 1 gives Died; hp 50 with faint 0 and died 1 stays
            // Alive.
            if (hp > 0)
            {
                entityStatus = EntityStatus.Alive;
            }
            else
            {
                entityStatus = EntityStatus.Died;
            }

            if (data.ContainsKey("faint"))
            {
                if (Convert.ToInt32(data["faint"]) == 1)
                {
                    entityStatus = EntityStatus.Faint;
                }
            }
            else if (data.ContainsKey("died"))
            {
                if (Convert.ToInt32(data["died"]) == 1)
                {
                    entityStatus = EntityStatus.Died;
                }
            }
            // Starts as Humanity and changes only when the first character entry whose id equals
            // kindId has one of the six listed kinds. A match with any other kind keeps Humanity
            // but still sets characterData. With no match, characterData keeps its previous value.
            entityType = EntityType.Humanity;
            int len = DataCache.characterList.characterList.Count;
            for (int i = 0; i < len; i++)
            {
                if (kindId == DataCache.characterList.characterList[i].id)
                {
                    characterData = DataCache.characterList.characterList[i];
                    if (characterData.kind == "snake")
                    {
                        entityType = EntityType.Snake;
                    }
                    else if (characterData.kind == "beast")
                    {
                        entityType = EntityType.Beast;
                    }
                    else if (characterData.kind == "animal")
                    {
                        entityType = EntityType.Animal;
                    }
                    else if (characterData.kind == "bird")
                    {
                        entityType = EntityType.Bird;
                    }
                    else if (characterData.kind == "madman")
                    {
                        entityType = EntityType.Madman;
                    }
                    else if (characterData.kind == "mirror")
                    {
                        entityType = EntityType.Mirror;
                    }
                    break;
                }
            }

            // eTypeList is rebuilt on every parse. Once its text is non-empty, the acceptAction
            // value is cast to JsonObject. Each known name maps to an EntityMutualType and any
            // other name is added as the raw string, so the list mixes enum values and strings.
            // GameNPC.parse uses the same table, so a new name has to be added in both places.
            eTypeList = new List<object>();
            if (data.ContainsKey("acceptAction"))
            {
                string testStr = data["acceptAction"].ToString();
                if (testStr != string.Empty)
                {
                    List<object> actionList = JsonTransform.josnToArray((JsonObject) data["acceptAction"]);
                    for (int i = 0; i < actionList.Count; i++)
                    {
                        string type = Convert.ToString(actionList[i]);
                        EntityMutualType mutulType = EntityMutualType.Null;
                        if (type == "entrust")
                        {
                            mutulType = EntityMutualType.Entrust;
                        }
                        else if (type == "list")
                        {
                            mutulType = EntityMutualType.Business;
                        }
                        else if (type == "money")
                        {
                            mutulType = EntityMutualType.Exchange;
                        }
                        else if (type == "learn")
                        {
                            mutulType = EntityMutualType.Learning;
                        }
                        else if (type == "talk")
                        {
                            mutulType = EntityMutualType.Dialog;
                        }
                        else if (type == "getWeapon")
                        {
                            mutulType = EntityMutualType.GetWeapon;
                        }
                        else if (type == "buyPlayer")
                        {
                            mutulType = EntityMutualType.BuyPlayer;
                        }
                        else if (type == "sellPlayer")
                        {
                            mutulType = EntityMutualType.SellPlayer;
                        }
                        else if (type == "兑换礼包")
                        {
                            mutulType = EntityMutualType.ExchangePackage;
                        }
                        if (mutulType != EntityMutualType.Null)
                        {
                            eTypeList.Add(mutulType);
                        }
                        else
                        {
                            eTypeList.Add(type);
                        }
                    }
                }
            }

        }
    }

    [ProtoContract]
    public class GameNPC : EntityBase
    {
        [ProtoMember(9)]
        public string npcName;
        [ProtoMember(10)]
        public int roomId;
        /// <summary>
        /// Starts as Other; GameNPC.parse does not change it.
        /// </summary>
        [ProtoMember(11)]
        public EntityType entityType = EntityType.Other;
        [ProtoMember(12)]
        public NPCData npcData;
        [ProtoMember(13)]
        public NPCModelData npcModelData;
        /// <summary>
        /// null until parse runs; parse then replaces it with a list, which is empty when no
        /// acceptAction is sent.
        /// </summary>
        [ProtoMember(14)]
        public List<object> eTypeList = null;
        [ProtoMember(15)]
        public int imgId;

        public GameNPC()
        {
        }

        /// <summary>
        /// Missing keys keep their current values, with two exceptions: imgId is reset to -1 first,
        /// so an absent "imgId" yields -1, and eTypeList is rebuilt every time using the same
        /// action table as Monster.parse.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("entityId"))
            {
                entityId = Convert.ToInt64(data["entityId"]);
            }

            if (data.ContainsKey("kindId"))
            {
                kindId = Convert.ToInt64(data["kindId"]);
            }

            if (data.ContainsKey("roomId"))
            {
                roomId = Convert.ToInt32(data["roomId"]);
            }

            // npcName mirrors kindName only when "name" is present; otherwise both keep what they
            // had.
            if (data.ContainsKey("name"))
            {
                kindName = Convert.ToString(data["name"]);
                npcName = kindName;
            }
            
            imgId = -1;
            if(data.ContainsKey("imgId"))
            {
                imgId = Convert.ToInt32(data["imgId"]);
            }
            eTypeList = new List<object>();
            if (data.ContainsKey("acceptAction"))
            {
                string testStr = data["acceptAction"].ToString();
                if (testStr != string.Empty)
                {
                    List<object> actionList = JsonTransform.josnToArray((JsonObject) data["acceptAction"]);
                    for (int i = 0; i < actionList.Count; i++)
                    {
                        string type = Convert.ToString(actionList[i]);
                        EntityMutualType mutulType = EntityMutualType.Null;
                        if (type == "entrust")
                        {
                            mutulType = EntityMutualType.Entrust;
                        }
                        else if (type == "list")
                        {
                            mutulType = EntityMutualType.Business;
                        }
                        else if (type == "money")
                        {
                            mutulType = EntityMutualType.Exchange;
                        }
                        else if (type == "learn")
                        {
                            mutulType = EntityMutualType.Learning;
                        }
                        else if (type == "talk")
                        {
                            mutulType = EntityMutualType.Dialog;
                        }
                        else if (type == "getWeapon")
                        {
                            mutulType = EntityMutualType.GetWeapon;
                        }
                        else if (type == "buyPlayer")
                        {
                            mutulType = EntityMutualType.BuyPlayer;
                        }
                        else if (type == "sellPlayer")
                        {
                            mutulType = EntityMutualType.SellPlayer;
                        }
                        else if (type == "兑换礼包")
                        {
                            mutulType = EntityMutualType.ExchangePackage;
                        }
                        if (mutulType != EntityMutualType.Null)
                        {
                            eTypeList.Add(mutulType);
                        }
                        else
                        {
                            eTypeList.Add(type);
                        }
                    }
                }
            }
            // npcModelData is the first DataCache.npcList entry whose id equals kindId. Without a
            // match it is not reset and keeps the value from any earlier parse.
            int len = DataCache.npcList.npcList.Count;
            for (int i = 0; i < len; i++)
            {
                if (kindId == DataCache.npcList.npcList[i].id)
                {
                    npcModelData = DataCache.npcList.npcList[i];
                    break;
                }
            }
        }
    }
}
