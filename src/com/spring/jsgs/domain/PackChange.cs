/*
 * Applies bag changes to the cached player. parseAddGoods adds one item built from the message's
 * index and the item's kindId and type. parseRemoveGoods takes one item from each slot in indexs,
 * then removedCount items from each slot in removed. When a remove message has both parts, both
 * are applied, indexs first.
 */
using System;
using System.Collections.Generic;

namespace com.spring.jsgs.domain
{
	public class PackChange
	{
		public int Index;
		public Items goods;
		public List<int> IndexList;
		public List<RemovedItem> removeList;
		public PackChange ()
		{
		}
		public void parseAddGoods (SimpleJson.JsonObject data)
		{
			if (data.ContainsKey("index")) {
				Index = System.Convert.ToInt32(data["index"]);
			}	
			if(data.ContainsKey("item")){
				SimpleJson.JsonObject itemObject = (SimpleJson.JsonObject)data["item"];
				goods = new Items();
				// Missing fields keep the Items defaults, and key stays 0 when the message has no
				// index.
				if(itemObject.ContainsKey("kindId")){
					goods.id = System.Convert.ToInt64(itemObject["kindId"]);
				}
				if(data.ContainsKey("index")){
					goods.key = System.Convert.ToInt32(data["index"]);
				}
				if(itemObject.ContainsKey("type")){
					goods.type = System.Convert.ToString(itemObject["type"]);
				}
				goods.count = 1;
				DataCache.playerData.mySelfData.bag.addItem(goods,1);
			}
		}
		public void parseRemoveGoods (SimpleJson.JsonObject data)
		{
			if (data.ContainsKey("indexs")) {
				List<object> arrayIndex = JsonTransform.josnToArray((SimpleJson.JsonObject)data["indexs"]);
				
				IndexList = new List<int>();
				for(int i=0;i<arrayIndex.Count;i++){
					IndexList.Add(System.Convert.ToInt32(arrayIndex[i]));
				}
				// IndexList keeps the parsed indexes on the object after the reductions.
				for(int i=0;i<IndexList.Count;i++){
					DataCache.playerData.mySelfData.bag.reduceItem(IndexList[i],1);
				}
			}	
			if(data.ContainsKey("removed")){
				List<object> removedArray = JsonTransform.josnToArray((SimpleJson.JsonObject)data["removed"]);
				removeList = new List<RemovedItem>();
				
				for(int i=0;i<removedArray.Count;i++){
					RemovedItem removed = new RemovedItem();
					removed.parse((SimpleJson.JsonObject)removedArray[i]);
					removeList.Add(removed);
				}
				for(int i=0;i<removeList.Count;i++){
					DataCache.playerData.mySelfData.bag.reduceItem(removeList[i].index,removeList[i].removedCount);
				}
			}
		}
	}
	/// <summary>
	/// One entry of removed: a bag slot and how many items to take from it; a missing removedCount
	/// stays 0.
	/// </summary>
	public class RemovedItem{
		public long index;
		public int removedCount;
		public RemovedItem ()
		{
		}
		public void parse(SimpleJson.JsonObject data){
			if(data.ContainsKey("index")){
				index = System.Convert.ToInt64(data["index"]);
			}
			if(data.ContainsKey("removedCount")){
				removedCount = System.Convert.ToInt32(data["removedCount"]);
			}
		}
	}
}
