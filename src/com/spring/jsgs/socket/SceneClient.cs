/*
 * Each method is a thin wrapper: it passes SocketClient.request a route under area.sceneHandler,
 * area.fightHandler or area.taskHandler, then its arguments as alternating key and value.
 * SocketClient builds the JSON message from those pairs and drops the request when no connection
 * is open. It calls back on the frame loop with the answer's code, or 500 when the answer carries
 * none. The callback is skipped if the connection was replaced in the meantime or if the callback
 * is null.
 */
using System;
using SimpleJson;

namespace com.spring.jsgs.socket
{
	/// <summary>
	/// Requests of the scene: moving between areas and rooms, fighting and acting on what is in
	/// the room. Each answer reaches its callback with its code.
	/// </summary>
	public class SceneClient
	{
		/// <summary>
		/// Each key string comes just before its value, so this call sends a message such as
		/// {"mapId": 3, "areaId": 12}.
		/// </summary>
		public static void changeArea(int mapId, long areaId, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.sceneHandler.changeArea", callback, "mapId", mapId, "areaId", areaId);
		}

		public static void enterRoom(long roomId, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.sceneHandler.enterRoom", callback, "roomId", roomId);
		}

		public static void leaveRoom(Action<int, JsonObject> callback)
		{
			// With no key and value pairs the message sent is an empty JSON object; flee works the
			// same way.
			SocketClient.request("area.sceneHandler.leaveRoom", callback);
		}

		public static void flee(Action<int, JsonObject> callback)
		{
			SocketClient.request("area.fightHandler.flee", callback);
		}

		public static void dose(string type, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.fightHandler.dose", callback, "type", type);
		}

		public static void performSkill(long attackerId, int skillId, int nextSkillId, Action<int, JsonObject> callback)
		{
			// Three pairs make three entries, and each key goes out spelled exactly as written
			// here.
			SocketClient.request("area.fightHandler.performSkill", callback, "attackerId", attackerId, "skillId", skillId, "nextSkillId", nextSkillId);
		}

		public static void attackTarget(long targetId, string type, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.fightHandler.attack", callback, "targetId", targetId, "type", type);
		}

		public static void challenge(long targetId, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.fightHandler.challenge", callback, "targetId", targetId);
		}

		public static void fight(long targetId, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.fightHandler.fight", callback, "targetId", targetId);
		}

		public static void lifeHeal(long targetId, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.sceneHandler.lifeHeal", callback, "targetId", targetId);
		}

		public static void pickItem(long targetId, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.sceneHandler.pickItem", callback, "targetId", targetId);
		}

		public static void requestNpcAction(long targetId, string action, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.sceneHandler.npcAction", callback, "targetId", targetId, "action", action);
		}

		public static void requestMobAction(long targetId, string action, Action<int, JsonObject> callback)
		{
			// This takes the same keys as requestNpcAction; only the route tells a mob action from
			// an NPC action.
			SocketClient.request("area.sceneHandler.mobAction", callback, "targetId", targetId, "action", action);
		}

		public static void requestNpcTalk(long targetId, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.sceneHandler.npcTalk", callback, "targetId", targetId);
		}

		public static void submitNoviceTask(int taskId, Action<int, JsonObject> callback)
		{
			SocketClient.request("area.taskHandler.submitNoviceTask", callback, "taskId", taskId);
		}
	}
}
