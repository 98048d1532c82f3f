/*
 * Reads a room-change reply where "target" holds the room id and, on success, sends
 * "MapManager.roomEvent" with 1 and that id.
 */
using System;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class PlayerChangeRoom
	{
		public int roomId;
		public bool success;
		
		public PlayerChangeRoom ()
		{
		}
		public void parse (JsonObject data)
		{
			LogManager.debug ("-------------------onRoomChange----------" + DataCache.playerData.mySelfData.entityStatus);
			if (data.ContainsKey ("target")) { 
				roomId = Convert.ToInt32 (data ["target"]);
			}
			// success is cleared first, so a reply without the key dispatches nothing.
			success = false;
			if (data.ContainsKey ("success")) { 
				success = Convert.ToBoolean (data ["success"]);
			}
			if (success) { 
				MessageManager.dispatch ("MapManager.roomEvent", 1, roomId);
			}
		}
	}
}
