/*
 * Reads a battlefield's area id and sends "MapManager.changeMap" with it only when "areaId" is
 * present; otherwise the message does nothing.
 */
using System;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class BattlefieldStart
	{
		public int areaId;//战场区域Id
		
		public BattlefieldStart ()
		{
		}
		public void parse (JsonObject data)
		{
			LogManager.debug ("------------------------BattlefieldStart :" + data);
			if (data.ContainsKey ("areaId")) {
				areaId = Convert.ToInt32 (data ["areaId"]);
				MessageManager.dispatch ("MapManager.changeMap", areaId);
			}
		}
		
	}
}
