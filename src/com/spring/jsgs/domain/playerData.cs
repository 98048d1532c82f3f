/*
 * Turns the player record sent by the server into a PlayerData, then works out the list of fight
 * skills the player uses. parse reads the player or curPlayer object and copies scalar stats. It
 * parses nested values again from their string form into TalentData, EquipProp, SkillProp, Bag, a
 * list of Equip and Equipments. Last, it builds useFightSkills from talentData and performList and
 * sets the entity status. Lookups go through the shared DataCache equipment, skill and master
 * lists, which must be loaded before parse or the helpers run. The helper methods work on the
 * lists that parse leaves behind.
 */
using System.Collections.Generic;
using SimpleJson;
using System;
using garnotix.units;
//玩家数据

namespace com.spring.jsgs.domain
{

    /// <summary>
    /// hp, np, maxHp, maxNp, entityId, kindId, kindName, imgId and entityStatus are written by
    /// parse but are not declared here, so they come from FightEntity.
    /// </summary>
    public class PlayerData : FightEntity
    {
        //基础属性  ==========
        public int id;                  //玩家角色ID
        public string name;             //玩家角色名称
        public int menpaiId;           //门派ID
        public int chaotingSW;         //朝廷声望
        public int worldSW;            //江湖声望
        public int menpaiSW;           //门派声望
        public int sex;                //性别
        public long age;                //年龄
        public int wx;                 //悟性   角色属性修正值
        public int bl;                 //臂力   角色属性修正值
        public int gg;                 //根骨   角色属性修正值
        public int sf;                 //身法   角色属性修正值
        public int attackSpeed;       //攻击速度   硬道理使用
        public int jp;                //精神，当前精神  战斗属性

        public long maxJp;             //精神耐久度上限  战斗属性

        public int effHp;
        public int level;             //lv
        public long experience;         //当前级经验

        public long exp;                //当前获得的经验
        public long nextNeedExp;        //升到下级需求经验
        public long nextLevelExp;       //升到下级所要经验
        public string rank;            //头衔

        public long areaId;             //区域ID
        public long roomId;             //房间ID

        public int skillPoint;        //修炼点
        public long silver;             //银钱数
        public long gold;               //金块数
        public string type;           //玩家类型
        public int securityCode;
        public int performAttackSpeed;//绝招攻速
        public EntityType entityType;

        //原UserData意义不明字段组==========
        public List<int> performList;

        public TalentData talentData;
        public EquipProp equipProp;
        public SkillProp skillProp;
        public Bag bag;
        public Equipments equipments;
        public List<Task> taskList;
        public List<Skill> fightSkills;
        /// <summary>
        /// Rebuilt from scratch by parse and by getUesFightSkill. It holds the FightSkillData
        /// objects that DataCache.skillList returns.
        /// </summary>
        public List<FightSkillData> useFightSkills;
        public List<Equip> equipList;
        /// <summary>
        /// Set only from DataCache.equipmentList when weaponKindId is present. Otherwise it keeps
        /// its earlier value.
        /// </summary>
        public EquipmentData eqData;

        //=============基础属性
        public PlayerData()
        {

        }

        /// <summary>
        /// curPlayer is checked after player, so when both keys exist, curPlayer wins. With neither
        /// key, jPlayer stays an empty object, no field is copied, and only the status logic at the
        /// end runs, using the hp value already held.
        /// </summary>
        public void parse(JsonObject data)
        {
            JsonObject jPlayer = new JsonObject();
            if (data.ContainsKey("player"))
            {
                jPlayer = (JsonObject)data["player"];
            }
            if (data.ContainsKey("curPlayer"))
            {
                jPlayer = (JsonObject)data["curPlayer"];
            }

            if (jPlayer.ContainsKey("id"))
            {
                id = Convert.ToInt32(jPlayer["id"]);
            }
            if (jPlayer.ContainsKey("entityId"))
            {
                entityId = Convert.ToInt64(jPlayer["entityId"]);
            }
            if (jPlayer.ContainsKey("name"))
            {
                // The name is stored both in name and in the inherited kindName.
                kindName = name = Convert.ToString(jPlayer["name"]);
            }
            if (jPlayer.ContainsKey("menpaiId"))
            {
                menpaiId = Convert.ToInt32(jPlayer["menpaiId"]);
            }
            if (jPlayer.ContainsKey("kindId"))
            {
                kindId = Convert.ToInt64(jPlayer["kindId"]);
            }
            if (jPlayer.ContainsKey("worldSW"))
            {
                worldSW = Convert.ToInt32(jPlayer["worldSW"]);
            }
            if (jPlayer.ContainsKey("chaotingSW"))
            {
                chaotingSW = Convert.ToInt32(jPlayer["chaotingSW"]);
            }
            if (jPlayer.ContainsKey("menpaiSW"))
            {
                menpaiSW = Convert.ToInt32(jPlayer["menpaiSW"]);
            }
            if (jPlayer.ContainsKey("sex"))
            {
                sex = Convert.ToInt32(jPlayer["sex"]);
            }
            if (jPlayer.ContainsKey("age"))
            {
                age = Convert.ToInt64(jPlayer["age"]);
            }
            if (jPlayer.ContainsKey("wx"))
            {
                wx = Convert.ToInt32(jPlayer["wx"]);
            }
            if (jPlayer.ContainsKey("bl"))
            {
                bl = Convert.ToInt32(jPlayer["bl"]);
            }
            if (jPlayer.ContainsKey("gg"))
            {
                gg = Convert.ToInt32(jPlayer["gg"]);
            }
            if (jPlayer.ContainsKey("sf"))
            {
                sf = Convert.ToInt32(jPlayer["sf"]);
            }
            if (jPlayer.ContainsKey("attackSpeed"))
            {
                attackSpeed = Convert.ToInt32(jPlayer["attackSpeed"]);
            }
            if (jPlayer.ContainsKey("hp"))
            {
                hp = Convert.ToInt64(jPlayer["hp"]);
            }
            if (jPlayer.ContainsKey("np"))
            {
                string valueNp = Convert.ToString(jPlayer["np"]);
                // An np value whose string form is empty is skipped, so np keeps its earlier
                // value.
                if (valueNp != string.Empty)
                {
                    np = Convert.ToInt64(jPlayer["np"]);
                }
            }
            if (jPlayer.ContainsKey("jp"))
            {
                jp = Convert.ToInt32(jPlayer["jp"]);
            }
            if (jPlayer.ContainsKey("maxHp"))
            {
                maxHp = Convert.ToInt64(jPlayer["maxHp"]);
            }
            if (jPlayer.ContainsKey("maxNp"))
            {
                maxNp = Convert.ToInt64(jPlayer["maxNp"]);
            }
            if (jPlayer.ContainsKey("maxJp"))
            {
                maxJp = Convert.ToInt64(jPlayer["maxJp"]);
            }
            if (jPlayer.ContainsKey("effHp"))
            {
                effHp = Convert.ToInt32(jPlayer["effHp"]);
            }
            if (jPlayer.ContainsKey("level"))
            {
                level = Convert.ToInt32(jPlayer["level"]);
            }
            if (jPlayer.ContainsKey("experience"))
            {
                experience = Convert.ToInt64(jPlayer["experience"]);
            }
            if (jPlayer.ContainsKey("exp"))
            {
                exp = Convert.ToInt64(jPlayer["exp"]);
            }
            if (jPlayer.ContainsKey("nextNeedExp"))
            {
                nextNeedExp = Convert.ToInt64(jPlayer["nextNeedExp"]);
            }
            if (jPlayer.ContainsKey("nextLevelExp"))
            {
                nextLevelExp = Convert.ToInt64(jPlayer["nextLevelExp"]);
            }
            if (jPlayer.ContainsKey("rank"))
            {
                rank = Convert.ToString(jPlayer["rank"]);
            }
            if (jPlayer.ContainsKey("areaId"))
            {
                areaId = Convert.ToInt64(jPlayer["areaId"]);
            }
            if (jPlayer.ContainsKey("roomId"))
            {
                roomId = Convert.ToInt64(jPlayer["roomId"]);
            }
            if (jPlayer.ContainsKey("skillPoint"))
            {
                skillPoint = Convert.ToInt32(jPlayer["skillPoint"]);
            }
            if (jPlayer.ContainsKey("silver"))
            {
                silver = Convert.ToInt64(jPlayer["silver"]);
            }
            if (jPlayer.ContainsKey("gold"))
            {
                gold = Convert.ToInt64(jPlayer["gold"]);
            }
            if (jPlayer.ContainsKey("imgId"))
            {
                imgId = Convert.ToString(jPlayer["imgId"]);
            }
            if (jPlayer.ContainsKey("type"))
            {
                type = Convert.ToString(jPlayer["type"]);
            }

            if (jPlayer.ContainsKey("custom"))
            {

                // Created whenever custom exists, so it is an empty list when custom has no
                // performList.
                performList = new List<int>();
                LogManager.debug("custom" + jPlayer["custom"]);
                JsonObject custom = (JsonObject)jPlayer["custom"];
                // securityCode is reset to 0 only when custom exists. When custom is absent, the
                // earlier value survives.
                securityCode = 0;
                if (custom.ContainsKey("securityCode"))
                {
                    securityCode = Convert.ToInt32(custom["securityCode"]);
                    LogManager.debug("securityCode" + securityCode);
                }
                if (custom.ContainsKey("performList"))
                {
                    List<object> ja = JsonTransform.josnToArray((JsonObject)custom["performList"]);
                    for (int i = 0; i < ja.Count; i++)
                    {

                        performList.Add(Convert.ToInt32(ja[i]));
                    }
                    LogManager.debug("存储的绝招数：" + performList.Count);
                }

            }
            //先获得兵器，在生成talentdata中的攻击靠技能
            if (jPlayer.ContainsKey("weaponKindId"))
            {
                // This fresh EquipmentData is replaced at once by whatever getEqData returns for
                // weaponKindId.
                eqData = new EquipmentData();
                //取  EquipDataDBIterator()  中取具体武器数据
                eqData = DataCache.equipmentList.getEqData(Convert.ToInt32(jPlayer["weaponKindId"]));

            }


            if (jPlayer.ContainsKey("data"))
            {
                talentData = new TalentData();
                JsonObject jData = new JsonObject();
                // Nested values are turned into a string and parsed again, so they need a string
                // form that SimpleJson can read as an object. The same pattern repeats for
                // equipProp, skillProp, bag, equip and equipments.
                jData = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(jPlayer["data"].ToString());
                talentData.parse(jData);
            }

            if (jPlayer.ContainsKey("equipProp"))
            {
                equipProp = new EquipProp();
                JsonObject jData = new JsonObject();
                jData = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(jPlayer["equipProp"].ToString());
                equipProp.parse(jData);
            }

            if (jPlayer.ContainsKey("skillProp"))
            {
                skillProp = new SkillProp();
                JsonObject jData = new JsonObject();
                jData = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(jPlayer["skillProp"].ToString());
                skillProp.parse(jData);
            }
            if (jPlayer.ContainsKey("bag"))
            {
                bag = new Bag();
                JsonObject jData = new JsonObject();
                jData = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(jPlayer["bag"].ToString());
                bag.parse(jData);
            }
            if (jPlayer.ContainsKey("equip"))
            {
                equipList = new List<Equip>();
                JsonObject jData = new JsonObject();
                jData = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(jPlayer["equip"].ToString());
                // equip is walked by position with Count and an integer index. Each value in the
                // object becomes one Equip, in the object's own order.
                for (int i = 0; i < jData.Count; i++)
                {
                    Equip e = new Equip();
                    e.parse((JsonObject)jData[i]);
                    equipList.Add(e);
                }
            }
            if (jPlayer.ContainsKey("equipments"))
            {
                equipments = new Equipments();
                JsonObject jData = new JsonObject();
                jData = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(jPlayer["equipments"].ToString());
                equipments.parse(jData);
            }

            if (jPlayer.ContainsKey("weapon"))
            {
            }

            if (jPlayer.ContainsKey("fightSkills"))
            {
                fightSkills = new List<Skill>();
                List<object> _fightSkills = JsonTransform.josnToArray((JsonObject)jPlayer["fightSkills"]);
                for (int i = 0; i < _fightSkills.Count; i++)
                {
                    Skill fs = new Skill();
                    fs.parse((JsonObject)_fightSkills[i]);
                    fightSkills.Add(fs);
                }

            }

            if (jPlayer.ContainsKey("curDailyTasks"))
            {
                taskList = new List<Task>();
                List<object> _tasks = JsonTransform.josnToArray((JsonObject)jPlayer["curDailyTasks"]);
                for (int i = 0; i < _tasks.Count; i++)
                {
                    Task t = new Task();
                    t.parse((JsonObject)_tasks[i]);
                    taskList.Add(t);
                }
            }


            // This second block for the data key uses talentData from the first block and
            // performList from custom, so it must stay after both. Example: with an empty
            // performList, the list gets the force, dodge, unarmed and weapon skills. With
            // performList [3, 7], it gets force, dodge, then skills 3 and 7, and the unarmed and
            // weapon special lists are not used.
            if (jPlayer.ContainsKey("data"))
            {

                useFightSkills = new List<FightSkillData>();

                setFightSkillData(talentData.specialSkill.forceList, talentData.basicSkill.force);
                setFightSkillData(talentData.specialSkill.dodgeList, talentData.basicSkill.dodge);
                // Makes sure performList is not null, so that getUesFightSkill can read its Count
                // later.
                if (performList == null) { performList = new List<int>(); }
                if (performList.Count <= 0)
                {
                    setFightSkillData(talentData.specialSkill.unarmedList, talentData.basicSkill.unarmed);
                    setFightSkillData(talentData.specialSkill.weaponList, talentData.basicSkill.weapon);

                }
                else
                {
                    // performList holds ints but setFightSkillData takes a List<long>, so the ids
                    // are copied into a new list.
                    List<long> _temList = new List<long>();
                    for (int i = 0; i < performList.Count; i++)
                    {

                        _temList.Add(performList[i]);

                    }

                    // _temList is not empty here, so setFightSkillData takes its id-list path, and
                    // the basic unarmed skill passed in is not used.
                    setFightSkillData(_temList, talentData.basicSkill.unarmed);
                }
            }


            // The status is worked out in order. hp first decides Alive or Died, then faint == 1
            // changes it to Faint. died is read only when faint is absent. Example: hp 120 and
            // died 1 with no faint gives Died. hp 0 and faint 1 gives Faint. faint 0 with died 1
            // keeps the status set from hp.
            if (hp > 0)
            {
                entityStatus = EntityStatus.Alive;
            }
            else
            {
                entityStatus = EntityStatus.Died;
            }

            if (jPlayer.ContainsKey("faint"))
            {
                if (Convert.ToInt32(jPlayer["faint"]) == 1)
                {
                    entityStatus = EntityStatus.Faint;
                }
            }
            else
            {
                if (jPlayer.ContainsKey("died"))
                {
                    if (Convert.ToInt32(jPlayer["died"]) == 1)
                    {
                        entityStatus = EntityStatus.Died;
                    }
                }
            }


        }

        /// <summary>
        /// Walks the whole list without stopping, so when ids repeat, the last match is returned.
        /// It returns null when none matches. It needs equipList, which parse creates only when
        /// equip is present.
        /// </summary>
        public Equip getEquip(long id)
        {
            Equip e = null;
            for (int i = 0; i < equipList.Count; i++)
            {
                if (equipList[i].id == id)
                {
                    e = equipList[i];
                }
            }
            return e;
        }


        /// <summary>
        /// Removes the tasks whose id matches. taskList must already exist, and parse creates it
        /// only from curDailyTasks.
        /// </summary>
        public void delTask(long id)
        {
            for (int i = 0; i < taskList.Count; i++)
            {
                if (id == taskList[i].id)
                {
                    taskList.Remove(taskList[i]);
                }
            }
        }

        /// <summary>
        /// A linear search of DataCache.masterList for mpId. It returns the first matching name, or
        /// an empty string when none matches. The id is a parameter, so it does not read this
        /// player's menpaiId.
        /// </summary>
        public string getMenpaiName(int mpId)
        {
            string s = string.Empty;

            List<MasterData> ml = DataCache.masterList.masterList;
            int num = ml.Count;
            for (int i = 0; i < num; i++)
            {
                if (mpId == ml[i].id)
                {
                    s = ml[i].name;
                    break;
                }
            }
            return s;
        }

        /// <summary>
        /// Rebuilds useFightSkills with the same rules as the end of parse and returns the new
        /// list. It needs talentData and performList to be set, and a later parse replaces the list
        /// again.
        /// </summary>
        public List<FightSkillData> getUesFightSkill()
        {
            useFightSkills = new List<FightSkillData>();

            setFightSkillData(talentData.specialSkill.forceList, talentData.basicSkill.force);
            setFightSkillData(talentData.specialSkill.dodgeList, talentData.basicSkill.dodge);

            if (performList.Count <= 0)
            {
                setFightSkillData(talentData.specialSkill.unarmedList, talentData.basicSkill.unarmed);
                setFightSkillData(talentData.specialSkill.weaponList, talentData.basicSkill.weapon);

            }
            else
            {
                List<long> _temList = new List<long>();
                for (int i = 0; i < performList.Count; i++)
                {

                    _temList.Add(performList[i]);

                }

                setFightSkillData(_temList, talentData.basicSkill.unarmed);
            }

            return useFightSkills;

        }


        /// <summary>
        /// Appends to useFightSkills, so the caller must create that list first. A non-empty id
        /// list adds each id that DataCache.skillList resolves and skips ids that resolve to null.
        /// An empty list falls back to the basic skill's skillId. Example: lArr is empty and
        /// fSkills has level 4, which gives one entry with level 4 if the lookup succeeds.
        /// </summary>
        private void setFightSkillData(List<long> lArr, Skill fSkills)
        {
            int len = lArr.Count;

            if (len > 0)
            {
                for (int j = 0; j < len; j++)
                {
                    FightSkillData skill = DataCache.skillList.getFightSkill(lArr[j]);
                    if (skill != null)
                    {
                        useFightSkills.Add(skill);
                    }
                }
            }
            else
            {
                FightSkillData skill = DataCache.skillList.getFightSkill(fSkills.skillId);
                if (skill != null)
                {
                    // Only this fallback path copies a level. Skills from the id list keep
                    // whatever level getFightSkill returned.
                    skill.level = fSkills.level;
                    useFightSkills.Add(skill);
                }
            }
        }
    }
}
