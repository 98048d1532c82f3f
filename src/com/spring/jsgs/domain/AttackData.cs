/*
 * Turns one attack packet into fields on this object. It reads the attacker, skill and target ids
 * from the top level. From the nested "result" object it reads damage, crit, the dodge skill, np
 * use, a numeric result code and a reward summary built from its "msg" part. Without a nested
 * result, a top-level "msg" string becomes attackMsgStr instead. parse ends with the inherited
 * dispath call after every field is set.
 */
using System;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class AttackData :DataBase
	{
		public int attacker;
		public int skillId;
		public int targetId;
		public int damage;
		public int npUse;
		public int result;
		public int crit;//暴击
		public int dodgeSkillId;//躲避技能id
		public string attackMsgStr;
		public string attackType;//攻击时的类型
		public string attackBonus; //攻击时的收益

		public AttackResults attackResults;

		public AttackData ()
		{
		}
		public void parse (JsonObject data)
		{
			LogManager.debug ("收到攻击包Data:" + data);
			
			// Fields whose keys are missing keep whatever value they held before this call; only
			// attackResults, attackBonus and attackMsgStr are reset on every parse.
			if (data.ContainsKey ("skillId")) { 
				skillId = Convert.ToInt32 (data ["skillId"]);
			}
			if (data.ContainsKey ("attackerId")) {  
				attacker = Convert.ToInt32 (data ["attackerId"]);
			}
			if (data.ContainsKey ("targetId")) { 
				targetId = Convert.ToInt32 (data ["targetId"]);
			}
			attackResults = AttackResults.Null;
			attackBonus = string.Empty;
			attackMsgStr = string.Empty;
			if (data.ContainsKey ("result")) { 
				JsonObject resultObj = (JsonObject)data ["result"];
				if (resultObj.ContainsKey ("damage")) { 
					damage = Convert.ToInt32 (resultObj ["damage"]);
				}
				// crit is reset only when a nested result exists, so a missing "crit" key then
				// reads as 0.
				crit = 0;
				if (resultObj.ContainsKey ("crit")) { 
					crit = Convert.ToInt32 (resultObj ["crit"]);
				}
				if (resultObj.ContainsKey ("dodgeSkillId")) { 
					dodgeSkillId = Convert.ToInt32 (resultObj ["dodgeSkillId"]);
				}
				if (resultObj.ContainsKey ("npUse")) { 
					npUse = Convert.ToInt32 (resultObj ["npUse"]);
				}
				if (resultObj.ContainsKey ("result")) { 
					/**result =1时是被击中 
					 * result =2时是击杀
					 * result =8躲避
					 * result =9反击 
					 * result=10被击晕
					 */
					result = Convert.ToInt32 (resultObj ["result"]);
					// Codes 1, 2, 8, 9, 10 and 43 each map to an AttackResults value; any other
					// code leaves the Null value set above.
					if (result == 1) {  
						attackResults = AttackResults.Damage;
					} else if (result == 2) {
						attackResults = AttackResults.Killed;
					} else if (result == 8) { 
						attackResults = AttackResults.Dodge;
					} else if (result == 9) {  
						attackResults = AttackResults.Parry;
					} else if (result == 10) {   
						attackResults = AttackResults.Stunned;
					} else if (result == 43) { 
						//被动技能你已经死亡不能攻击
						attackResults = AttackResults.WasDefeated;
					}
				}
				if (resultObj.ContainsKey ("msg")) { 
					//目标的状态和附加效果(如果死亡，还会有获得的奖励)
					JsonObject msg = (JsonObject)resultObj ["msg"];
					string tmpStr = string.Empty;
					if (msg.ContainsKey ("attackName")) { 
						attackType = Convert.ToString (msg ["attackName"]);
					}
					int silver = 0;
					int exp = 0;
					long skillPoint = 0;
					if (msg.ContainsKey ("exp")) { 
						exp = Convert.ToInt32 (msg ["exp"]);
					}
					if (msg.ContainsKey ("silver")) { 
						silver = Convert.ToInt32 (msg ["silver"]);
					}
					if (msg.ContainsKey ("skillPoint")) { 
						skillPoint = Convert.ToInt64 (msg ["skillPoint"]);
					}
					// The header is written only when some reward is non-zero; entries are then
					// appended in the order exp, skill points, silver. Example: exp 50, skillPoint
					// 3 and silver 0 give the header, then the exp entry, then the skill-point
					// entry.
					if (exp != 0 || skillPoint != 0 || silver != 0) { 
						attackBonus = "\n你获得了";
					}
					if (exp != 0) { 
						attackBonus += " 经验+" + exp;
					}
					if (skillPoint != 0) { 
						attackBonus += " 潜能+" + skillPoint;
					}
					if (silver != 0) { 
						attackBonus += " 银两+" + silver;
					}
					attackMsgStr = tmpStr;
				}
			} else if (data.ContainsKey ("msg")) {
				attackMsgStr = Convert.ToString (data ["msg"]);
			}
			dispath ();
		}
	}
}
