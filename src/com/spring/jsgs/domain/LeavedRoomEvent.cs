/*
 * Leaving a room takes two server steps. Flee runs first; its callback then fires
 * "MainScene.FightEnd" and requests leaveRoom. The callback's code and the final reply are
 * ignored.
 */
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class LeavedRoomEvent
	{
		public LeavedRoomEvent ()
		{
		}

		/** <离开场景> */
		public static void leaveRoom (JsonObject data)
		{
			com.spring.jsgs.socket.SceneClient.flee (requestFleeEnd);
		}
		private static void leaveRoomEnd (int code, JsonObject data)
		{
		}
		private static void requestFleeEnd (int code, JsonObject data)
		{
			//逃跑成功
			MessageManager.dispatch ("MainScene.FightEnd");
			com.spring.jsgs.socket.SceneClient.leaveRoom (leaveRoomEnd);
		}
	}
}
