/*
 * Holds a player's talent values, combat and activity counters, experience, total charge and skill
 * setup, built from a server JsonObject. TalentData.parse copies each optional number or text key.
 * It then hands "skillKindMap" to SpecialSkill, which reads a list of skill ids per category, and
 * "basicSkillMap" to BasicSkill, which reads one Skill record per category. Missing keys keep
 * their current values, so parsing a partial payload over an existing instance changes only the
 * keys it carries.
 */
using System;
using System.Collections.Generic;
using SimpleJson;

namespace com.spring.jsgs.domain
{
    /// <summary>
    /// 天赋信息
    /// </summary>
    public class TalentData
    {
        /// <summary>
        /// 悟性
        /// </summary>
        public int wx;

        /// <summary>
        /// 膂力
        /// </summary>
        public int bl;

        /// <summary>
        /// 根骨
        /// </summary>
        public int gg;

        /// <summary>
        /// 身法
        /// </summary>
        public int sf;

        /// <summary>
        /// PK总次数
        /// </summary>
        public int pkCount;

        /// <summary>
        /// 被挑战次数
        /// </summary>
        public int killedCount;

        /// <summary>
        /// 挑战别人次数
        /// </summary>
        public int killCount;

        /// <summary>
        /// 死亡次数
        /// </summary>
        public int diedCount;

        /// <summary>
        /// 被PK的次数
        /// </summary>
        public int pkedCount;

        /// <summary>
        /// 上次被谁PK
        /// </summary>
        public string lastPked;

        /// <summary>
        /// 上次PK谁
        /// </summary>
        public string lastPk;

        /// <summary>
        /// 上次被PK的时间
        /// </summary>
        public long lastPkedTime;

        /// <summary>
        /// 上次PK的时间
        /// </summary>
        public long lastPkTime;

        /// <summary>
        /// 完成每日任务的总次数
        /// </summary>
        public int totalDailyTaskCount;

        /// <summary>
        /// 完成连雾阵法的次数
        /// </summary>
        public int totalLianwuCount;

        /// <summary>
        /// 赢得连雾阵法的次数
        /// </summary>
        public int totalLianwuWinCount;

        /// <summary>
        /// 完成襄阳守城的次数
        /// </summary>
        public int totalXiangyangCount;

        /// <summary>
        /// 襄阳守城胜利次数
        /// </summary>
        public int totalXiangyangWinCount;

        /// <summary>
        /// 击杀师兄次数
        /// </summary>
        public int totalShixiongCount;

        /// <summary>
        /// 完成盟主令次数
        /// </summary>
        public int totalMengzhuCount;

        /// <summary>
        /// 完成上山打猎的次数
        /// </summary>
        public int totalShangshanCount;

        /// <summary>
        /// 完成试炼场的次数
        /// </summary>
        public int totalFaecount;

        /// <summary>
        /// 完成江湖故事的次数
        /// </summary>
        public int totalJsgsCount;

        /// <summary>
        /// 玩家经验
        /// </summary>
        public int exp;

        public int totalCharge; //总充值额度

        /// <summary>
        /// 玩家特殊出招信息
        /// </summary>
        public SpecialSkill specialSkill;

        /// <summary>
        /// 玩家基本武功信息
        /// </summary>
        public BasicSkill basicSkill;

        /// <summary>
        /// Fields start at 0 or null. specialSkill and basicSkill stay null until parse sees their
        /// keys, so readers must check them for null.
        /// </summary>
        public TalentData()
        {
        }

        /// <summary>
        /// Counts are read as 32-bit ints and the two times as 64-bit. An int value out of range,
        /// such as an exp of 3000000000 against the int maximum of 2147483647, makes
        /// Convert.ToInt32 throw OverflowException and stops parsing at that key.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("wx"))
            {
                wx = Convert.ToInt32(data["wx"]);
            }

            if (data.ContainsKey("bl"))
            {
                bl = Convert.ToInt32(data["bl"]);
            }

            if (data.ContainsKey("gg"))
            {
                gg = Convert.ToInt32(data["gg"]);
            }

            if (data.ContainsKey("sf"))
            {
                sf = Convert.ToInt32(data["sf"]);
            }

            if (data.ContainsKey("pkCount"))
            {
                pkCount = Convert.ToInt32(data["pkCount"]);
            }

            if (data.ContainsKey("killedCount"))
            {
                killedCount = Convert.ToInt32(data["killedCount"]);
            }

            if (data.ContainsKey("killCount"))
            {
                killCount = Convert.ToInt32(data["killCount"]);
            }

            if (data.ContainsKey("diedCount"))
            {
                diedCount = Convert.ToInt32(data["diedCount"]);
            }

            if (data.ContainsKey("pkedCount"))
            {
                pkedCount = Convert.ToInt32(data["pkedCount"]);
            }

            if (data.ContainsKey("lastPked"))
            {
                lastPked = Convert.ToString(data["lastPked"]);
            }

            if (data.ContainsKey("lastPk"))
            {
                lastPk = Convert.ToString(data["lastPk"]);
            }

            if (data.ContainsKey("lastPkedTime"))
            {
                lastPkedTime = Convert.ToInt64(data["lastPkedTime"]);
            }

            if (data.ContainsKey("lastPkTime"))
            {
                lastPkTime = Convert.ToInt64(data["lastPkTime"]);
            }

            if (data.ContainsKey("totalDailyTaskCount"))
            {
                totalDailyTaskCount = Convert.ToInt32(data["totalDailyTaskCount"]);
            }

            if (data.ContainsKey("totalLianwuCount"))
            {
                totalLianwuCount = Convert.ToInt32(data["totalLianwuCount"]);
            }

            if (data.ContainsKey("totalLianwuWinCount"))
            {
                totalLianwuWinCount = Convert.ToInt32(data["totalLianwuWinCount"]);
            }

            if (data.ContainsKey("totalXiangyangCount"))
            {
                totalXiangyangCount = Convert.ToInt32(data["totalXiangyangCount"]);
            }

            if (data.ContainsKey("totalXiangyangWinCount"))
            {
                totalXiangyangWinCount = Convert.ToInt32(data["totalXiangyangWinCount"]);
            }

            if (data.ContainsKey("totalShixiongCount"))
            {
                totalShixiongCount = Convert.ToInt32(data["totalShixiongCount"]);
            }

            if (data.ContainsKey("totalMengzhuCount"))
            {
                totalMengzhuCount = Convert.ToInt32(data["totalMengzhuCount"]);
            }

            if (data.ContainsKey("totalShangshanCount"))
            {
                totalShangshanCount = Convert.ToInt32(data["totalShangshanCount"]);
            }

            if (data.ContainsKey("totalFaecount"))
            {
                totalFaecount = Convert.ToInt32(data["totalFaecount"]);
            }

            if (data.ContainsKey("totalJsgsCount"))
            {
                totalJsgsCount = Convert.ToInt32(data["totalJsgsCount"]);
            }

            if (data.ContainsKey("exp"))
            {
                exp = Convert.ToInt32(data["exp"]);
            }

            if (data.ContainsKey("totalCharge"))
            {
                totalCharge = Convert.ToInt32(data["totalCharge"]);
            }

            if (data.ContainsKey("skillKindMap"))
            {
                // skillKindMap is cast straight to JsonObject, so it has to arrive as a JSON
                // object. A new SpecialSkill replaces the old one only when the key is present.
                specialSkill = new SpecialSkill();
                JsonObject normalSkillData = new JsonObject();
                normalSkillData = (JsonObject) data["skillKindMap"];
                specialSkill.parse(normalSkillData);
            }

            if (data.ContainsKey("basicSkillMap"))
            {
                basicSkill = new BasicSkill();
                JsonObject baseSkillData = new JsonObject();
                // basicSkillMap goes through ToString and SimpleJson.DeserializeObject before the
                // cast, so a map sent as JSON text is turned into a JsonObject first.
                // BasicSkill.parse repeats this step for each skill inside it.
                baseSkillData = (JsonObject) SimpleJson.SimpleJson.DeserializeObject(data["basicSkillMap"].ToString());
                basicSkill.parse(baseSkillData);
            }
        }
    }

    /// <summary>
    /// 武功技能相关
    /// </summary>
    public class SpecialSkill
    {
        /// <summary>
        /// Start as empty lists, so a category missing from every payload reads as empty rather
        /// than null.
        /// </summary>
        public List<long> dodgeList = new List<long>();
        public List<long> literateList = new List<long>();
        public List<long> parryList = new List<long>();
        public List<long> forceList = new List<long>();
        public List<long> weaponList = new List<long>();
        public List<long> unarmedList = new List<long>();
        public int curDodgeSkill;
        public int curForceSkill;

        public SpecialSkill()
        {
        }

        /// <summary>
        /// Each category that is present replaces its list with the payload's ids converted to
        /// long, and absent categories keep their current list. For example, {"dodge":[101,102]}
        /// makes dodgeList [101, 102] and leaves the other five lists as they were. An element that
        /// cannot be converted to a 64-bit integer makes Convert.ToInt64 throw.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("dodge"))
            {
                // A new list is made instead of clearing the old one, so any reference still held
                // to the previous list keeps its old ids.
                dodgeList = new List<long>();
                List<object> dodgeSkillStrList = JsonTransform.josnToArray((JsonObject) data["dodge"]);
                for (int i = 0; i < dodgeSkillStrList.Count; i++)
                {
                    dodgeList.Add(Convert.ToInt64(dodgeSkillStrList[i]));
                }
            }

            if (data.ContainsKey("literate"))
            {
                literateList = new List<long>();
                List<object> literateSkillStrList = JsonTransform.josnToArray((JsonObject) data["literate"]);
                for (int i = 0; i < literateSkillStrList.Count; i++)
                {
                    literateList.Add(Convert.ToInt64(literateSkillStrList[i]));
                }
            }

            if (data.ContainsKey("parry"))
            {
                parryList = new List<long>();
                List<object> parrySkillStrList = JsonTransform.josnToArray((JsonObject) data["parry"]);
                for (int i = 0; i < parrySkillStrList.Count; i++)
                {
                    parryList.Add(Convert.ToInt64(parrySkillStrList[i]));
                }
            }

            if (data.ContainsKey("force"))
            {
                forceList = new List<long>();
                List<object> forceSkillStrList = JsonTransform.josnToArray((JsonObject) data["force"]);
                for (int i = 0; i < forceSkillStrList.Count; i++)
                {
                    forceList.Add(Convert.ToInt64(forceSkillStrList[i]));
                }
            }

            if (data.ContainsKey("weapon"))
            {
                weaponList = new List<long>();
                List<object> weaponSkillStrList = JsonTransform.josnToArray((JsonObject) data["weapon"]);
                for (int i = 0; i < weaponSkillStrList.Count; i++)
                {
                    weaponList.Add(Convert.ToInt64(weaponSkillStrList[i]));
                }
            }

            if (data.ContainsKey("unarmed"))
            {
                unarmedList = new List<long>();
                List<object> unarmedSkillStrList = JsonTransform.josnToArray((JsonObject) data["unarmed"]);
                for (int i = 0; i < unarmedSkillStrList.Count; i++)
                {
                    unarmedList.Add(Convert.ToInt64(unarmedSkillStrList[i]));
                }
            }

            if (data.ContainsKey("curDodgeSkill"))
            {
                // The runtime type of the value is logged before conversion; Convert.ToInt32 then
                // throws OverflowException for values outside the int range.
                garnotix.units.LogManager.debug("curDodgeSkill的数据类型：" + data["curDodgeSkill"].GetType());
                curDodgeSkill = Convert.ToInt32(data["curDodgeSkill"]);
            }

            if (data.ContainsKey("curForceSkill"))
            {
                garnotix.units.LogManager.debug("curForceSkill的数据类型：" + data["curForceSkill"].GetType());
                curForceSkill = Convert.ToInt32(data["curForceSkill"]);
            }
        }
    }

    /// <summary>
    /// 基本派系武功相关
    /// </summary>
    public class BasicSkill
    {
        /// <summary>
        /// Each category starts as an empty Skill, so a missing category reads as skillId, level
        /// and id all 0 rather than null.
        /// </summary>
        public Skill dodge = new Skill();
        public Skill literate = new Skill();
        public Skill parry = new Skill();
        public Skill force = new Skill();
        public Skill weapon = new Skill();
        public Skill unarmed = new Skill();
        public int curDodgeSkill;
        public int curForceSkill;

        public BasicSkill()
        {
        }

        /// <summary>
        /// Follows the same per-category rule as SpecialSkill, but each value is one Skill object.
        /// It is round-tripped through ToString and DeserializeObject before the cast, so a skill
        /// sent as JSON text is accepted. curDodgeSkill and curForceSkill are read here as well,
        /// separately from the SpecialSkill copies.
        /// </summary>
        public void parse(JsonObject data)
        {
            if (data.ContainsKey("dodge"))
            {
                // A fresh Skill replaces the previous object instead of being updated in place.
                dodge = new Skill();
                JsonObject dodgeSkillData = new JsonObject();
                dodgeSkillData = (JsonObject) SimpleJson.SimpleJson.DeserializeObject(data["dodge"].ToString());
                dodge.parse(dodgeSkillData);
            }

            if (data.ContainsKey("literate"))
            {
                literate = new Skill();
                JsonObject literateSkillData = new JsonObject();
                literateSkillData = (JsonObject) SimpleJson.SimpleJson.DeserializeObject(data["literate"].ToString());
                literate.parse(literateSkillData);
            }

            if (data.ContainsKey("parry"))
            {
                parry = new Skill();
                JsonObject parrySkillData = new JsonObject();
                parrySkillData = (JsonObject) SimpleJson.SimpleJson.DeserializeObject(data["parry"].ToString());
                parry.parse(parrySkillData);
            }

            if (data.ContainsKey("force"))
            {
                force = new Skill();
                JsonObject forceSkillData = new JsonObject();
                forceSkillData = (JsonObject) SimpleJson.SimpleJson.DeserializeObject(data["force"].ToString());
                force.parse(forceSkillData);
            }

            if (data.ContainsKey("weapon"))
            {
                weapon = new Skill();
                JsonObject weaponSkillData = new JsonObject();
                weaponSkillData = (JsonObject) SimpleJson.SimpleJson.DeserializeObject(data["weapon"].ToString());
                weapon.parse(weaponSkillData);
            }

            if (data.ContainsKey("unarmed"))
            {
                unarmed = new Skill();
                JsonObject unarmedSkillData = new JsonObject();
                unarmedSkillData = (JsonObject) SimpleJson.SimpleJson.DeserializeObject(data["unarmed"].ToString());
                unarmed.parse(unarmedSkillData);
            }

            if (data.ContainsKey("curDodgeSkill"))
            {
                curDodgeSkill = Convert.ToInt32(data["curDodgeSkill"]);
            }

            if (data.ContainsKey("curForceSkill"))
            {
                curForceSkill = Convert.ToInt32(data["curForceSkill"]);
            }
        }
    }

    /// <summary>
    /// One skill entry with three int values, each read from the key of the same name and left
    /// unchanged when that key is missing.
    /// </summary>
    public class Skill
    {
        public int skillId;
        public int level;
        public int id;

        public Skill()
        {
        }

        public void parse(JsonObject data)
        {
            if (data.ContainsKey("skillId"))
            {
                skillId = Convert.ToInt32(data["skillId"]);
            }

            if (data.ContainsKey("level"))
            {
                level = Convert.ToInt32(data["level"]);
            }

            if (data.ContainsKey("id"))
            {
                id = Convert.ToInt32(data["id"]);
            }
        }
    }
}
