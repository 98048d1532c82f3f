/*
 * Copies server statistics into the local player's talentData. The "result" object is turned into
 * a list of entries, each holding a "key" that names one statistic and a "value" for it. The key
 * picks the field and the conversion. DataCache.playerData.dispath runs after every entry rather
 * than once at the end.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class OnPlayerDataChange
	{
		public OnPlayerDataChange ()
		{
		}

		/** <玩家属性数据改变> */
		public static void parse (JsonObject data)
		{
			if (data.ContainsKey ("result")) {
				// The cast expects "result" to be a JsonObject, and each list element is in turn
				// cast to JsonObject, so every entry must be one.
				List<object> resultList = JsonTransform.josnToArray ((JsonObject)data ["result"]);
				for (int i=0; i<resultList.Count; i++) {
					JsonObject jobj = (JsonObject)resultList [i];
					// An entry without "key" keeps the empty string and lands in the default
					// branch, which only logs.
					string keyStr = string.Empty;
					
					if (jobj.ContainsKey ("key")) { 
						keyStr = Convert.ToString (jobj ["key"]);
					}
					// "value" is read with no presence check. Counts convert to Int32, lastPk and
					// lastPked stay strings, and lastPkTime and lastPkedTime convert to Int64.
					switch (keyStr) {
					case "pkCount":
						DataCache.playerData.mySelfData.talentData.pkCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "lastPk":
						DataCache.playerData.mySelfData.talentData.lastPk = Convert.ToString (jobj ["value"]);
						break;
					case "lastPkTime":
						DataCache.playerData.mySelfData.talentData.lastPkTime = Convert.ToInt64 (jobj ["value"]);
						break;
					case "killCount":
						DataCache.playerData.mySelfData.talentData.killCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "killedCount":
						DataCache.playerData.mySelfData.talentData.killedCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "pkedCount":
						DataCache.playerData.mySelfData.talentData.pkedCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "lastPked":
						DataCache.playerData.mySelfData.talentData.lastPked = Convert.ToString (jobj ["value"]);
						break;
					case "lastPkedTime":
						DataCache.playerData.mySelfData.talentData.lastPkedTime = Convert.ToInt64 (jobj ["value"]);
						break;
					case "totalDailyTaskCount":
						DataCache.playerData.mySelfData.talentData.totalDailyTaskCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "totalLianwuCount":
						DataCache.playerData.mySelfData.talentData.totalLianwuCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "totalLianwuWinCount":
						DataCache.playerData.mySelfData.talentData.totalLianwuWinCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "totalXiangyangCount":
						DataCache.playerData.mySelfData.talentData.totalXiangyangCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "totalXiangyangWinCount":
						DataCache.playerData.mySelfData.talentData.totalXiangyangWinCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "totalShixiongCount":
						DataCache.playerData.mySelfData.talentData.totalShixiongCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "totalMengzhuCount":
						DataCache.playerData.mySelfData.talentData.totalMengzhuCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "totalShangshanCount":
						DataCache.playerData.mySelfData.talentData.totalShangshanCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "totalFaecount":
						DataCache.playerData.mySelfData.talentData.totalFaecount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "totalJsgsCount":
						DataCache.playerData.mySelfData.talentData.totalJsgsCount = Convert.ToInt32 (jobj ["value"]);
						break;
					case "totalCharge":
						DataCache.playerData.mySelfData.talentData.totalCharge = Convert.ToInt32 (jobj ["value"]);
						break;
					default:
						// Unknown keys change nothing but are still followed by the dispath below.
						// A list of three entries dispatches three times whatever the keys are.
						LogManager.debug ("缺失相关统计数据KEY：" + keyStr);
						break;
					}
					//刷新相关统计数据
					DataCache.playerData.dispath ();
				}
			}
		}
		
	}
}
