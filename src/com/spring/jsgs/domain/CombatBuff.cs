/*
 * Holds one buff notice parsed from JSON: the affected entity, the buff type and a message.
 * CombatBuffList treats entityId plus buffType as a buff's identity, and absent keys leave fields
 * unchanged.
 */
using System;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class CombatBuff
	{
		public int entityId;
		public string buffType;
		public string msgStr;
		
		public CombatBuff ()
		{
		}
		public void parse (JsonObject data)
		{
			LogManager.debug ("--------------buff----data:" + data);
			
			if (data.ContainsKey ("entityId")) { 
				entityId = Convert.ToInt32 (data ["entityId"]);
			}
			if (data.ContainsKey ("buffType")) { 
				buffType = Convert.ToString (data ["buffType"]);
			}
			if (data.ContainsKey ("msg")) { 
				msgStr = Convert.ToString (data ["msg"]);
			}
		}
	}
}
