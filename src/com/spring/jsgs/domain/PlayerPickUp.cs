/*
 * Handles a pick-up broadcast. The picked thing becomes a PickItemData keyed to the reported bag
 * slot, and a message line is built when the current room is known. The item goes into the bag
 * only when the picker is the local player and the bag has room. Carrying a player or mob is
 * handled separately: if the carried entity is the local player, a special state panel opens;
 * otherwise the entity is taken out of the room's lists and room listeners are notified.
 */
using System;
using garnotix.units;
using com.spring.mainScene.Popups;

namespace com.spring.jsgs.domain
{
    public class PlayerPickUp
    {
        	public long playerId;
			public PickItemData pickItemData;
			public int bagIndex;
		    public int result;
		    public PlayerPickUp()
		    {
		    }
		    public void parse(SimpleJson.JsonObject data)
		    {
		      if (data.ContainsKey("player"))
		        {
		            playerId = System.Convert.ToInt64(data["player"]);
		        }
		      if (data.ContainsKey("index"))
		        {
		            bagIndex = System.Convert.ToInt32(data["index"]);
		        }
		      if (data.ContainsKey("result"))
		        {
		            result = System.Convert.ToInt32(data["result"]);
		        }
		        // pickItemData is created even without an item key, and its key is the bag index
		        // read above, or 0 when that was absent.
		        pickItemData = new PickItemData();
		        pickItemData.key = bagIndex;
		        if (data.ContainsKey("item"))
		        {
		            pickItemData.parse((SimpleJson.JsonObject)data["item"]);
		            string str = string.Empty;
		            RoomDetailData currentRoomData = DataCache.roomData.roomDetailData;

		            if (currentRoomData != null)
		            {
		                // picker is null when the room does not list that id; then the carry text
		                // stays empty, and the pick-up text is written only for the local player.
		                FightEntity picker = currentRoomData.getFightEntityData(playerId, true);
		                if (pickItemData.isCarry)
		                {
		                    if (picker != null)
		                    {
		                        str = "[ffff00]" + picker.kindName + "将" + pickItemData.name + "背到了背上。[-]";
		                    }
		                    // With entityId 0 no room entity is looked up or removed.
		                    if (pickItemData.entityId != 0)
		                    {
		                        if (pickItemData.entityId == DataCache.playerData.mySelfData.entityId)
		                        {
		                            string carriedMsg = "迷迷糊糊中，你隐约觉得被人扛起来。";
		                            MessageManager.dispatch("MainScene.ChangeSpecialStatePanel", carriedMsg);
		                        }
		                        else
		                        {
		                            removeEntityInRoom(pickItemData.entityId, currentRoomData);
		                        }
		                    }
		                }
		                else
		                {
		                    if (DataCache.playerData.mySelfData.entityId == playerId)
		                    {
		                        str = "[00ff00]你拾取了[-][ffff00]「" + pickItemData.name + "」。[-]";
		                    }
		                    else if (picker != null)
		                    {
		                        str = "[00ff00]" + picker.kindName + "拾取了[-][ffff00]「" + pickItemData.name + "」。[-]";
		                    }
		                }
		            }
		            if (DataCache.playerData.mySelfData.entityId == playerId)
		            {
		                // Room is judged by comparing the number of occupied entries with
		                // itemCount; when the bag is full, the ErrorData text for code 105 is
		                // shown and the item is not added.
		                if (DataCache.playerData.mySelfData.bag.items.Count < DataCache.playerData.mySelfData.bag.itemCount)
		                {
		                    DataCache.playerData.mySelfData.bag.addItem(pickItemData, 1);
		                    MessageManager.dispatch("MainScene.OpenInfoMsgPanel", new object[] { str, false, false, string.Empty });
		                }
		                else
		                {
		                    MessageManager.dispatch("MainScene.PopupsMsg", new object[] { ErrorData.getErrorString(105) });
		                }
		            }
		        }
		    }
		    /// <summary>
		    /// Removes at most one entry from each of the monster, player and item lists, matching
		    /// monsters and players by entityId and items by goodsId. It then calls the room data's
		    /// dispath, even when nothing matched.
		    /// </summary>
		    private void removeEntityInRoom(long eId, RoomDetailData currentRoomData)
		    {
		        for (int i = 0; i < currentRoomData.monsterList.Count; i++)
		        {
		            if (eId == currentRoomData.monsterList[i].entityId)
		            {
		                currentRoomData.monsterList.RemoveAt(i);
		                break;
		            }
		        }
		        for (int i = 0; i < currentRoomData.playerList.Count; i++)
		        {
		            if (eId == currentRoomData.playerList[i].entityId)
		            {
		                currentRoomData.playerList.RemoveAt(i);
		                break;
		            }
		        }
		        for (int i = 0; i < currentRoomData.itemsList.Count; i++)
		        {
		            if (eId == currentRoomData.itemsList[i].goodsId)
		            {
		                currentRoomData.itemsList.RemoveAt(i);
		                break;
		            }
		        }
		        DataCache.roomData.dispath();
		    }
    }
	public class PickItemData : Items
	{
		public long entityId;
		public bool isCarry;
		public PickItemData()
		{
		}
		public void parse(SimpleJson.JsonObject data)
		{
			if (data.ContainsKey("entityId"))
			{
				entityId = System.Convert.ToInt64(data["entityId"]);
			}
			if (data.ContainsKey("type"))
			{
				type = System.Convert.ToString(data["type"]);
			}
			if (data.ContainsKey("name"))
			{
				name = System.Convert.ToString(data["name"]);
			}
			if (data.ContainsKey("imgId"))
			{
				img = System.Convert.ToString(data["imgId"]);
			}
            // isCarry is reset on each parse and set only for the player and mob types; a type
            // missing from the data keeps the inherited value, so this check must come after type
            // is read.
            isCarry = false;
            if (type == "player" || type == "mob")
            {
                isCarry = true;
            }
			if (data.ContainsKey("kindId"))
			{
				id = System.Convert.ToInt64(data["kindId"]);
			}
			// count is always 1, matching the single item added to the bag.
			count = 1;
		}
	}
}
