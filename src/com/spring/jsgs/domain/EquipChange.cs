/*
 * Applies the server's answer to an equip change to the cached player, then refreshes stats from
 * the optional equipProp block and fires the EquipUpdate and Update_property events. parseData
 * takes a bag slot from oldIndex, index or newIndex and records the parsed item in the equipment
 * list. It then adds the item to the bag, renames the matching bag slot, or writes its id into the
 * worn slot named by kind or, without kind, by the catalog lookup in getType.
 */
using System;
using System.Collections.Generic;
using garnotix.units;
using com.spring.mainScene.Popups;
namespace com.spring.jsgs.domain
{
	public class EquipChange
    {
		public int state;
		public string kind;
		public int oldIndex;
		public int index;
		public int newIndex;
		public Equip equip = new Equip();
		private List<Equip> equipList = new List<Equip>();
		public EquipChange ()
		{
		}
		public void parse(SimpleJson.JsonObject data){
			if (data.ContainsKey("result")) {
				SimpleJson.JsonObject son=new SimpleJson.JsonObject();
				// result is applied before equipProp, so bag and equipment changes are already
				// made when the stat events fire.
				son=(SimpleJson.JsonObject)data["result"];
				parseData (son);
			}
			if (data.ContainsKey("equipProp")) {
				SimpleJson.JsonObject son=new SimpleJson.JsonObject();
				son=(SimpleJson.JsonObject)data["equipProp"];
				DataCache.playerData.mySelfData.equipProp.parse(son);
				MessageManager.dispatch("EquipUpdate");
				MessageManager.dispatch("Update_property");
			}
		}
		public void parseData(SimpleJson.JsonObject data){
			bool toBag = false;
			Items items = new Items();
			// ind keeps the last slot field present, so newIndex beats index, which beats
			// oldIndex; with oldIndex 3 and newIndex 7, ind is 7.
			int ind = 0;
			if (data.ContainsKey("state")) {
				state = System.Convert.ToInt32(data["state"]);
			}
			// A result without kind takes the slot from the catalog below, not an earlier kind.
			kind = string.Empty;
			if (data.ContainsKey("kind")) {
				kind = System.Convert.ToString(data["kind"]);
			}	
			if (data.ContainsKey("oldIndex")) {
				oldIndex = System.Convert.ToInt32(data["oldIndex"]);
				ind = oldIndex;
			}
			if (data.ContainsKey("index")) {
				index = System.Convert.ToInt32(data["index"]);
				// One item is taken out of the bag slot given by index.
				DataCache.playerData.mySelfData.bag.reduceItem(index,1);
				ind = index;
			}
			if (data.ContainsKey("newIndex")) {
				newIndex = System.Convert.ToInt32(data["newIndex"]);
				toBag = true;
				items.key=newIndex;
				ind = newIndex;
			}
			if(data.ContainsKey("item")){
				equip = new Equip();
				equip.parse((SimpleJson.JsonObject)data["item"]);
				
				items.id=equip.id;
				items.type = "equipment";
				items.count=1;
				items.key=ind;
				bool isKnown = false;
				equipList = DataCache.playerData.mySelfData.equipList;
				// There is no break: every list entry with the same id is replaced by the new
				// parse.
				for(int i =0;i < equipList.Count;i++){
					if(equip.id == equipList[i].id){
						DataCache.playerData.mySelfData.equipList[i] = equip;
						isKnown = true;
					}
				}
				// An equipment id not seen before also becomes EquipUpgrade's current item, with
				// its type from the catalog.
				if(!isKnown){
					DataCache.playerData.mySelfData.equipList.Add(equip);
					EquipUpgrade.currentItem = new  EquipItem{
						id = equip.id,
						type = getType(equip.kindId),
						bagIndex = ind
					};
				}
				if(toBag){
					DataCache.playerData.mySelfData.bag.addItem(items,1);
				}else if(ind > 0){
					for(int i =0;i<DataCache.playerData.mySelfData.bag.items.Count;i++){
						if(ind == DataCache.playerData.mySelfData.bag.items[i].key){
							DataCache.playerData.mySelfData.bag.items[i].id = equip.id;
						}
					}
				}else if(kind == string.Empty){
					string type = getType(equip.kindId);
					setType(type,equip.id);
				}else {
					setType(kind,equip.id);
				}
				MessageManager.dispatch("EquipUpdate");
			}
		}
		/// <summary>
		/// An empty or unknown slot name matches no case and changes nothing.
		/// </summary>
		private void setType(string type,long value){
			switch(type){
			case "weapon":
				DataCache.playerData.mySelfData.equipments.weapon = value;
				break;
			case "armor":
				DataCache.playerData.mySelfData.equipments.armor = value;
				break;
			case "helmet":
				DataCache.playerData.mySelfData.equipments.helmet = value;
				break;
			case "necklace":
				DataCache.playerData.mySelfData.equipments.necklace = value;
				break;
			case "ring":
				DataCache.playerData.mySelfData.equipments.ring = value;
				break;
			case "belt":
				DataCache.playerData.mySelfData.equipments.belt = value;
				break;
			case "shoes":
				DataCache.playerData.mySelfData.equipments.shoes = value;
				break;
			case "cloak":
				DataCache.playerData.mySelfData.equipments.cloak = value;
				break;
			default:
				break;
			}
		}
		/// <summary>
		/// 判断新穿的装备是什么类型
		/// </summary>
		private string getType(long id){
			// Linear scan of the equipment catalog that returns the kind of the first matching id,
			// or an empty string when the catalog is empty or has no such id.
			List<EquipmentData> equipmentList = DataCache.equipmentList.equipmentList;
			if(equipmentList.Count>0){
				for(int i = 0;i < equipmentList.Count;i++){
					if(id == equipmentList[i].id ){
						return equipmentList[i].kind;
					}
				}
			}
			return string.Empty;
		}
	}
}
