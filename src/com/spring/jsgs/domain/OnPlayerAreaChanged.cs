/*
 * Reads an area-change reply, where "target" carries the new area id, and sends
 * "MapManager.changeMap" only when success is true.
 */
using System;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class OnPlayerAreaChanged
	{
		/** <切换区域> */
		//		target = 103
		//		success = true
		//		roomId = 2106
		public bool success;
		public int areaId;
		public int roomId;

		public OnPlayerAreaChanged ()
		{
		}
		public void parse (JsonObject data)
		{
			LogManager.debug ("---------------------切换区域消息事件返回：" + data);
			
			// success is not reset here, so a reply without the key keeps the previous value.
			if (data.ContainsKey ("success")) { 
				success = Convert.ToBoolean (data ["success"]);
			}
			if (data.ContainsKey ("target")) { 
				areaId = Convert.ToInt32 (data ["target"]);
			}
			if (data.ContainsKey ("roomId")) { 
				roomId = Convert.ToInt32 (data ["roomId"]);
			}
			if (success) { 
				MessageManager.dispatch ("MapManager.changeMap", areaId);
			}
		}
		
	}
}
