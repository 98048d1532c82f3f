/*
 * Parses one NPC definition. Fields are read only when their key exists. An empty imgId falls back
 * to id, which is read first for that reason. acceptAction and sellItemList are created whenever
 * their keys exist, stay empty when the value's text is empty, and otherwise are filled from the
 * value converted to an array.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using LitJson;
using garnotix.units;

namespace com.spring.jsgs.domain
{
	/// <summary>
	/// NPC数据模型
	/// </summary>
	public class NPCModelData
	{
		/// <summary>
		/// NPCID
		/// </summary>
		public int id;
	
		/// <summary>
		/// NPC名字
		/// </summary>
		public string name;
	
		/// <summary>
		/// NPC英文名字
		/// </summary>
		public string englishName;
	
		/// <summary>
		/// 类型
		/// </summary>
		public int kindType;
	
		/// <summary>
		/// 可接受按键操作
		/// </summary>
		public List<string> acceptAction;
	
		/// <summary>
		/// 可接受交易的物品
		/// </summary>
		public List<SellItem> sellItemList;
		
		/// <summary>
		/// 图标ID
		/// </summary>
		public int imgId;
		/// <summary>
		/// 描述
		/// </summary>
		public string desc;

        public NPCModelData(){}
		
		/// <summary>
		/// 解析NPC对象
		/// </summary>
		/// <param name="data">Data.</param>
		public void parse(JsonObject data) {
			if(data.ContainsKey("id")) {
				id = Convert.ToInt32(data["id"]);
			}
			if(data.ContainsKey("imgId")) {
				
				if(data["imgId"].ToString() != string.Empty) {
					imgId = Convert.ToInt32(data["imgId"]);
				}else {
					// Relies on id being parsed above: id 1005 with imgId "" gives imgId 1005.
					imgId = id;
				}
			}
			if(data.ContainsKey("name")) {
				name = Convert.ToString(data["name"]);
			}
			if(data.ContainsKey("englishName")) {
				englishName = Convert.ToString(data["englishName"]);
			}
			if(data.ContainsKey("kindType")) {
				kindType = Convert.ToInt32(data["kindType"]);
			}

			//可接受按键操作
			if(data.ContainsKey("acceptAction")) {
				// Created before the emptiness check, so a present but empty key gives an empty
				// list rather than null.
				acceptAction = new List<string>();
				if(data["acceptAction"].ToString() != string.Empty)
				{
					List<object> actions = JsonTransform.josnToArray((JsonObject)data["acceptAction"]);
					
					for(int i = 0 ; i < actions.Count ; i++)
					{
						acceptAction.Add(actions[i].ToString());	
					}
				}

			}

			//可接受交易的物品
			if(data.ContainsKey("sellItem")) {
				sellItemList = new List<SellItem>();
				if(data["sellItem"].ToString() != string.Empty)
				{
					List<object> sellItems = JsonTransform.josnToArray((JsonObject)data["sellItem"]);
					
					for(int i = 0 ; i < sellItems.Count ; i++)
					{
						
						SellItem sm = new SellItem();
						// Each element must be a JsonObject; SellItem reads its id and cooldown
						// from it.
						sm.parse((JsonObject)sellItems[i]);
						sellItemList.Add(sm);
					}
				}

			}
			if(data.ContainsKey("desc")) {
				desc = Convert.ToString(data["desc"]);
			}
		}
	}
}
