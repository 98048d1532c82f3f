/*
 * Applies one key/value attribute update from the server. On maps with mapGrade 3 or higher it
 * first looks for a monster or player in the current room with the given entityId. If one is
 * found, that entity is changed and "MainScene.changeEntity" is dispatched with "onChange".
 * Otherwise the key selects a field on the local player's own data, followed by
 * DataCache.playerData.dispath.
 */
using System;
using SimpleJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	public class AttributeChangeData
	{
		public int entityId;
		public string keyStr;
		public int valueNum;
		
		public AttributeChangeData ()
		{
		}
		public void parse (JsonObject data)
		{
			// valueNum is reset to 0, so a message without "value" writes 0; keyStr and entityId
			// are not reset.
			valueNum = 0;
			if (data.ContainsKey ("key")) { 
				keyStr = Convert.ToString (data ["key"]);
			}
			if (data.ContainsKey ("entityId")) { 
				entityId = Convert.ToInt32 (data ["entityId"]);
			}
			if (data.ContainsKey ("value")) { 
				valueNum = Convert.ToInt32 (data ["value"]);
			}
			FightEntity entityData = null;
			if (DataCache.sceneData.mapGrade >= 3) {
				entityData = getRoomEntity ();
			}
			// Example: on a grade-3 map, an update whose entityId matches no room monster or
			// player falls through to the local player, so an "hp" key then sets mySelfData.hp.
			if (entityData == null || DataCache.sceneData.mapGrade < 3) { 
				switch (keyStr) {
				case "np":
					DataCache.playerData.mySelfData.np = valueNum;
					break;
				case "hp":
					DataCache.playerData.mySelfData.hp = valueNum;
					break;
				case "jp":
					DataCache.playerData.mySelfData.jp = valueNum;
					break;
				case "gg":
					DataCache.playerData.mySelfData.gg = valueNum;
					break;
				case "bl":
					DataCache.playerData.mySelfData.bl = valueNum;
					break;
				case "sf":
					DataCache.playerData.mySelfData.sf = valueNum;
					break;
				case "wx":
					DataCache.playerData.mySelfData.wx = valueNum;
					break;
				case "gold":
					DataCache.playerData.mySelfData.gold = valueNum;
					break;
				case "silver":
					DataCache.playerData.mySelfData.silver = valueNum;
					break;
				case "exp":
					DataCache.playerData.mySelfData.exp = valueNum;
					break;
				case "skillPoint":
					DataCache.playerData.mySelfData.skillPoint = valueNum;
					break;
				case "experience":
					DataCache.playerData.mySelfData.experience = valueNum;
					break;
				case "maxHp":
					DataCache.playerData.mySelfData.maxHp = valueNum;
					break;
				case "maxNp":
					DataCache.playerData.mySelfData.maxNp = valueNum;
					break;
				case "effHp":
					DataCache.playerData.mySelfData.effHp = valueNum;
					break;
				case "nextNeedExp":
					DataCache.playerData.mySelfData.nextNeedExp = valueNum;
					break;
				case "nextLevelExp":
					DataCache.playerData.mySelfData.nextLevelExp = valueNum;
					break;
				case "chaotingSW":
					DataCache.playerData.mySelfData.chaotingSW = valueNum;
					break;
				case "menpaiSW":
					DataCache.playerData.mySelfData.menpaiSW = valueNum;
					break;
				case "worldSW":
					DataCache.playerData.mySelfData.worldSW = valueNum;
					break;
				// Keys with no effect here, weaponKindId included, change nothing but still reach
				// the dispath below.
				case "weaponKindId":
					break;
				default:
					break;
				}
				DataCache.playerData.dispath ();
			} else {
				//以下的都是和真实架构数据有关的属性
				if (keyStr == "hp") { 
					entityData.hp = valueNum;
				} else if (keyStr == "np") {  
					entityData.np = valueNum;
				} else  if (keyStr == "target") { 
					entityData.attackId = valueNum;
				} else  if (keyStr == "weaponKindId" && entityData is PlayerData) { 
					PlayerData p = entityData as PlayerData;
					p.eqData = DataCache.equipmentList.getEqData (valueNum);
				}
				MessageManager.dispatch ("MainScene.changeEntity", entityData, "onChange");
			}
		}


		/// <summary>
		/// Monsters are searched before players and the first id match wins; returns null when
		/// neither list has the id. The room's detail data is read without a null check, so it must
		/// be set whenever mapGrade is 3 or more.
		/// </summary>
		FightEntity getRoomEntity ()
		{
			FightEntity retEntity = null;
			//检查是否在中场景并获取对应的实体
			System.Collections.Generic.List<Monster> monsterList = DataCache.roomData.roomDetailData.monsterList;
			System.Collections.Generic.List<PlayerData> playerList = DataCache.roomData.roomDetailData.playerList;
			for (int i=0; i<monsterList.Count; i++) {
				if (entityId == monsterList [i].entityId) {
					retEntity = monsterList [i];
					break;
				}
			}
			if (retEntity == null) { 
				for (int i=0; i<playerList.Count; i++) {
					if (entityId == playerList [i].entityId) {
						retEntity = playerList [i];
						break;
					}
				}
			}
			return retEntity;
		}
	}
}
