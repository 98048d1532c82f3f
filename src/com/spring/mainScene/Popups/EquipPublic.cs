/*
 * Shared lookup helpers for the equipment popups, which all derive from this class. An item id is
 * first mapped through the player's own equipment list to a kind id, and that kind id is then
 * found in the cached equipment definitions. Instance data such as level and holes comes from the
 * same player list. The other methods turn stat keys, equipment types and color names into display
 * text, slider fractions and sprite ids, and count a bag item across its stacks. Lookups return
 * null when nothing matches, so callers check before using the result.
 */
using System.Collections.Generic;
using com.spring.jsgs.domain;
using garnotix.units;
using UnityEngine;

namespace com.spring.mainScene.Popups
{
	public class EquipPublic : MonoBehaviour
	{
		public MessagePanel messagePanel;
		/// <summary>
		/// Definition list, fetched on the first getEquipName call and kept after that.
		/// </summary>
		private List<EquipmentData> equipList;
		private List<Equip> handleEquipList;
		private PlayerData pd;
		private List<ItemData> itemDataList;

		private void Awake()
		{
			// getOriginalData depends on this list, so it only works after Awake has run.
			itemDataList = DataCache.itemList.itemDataList;
		}

		//取得装备列表
		public EquipmentData getEquipName(long id)
		{
			if(equipList == null)
				equipList = DataCache.equipmentList.equipmentList;

			// An owned instance id is swapped for its kind id so the search matches a definition;
			// any other id is searched as given.
			id = getId (id);

			for(int i = 0; i < equipList.Count; i++)
			{
				if(id == equipList[i].id)
				{
					return equipList[i];
				}
			}
			return null;
		}

		//得到装备编号数据
		public long getId(long id)
		{
			// Reads the player's list on every call, and the first entry with this id wins. An id
			// that isn't found comes back unchanged, which callers use to tell owned instances
			// from kind ids.
			pd = DataCache.playerData.mySelfData;
			if(pd.equipList.Count > 0)
			{
				for(int i = 0; i < pd.equipList.Count; i++)
				{
					if(id == pd.equipList[i].id)
					{
						return pd.equipList[i].kindId;
					}
				}
			}
			return id;
		}

		//取得装备列表
		public Equip getEquipData(long id)
		{
			// Fetched again on every call, unlike upEquipLevel, which fetches the list only while
			// the field is still null.
			handleEquipList = DataCache.playerData.mySelfData.equipList;

			for(int i = 0; i < handleEquipList.Count; i++)
			{
				if(id == handleEquipList[i].id)
				{
					return handleEquipList[i];
				}
			}
			return null;
		}
		
		//根据key取得装备属性类型中文
		public string getEquipProp(string type)
		{
			// An unknown key gives an empty label.
			string s = string.Empty;
			switch(type)
			{
				case "attack":
					s = "基本攻击：";
					break;
				case "defence":
					s = "基本防御：";
					break;
				case "wreck":
					s = "破击：";
					break;
				case "parry":
					s = "招架：";
					break;
				case "performAttack":
					s = "技能攻击：";
					break;
				case "performDefence":
					s = "技能防御：";
					break;
				case "throwing":
					s = "暗器攻击：";
					break;
				case "throwDefence":
					s = "暗器防御：";
					break;
				case "crit":
					s = "暴击：";
					break;
				case "tenacity":
					s = "韧性：";
					break;
				case "dodge":
					s = "躲闪：";
					break;
				case "hit":
					s = "命中：";
					break;
				case "speed":
					s = "基本攻速：";
					break;
				case "performSpeed":
					s = "技能攻速：";
					break;
				default:
					break;
			}
			return s;
		}

		//求装备的百分比
		public float getPercent(string type, int p)
		{
			// Turns a stat value into a fraction for a slider. For example, attack 2500 gives
			// 2500/5000 = 0.5, and dodge 375 gives 375/750 = 0.5. An unknown key gives 0, and a
			// value above the divisor gives more than 1.
			float f = 0.0f;
			switch(type)
			{
				case "attack":
					f = p / 5000f;
					break;
				case "defence":
					f = p / 5000f;
					break;
				case "wreck":
					f = p / 1250f;
					break;
				case "parry":
					f = p / 1250f;
					break;
				case "performAttack":
					f = p / 2500f;
					break;
				case "performDefence":
					f = p / 2500f;
					break;
				case "throwing":
					f = p / 3750f;
					break;
				case "throwDefence":
					f = p / 3750f;
					break;
				case "crit":
					f = p / 1500f;
					break;
				case "tenacity":
					f = p / 1500f;
					break;
				case "dodge":
					f = p / 750f;
					break;
				case "hit":
					f = p / 750f;
					break;
				case "speed":
					f = p / 1000f;
					break;
				case "performSpeed":
					f = p / 1000f;
					break;
				default:
					break;
			}
			return f;
		}
		
		//根据类型，取得装备类型汉化描述
		public string getType(string str, string color)
		{
			string s = string.Empty;
			string quality = getQuality (color);

			// Builds text like (剑.优良)[-], where the trailing [-] is NGUI's color-closing markup.
			// An unknown type falls back to the generic word for equipment.
			switch (str) {
			case "blade":
				s = "(刀" + quality + ")[-]";
				break;
			case "club":
				s = "(棍" + quality + ")[-]";
				break;
			case "stick":
				s = "(棒" + quality + ")[-]";
				break;
			case "staff":
				s = "(杖" + quality + ")[-]";
				break;
			case "whip":
				s = "(鞭" + quality + ")[-]";
				break;
			case "blade ":
				s = "(刀" + quality + ")[-]";
				break;
			case "sword":
				s = "(剑" + quality + ")[-]";
				break;
			case "ring":
				s = "(戒指" + quality + ")[-]";
				break;
			case "shoes":
				s = "(鞋" + quality + ")[-]";
				break;
			case "armor":
				s = "(盔甲" + quality + ")[-]";
				break;
			case "belt":
				s = "(腰带" + quality + ")[-]";
				break;
			case "cloak":
				s = "(披风" + quality + ")[-]";
				break;
			case "helmet":
				s = "(头盔" + quality + ")[-]";
				break;
			case "necklace":
				s = "(项链" + quality + ")[-]";
				break;
			default:
				s = "(装备" + quality + ")[-]";
				break;
			}
			return s;
		}
		
		private string getQuality(string str)
		{
			// An unknown or null color gets the lowest quality name, as in getColorName.
			string s = ".粗糙";
			switch (str) {
			case "white":
				s = ".粗糙";
				break;
			case "green":
				s = ".普通";
				break;
			case "blue":
				s = ".优良";
				break;
			case "purple":
				s = ".精致";
				break;
			case "orange":
				s = ".珍稀";
				break;
			default:
				break;
			}
			return s;
		}

		//更新装备强化等级
		public void upEquipLevel(long id)
		{
			if(handleEquipList == null)
				handleEquipList = DataCache.playerData.mySelfData.equipList;

			// Every entry with a matching id gains one level; if nothing matches, nothing changes.
			for(int i = 0; i < handleEquipList.Count; i++)
			{
				if(id == handleEquipList[i].id)
				{
					handleEquipList[i].level += 1;
				}
			}
		}

		public string getColorName(string color)
		{
			switch(color)
			{
				case "white":
					return "粗糙";
				case "green":
					return "普通";
				case "blue":
					return "优良";
				case "purple":
					return "精致";
				case "orange":
					return "珍稀";
				default:
					break;
			}
			return "粗糙";
		}

		public long getColorId(string color)
		{
			// The returned number is used as a sprite name for gem holes; an unknown color gives
			// 0.
			long id = 0;
			switch(color)
			{
			case "white":
				id = 5203;
				break;
			case "green":
				id = 5204;
				break;
			case "blue":
				id = 5205;
				break;
			case "purple":
				id = 5206;
				break;
			case "orange":
				id = 5207;
				break;
			default:
				break;
			}
			return id;
		}

		public ItemData getOriginalData(long id)
		{
			for(int i = 0; i < itemDataList.Count; i++)
			{
				if(id == itemDataList[i].id)
				{
					return itemDataList[i];
				}
			}
			return null;
		}

		public int getCount(long id)
		{
			List<Items> items = DataCache.playerData.mySelfData.bag.items;
			int count = 0;

			// Counts from every bag stack with this id are added together, so split stacks show
			// one total; no match gives 0.
			for(int i = 0; i < items.Count; i++)
			{
				if(id == items[i].id)
				{
					count += items[i].count;
				}
			}
			return count;
		}
	}
}
