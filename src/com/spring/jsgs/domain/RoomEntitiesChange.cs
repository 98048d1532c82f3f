/*
 * Keeps the cached room contents in DataCache.roomData.roomDetailData in step with server events.
 * Adds parse a fresh RoomDetailData and copy in only entities whose roomId is the current room.
 * Removals delete by entity id from the monster, player and NPC lists. Death, faint, wake-up and
 * revive set an EntityStatus and notify "MainScene.changeEntity". Monster and player arrivals and
 * departures also produce narration through outActionStr, and each add or remove ends with
 * DataCache.roomData.dispath.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class RoomEntitiesChange
	{
		public RoomDetailData roomDetailData;
		
		public RoomEntitiesChange ()
		{
		}
		/** <rooms增加> */
		public void parseAddList (JsonObject data)
		{
			LogManager.debug ("roomAddEvent:" + data);
			// Each add starts from empty lists, so one with no entities adds nothing.
			roomDetailData = new RoomDetailData ();
			JsonObject jObjEntities = new JsonObject ();
			if (data.ContainsKey ("entities")) {
				jObjEntities = (JsonObject)data ["entities"];
			}
			roomDetailData.parse (jObjEntities);
			// Nothing is merged or dispatched when no room detail is cached yet.
			RoomDetailData tmpRoomDetailData = DataCache.roomData.roomDetailData;
			if (tmpRoomDetailData != null) {
				String orderStr = string.Empty;
				string targetName = string.Empty;
				if (data.ContainsKey ("reason")) {
					JsonObject jObj = (JsonObject)data ["reason"];
					if (jObj.ContainsKey ("action")) { 
						orderStr = Convert.ToString (jObj ["action"]);
					}
					if (jObj.ContainsKey ("attackerId")) {    
						// The attacker is looked up in the cached room, not among the new
						// entities, and its kindName fills the narration's target name.
						FightEntity attacker = tmpRoomDetailData.getFightEntityData (Convert.ToInt32 (jObj ["attackerId"]), true); 
						if (attacker != null) {
							targetName = attacker.kindName;
						}
					}
				}
				//monsterList
				int monsterCount = roomDetailData.monsterList.Count;
				if (monsterCount > 0) {
					// The "addMob" default is set only when monsters arrive, and it stays in
					// orderStr for the player loop too. Example: with no "reason", one monster and
					// one player both get the addMob narration; with players only, the empty
					// action produces no narration.
					if (orderStr == string.Empty) { 
						orderStr = "addMob";
					}
					for (int i=0; i<monsterCount; i++) {
						// Entities from another room are dropped without narration.
						if (DataCache.roomData.roomId == roomDetailData.monsterList [i].roomId) {
							outActionStr (roomDetailData.monsterList [i].kindName, targetName, orderStr);
							tmpRoomDetailData.monsterList.Add (roomDetailData.monsterList [i]);
						}
					}
				}
				//npcList
				int npcCount = roomDetailData.npcList.Count;
				if (npcCount > 0) {
					for (int i=0; i<npcCount; i++) {
						// NPCs are merged without narration.
						if (DataCache.roomData.roomId == roomDetailData.npcList [i].roomId) {
							tmpRoomDetailData.npcList.Add (roomDetailData.npcList [i]);
						}
					}
				}
				//playerList
				int playerCount = roomDetailData.playerList.Count;
				if (playerCount > 0) {
					for (int i=0; i<playerCount; i++) {
						if (DataCache.roomData.roomId == roomDetailData.playerList [i].roomId) {
							outActionStr (roomDetailData.playerList [i].kindName, targetName, orderStr);
							tmpRoomDetailData.playerList.Add (roomDetailData.playerList [i]);
						}
					}
				}
				// Runs even when every new entity was filtered out.
				DataCache.roomData.dispath ();
			}
		}
		/** <rooms减少> */
		public void parseRemoveList (JsonObject data)
		{
			List<int> removeList = new List<int> ();
			if (data.ContainsKey ("entities")) {
				List<object> arr = JsonTransform.josnToArray ((JsonObject)data ["entities"]);
				for (int i=0; i<arr.Count; i++) {
					removeList.Add (Convert.ToInt32 (arr [i]));//要转成int32的数据，否则会报错
				}
			}
			RoomDetailData roomDetailData = DataCache.roomData.roomDetailData;
			if (roomDetailData != null) {
				String orderStr = string.Empty;
				string targetName = string.Empty;
				if (data.ContainsKey ("reason")) {
					JsonObject jObj = (JsonObject)data ["reason"];
					if (jObj.ContainsKey ("action")) {   
						orderStr = Convert.ToString (jObj ["action"]);
					}
					if (jObj.ContainsKey ("attackerId")) {    
						FightEntity attacker = roomDetailData.getFightEntityData (Convert.ToInt32 (jObj ["attackerId"]), true); 
						if (attacker != null) {
							targetName = attacker.kindName;
						}
					}
				}
				// Without a "reason" action, removals are narrated as leaving.
				if (orderStr == string.Empty || orderStr == null) {
					orderStr = "leave";
				}
				int rc = removeList.Count;
				if (rc > 0) {
					for (int i=0; i<rc; i++) {
						// For each id, the first match in each list is removed, and the inner
						// break keeps j inside the shrunk list; counts are re-read for each id.
						// Player ids are compared as Int64. Example: ids 5 and 9, with 5 a monster
						// and 9 a player, give two narration lines, two removals and one dispath.
						int mc = roomDetailData.monsterList.Count;
						for (int j=0; j<mc; j++) {
							if (removeList [i] == roomDetailData.monsterList [j].entityId) {
								outActionStr (roomDetailData.monsterList [j].kindName, targetName, orderStr);
								roomDetailData.monsterList.RemoveAt (j);
								break;
							}
						}
						int pc = roomDetailData.playerList.Count;
						for (int j=0; j<pc; j++) {
							if (Convert.ToInt64 (removeList [i]) == roomDetailData.playerList [j].entityId) {
								outActionStr (roomDetailData.playerList [j].kindName, targetName, orderStr);
								roomDetailData.playerList.RemoveAt (j);
								break;
							}
						}
						int nc = roomDetailData.npcList.Count;
						for (int j=0; j<nc; j++) {
							if (removeList [i] == roomDetailData.npcList [j].entityId) {
								roomDetailData.npcList.RemoveAt (j);
								break;
							}
						}
					} 
				}
				DataCache.roomData.dispath ();
			}
		}
		/** <某个实体死亡> */
		public void parseOnDied (JsonObject data)
		{
			// A message without "entityId" targets id 0.
			int entityId = 0;
			if (data.ContainsKey ("entityId")) {
				entityId = Convert.ToInt32 (data ["entityId"]);
			}
			changeStatus (entityId, EntityStatus.Died, "onDied");
		}
		/** <某个实体昏迷> */
		public void parseOnFaint (JsonObject data)
		{
			int entityId = 0;
			if (data.ContainsKey ("entityId")) {
				entityId = Convert.ToInt32 (data ["entityId"]);
			}
			// The faint timeout is stored only for the local player's own entity.
			if (data.ContainsKey ("timeout") && entityId == DataCache.playerData.mySelfData.entityId) {
				DataCache.playerData.faintTimeOut = Convert.ToInt32 (data ["timeout"]);
			}
			changeStatus (entityId, EntityStatus.Faint, "onFaint");
		}
		/** <某个实体被晕睡后清醒> */
		public void parseOnFaintWakeup (JsonObject data)
		{
			parseOnAlive (data, "onFaintWakeup");
		}
		/** <某个实体原地复活> */
		public void parseOnRevive (JsonObject data)
		{
			parseOnAlive (data, "onRevive");
		}
		/** <某个实体复活> */
		private void parseOnAlive (JsonObject data, string eStr)
		{
			LogManager.debug ("roomOnAliveEvent:" + data);
			int entityId = 0;
			if (data.ContainsKey ("entityId")) {
				entityId = Convert.ToInt32 (data ["entityId"]);
			}
			// Only a player's hp is refreshed; monsters keep theirs. The cached room detail is
			// read without a null check.
			if (data.ContainsKey ("hp")) {
				RoomDetailData rds = DataCache.roomData.roomDetailData;
				int pc = rds.playerList.Count;
				if (pc > 0) {
					for (int j=0; j<pc; j++) {
						if (rds.playerList [j].entityId == entityId) {
							rds.playerList [j].hp = Convert.ToInt64 (data ["hp"]);
							break;
						}
					}
				}
			}
			changeStatus (entityId, EntityStatus.Alive, eStr);
		}
		/** <改变实体状态> */
		private void changeStatus (int entityId, EntityStatus entityStatus, string eventStr)
		{
			// Monsters are scanned first, then players. An id found in both lists gets both
			// statuses set, and the player becomes eb.
			RoomDetailData roomDetailData = DataCache.roomData.roomDetailData;
			EntityBase eb = null;
			int mc = roomDetailData.monsterList.Count;
			if (mc > 0) {
				for (int j=0; j<mc; j++) {
					if (roomDetailData.monsterList [j].entityId == entityId) {
						roomDetailData.monsterList [j].entityStatus = entityStatus;
						eb = roomDetailData.monsterList [j];
						break;
					}
				}
			} 
			int pc = roomDetailData.playerList.Count;
			if (pc > 0) {
				for (int j=0; j<pc; j++) {
					if (roomDetailData.playerList [j].entityId == entityId) {
						roomDetailData.playerList [j].entityStatus = entityStatus;
						eb = roomDetailData.playerList [j];
						break;
					}
				}
			} 
			//这个会引起实体的动画或状态变化
			if (eb != null) { 
				MessageManager.dispatch ("MainScene.changeEntity", eb, eventStr);
			} else {
				MessageManager.dispatch ("MainScene.changePlayerEntity", eb, eventStr);
			}
		}
		/** <输入动作信息> */
		private void outActionStr (string name, string targetName, string aStr)
		{
			// "pick", "carry" and unknown actions leave outStr empty, so nothing is shown. "drop"
			// names the carrier first; the other actions name only the entity. Non-empty text
			// opens the info panel with false, false and an empty string.
			string outStr = string.Empty;
			switch (aStr) {
			case "leave":
				outStr = name + "急匆匆的离开了，似乎有要事在身。";
				break;
			case "pick":
				break;
			case "carry":
				break;
			case "drop":
				outStr = targetName + "把" + name + "从背上放了下来。";
				break;
			case "died":
				outStr = "一阵风吹过，" + name + "的尸体消失了。";
				break;
			case "wakeupdrop":
				outStr = name + "从昏迷中醒了过来。";
				break;
			case "revive":
				outStr = name + "匆匆离开了。";
				break;
			case "return":
				outStr = name + "匆匆离开了。";
				break;
			case "enter":
				outStr = name + "不紧不慢的走了过来。";
				break;
			case "disconnect":
				outStr = name + "离开了游戏。";
				break;
			case "connect":
				outStr = name + "重新进入了游戏。";
				break;
			case "reconnect":
				outStr = name + "重新连线了。";
				break;
			case "sold":
				outStr = name + "被卖到丽春院了。";
				break;
			case "addMob":
				outStr = "天空突然一道闪电，" + name + "不知从哪冒了出来。";
				break;
			default:
				break;
			}
			if (outStr != string.Empty) { 
				garnotix.units.MessageManager.dispatch ("MainScene.OpenInfoMsgPanel", outStr, false, false, string.Empty);
			}
		}

		
	}
}
