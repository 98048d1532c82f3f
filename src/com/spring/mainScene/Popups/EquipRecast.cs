/*
 * Drives the recast screen for the equipment held in EquipUpgrade.currentItem. init resets the
 * four gem holes, lock toggles and sliders, fills them from the owned equipment's holes and asks
 * the server for the recast cost. Toggling a lock asks for the cost again with the new lock count.
 * Clicking a hole opens the gem picker, which lists bag gems by color; when a gem is picked
 * through the Recast_GemClick message, an inlay request is sent for that hole. The recast button
 * sends the locked hole numbers, and an EquipUpdate message redraws the holes.
 */
using System.Collections.Generic;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;
using SimpleJson;
using UnityEngine;
using System;

namespace com.spring.mainScene.Popups
{
	public class EquipRecast : EquipPublic
	{
		public UISprite equipSprite;	//装备背景图
		public UISprite holeSprite1;	//宝石1
		public UISprite holeSprite2;	//宝石2
		public UISprite holeSprite3;	//宝石3
		public UISprite holeSprite4;	//宝石4
		public UILabel holeProp1;		//宝石属性1
		public UILabel holeProp2;		//宝石属性2
		public UILabel holeProp3;		//宝石属性3
		public UILabel holeProp4;		//宝石属性4
		public UILabel labelCost;		//费用
		public UILabel warnLabel;		//镶嵌提示信息
		public UIToggle lockToggle1;	//锁定1
		public UIToggle lockToggle2;	//锁定2
		public UIToggle lockToggle3;	//锁定3
		public UIToggle lockToggle4;	//锁定4
		public UISlider holeSlider1;	//进度条1
		public UISlider holeSlider2;	//进度条2
		public UISlider holeSlider3;	//进度条3
		public UISlider holeSlider4;	//进度条4
		public DiamondItem item_1;
		public DiamondItem item_2;
		public DiamondItem item_3;
		public DiamondItem item_4;
		public DiamondItem item_5;
		public UIButton colliderBtn;
		public GameObject gemPopup;		//镶嵌窗口
		public UIButton holeBtn1;		//宝石孔1
		public UIButton holeBtn2;
		public UIButton holeBtn3;
		public UIButton holeBtn4;
		public UIButton recastBtn;
		private List<int> lockList;
		private Equip equip;
		private EquipmentData equipmentData;
		private string propType;
		private int basePropValue;
		private UIButton currentBtn;
		private UISprite currentSprite;
		private List<Items> itemsList;
		private List<Items> gemList;
		/// <summary>
		/// Number of filled holes on the current equipment, counted again by equipUpdate; lockTog
		/// compares the lock count with it.
		/// </summary>
		private int holeCount;
		/// <summary>
		/// Cost from the latest cost reply. recastRequest checks gold against it, and it stays 0
		/// until the first reply arrives.
		/// </summary>
		private int currentCost;

		public void init()
		{
			gemPopup.SetActive(false);
			labelCost.text = string.Empty;
			lockToggle1.value = false;
			lockToggle2.value = false;
			lockToggle3.value = false;
			lockToggle4.value = false;
			// Toggles are disabled here, and equipUpdate enables only those whose hole holds a
			// gem.
			lockToggle1.enabled = false;
			lockToggle2.enabled = false;
			lockToggle3.enabled = false;
			lockToggle4.enabled = false;
			holeSprite1.spriteName = string.Empty;
			holeSprite2.spriteName = string.Empty;
			holeSprite3.spriteName = string.Empty;
			holeSprite4.spriteName = string.Empty;
			holeSlider1.value = 0f;
			holeSlider2.value = 0f;
			holeSlider3.value = 0f;
			holeSlider4.value = 0f;

			// Nothing after the reset runs when the item has no definition.
			equipmentData = getEquipName(EquipUpgrade.currentItem.id);
			if(equipmentData != null)
			{
				equipSprite.spriteName = equipmentData.id + string.Empty;
				equipUpdate();
				// Asks for the cost with no locks, matching the toggles that were just cleared.
				request(0);
			}
		}

		void Start()
		{
			EventDelegate.Set(recastBtn.onClick, recastRequest);
			EventDelegate.Set(lockToggle1.onChange, lockTog);
			EventDelegate.Set(lockToggle2.onChange, lockTog);
			EventDelegate.Set(lockToggle3.onChange, lockTog);
			EventDelegate.Set(lockToggle4.onChange, lockTog);

			EventDelegate.Set(holeBtn1.onClick, holeClick);
			EventDelegate.Set(holeBtn2.onClick, holeClick);
			EventDelegate.Set(holeBtn3.onClick, holeClick);
			EventDelegate.Set(holeBtn4.onClick, holeClick);

			EventDelegate.Set(colliderBtn.onClick, closeGem);

			MessageManager.addListener("EquipUpdate", equipUpdate);
			MessageManager.addListener("Recast_GemClick", gemClick);
		}

		//锁定宝石
		private void lockTog()
		{
			// When every filled hole is locked there is nothing left to recast, so the button is
			// disabled.
			recastBtn.isEnabled = getLockCount() < holeCount;
			request(getLockCount());
		}

		//打开宝石镶嵌窗口
		private void holeClick()
		{
			currentBtn = UIButton.current;
			// The first child of the hole button holds the gem icon, and a non-empty sprite name
			// means a gem is already set there.
			string s = currentBtn.transform.GetChild(0).GetComponent<UISprite>().spriteName;
			if(s != string.Empty)
			{
				warnLabel.text = "您的镶嵌操作将覆盖掉前面已镶嵌的宝石！";
			}
			else
			{
				warnLabel.text = string.Empty;
			}
			warnLabel.color = Color.red;
			gemPopup.SetActive(true);
			initGem();
		}

		//初始化宝石
		private void initGem()
		{
			// All five color slots are reset before filling, so gems from an earlier opening don't
			// remain.
			item_1.init();
			item_2.init();
			item_3.init();
			item_4.init();
			item_5.init();
			
			itemsList = DataCache.playerData.mySelfData.bag.items;
			gemList = new List<Items>();
			
			for(int i = 0; i < itemsList.Count; i++)
			{
				ItemData item = getOriginalData(itemsList[i].id);
				if(item != null)
				{
					if(item.kind == "gem")
					{
						gemList.Add(itemsList[i]);
						Items bagItem = itemsList[i];
						// Each gem goes to the slot for its color. getCount passes the total
						// across all stacks, and the bag key is passed as the index.
						setGemColor(item.color, bagItem.id, getCount(itemsList[i].id), bagItem.key);
					}
				}
			}
		}
		
		private void setGemColor(string color, long id, int count, int index)
		{
			switch(color)
			{
			case "white":
				item_1.setData(id, count,index);
				break;
			case "green":
				item_2.setData(id, count,index);
				break;
			case "blue":
				item_3.setData(id, count,index);
				break;
			case "purple":
				item_4.setData(id, count,index);
				break;
			case "orange":
				item_5.setData(id, count,index);
				break;
			default:
				break;
			}
		}

		//取得孔
		private int getHoleId()
		{
			// Reads the single character after the first underscore in the clicked hole button's
			// name; for example, a name ending in _3 gives hole 3. Only one digit is read, and the
			// method depends on currentBtn having been set by holeClick.
			string s = currentBtn.name;
			int pos = s.IndexOf("_");
			int id = System.Convert.ToInt32(s.Substring(pos + 1, 1));
			return id;
		}

		//关闭镶嵌窗口
		private void closeGem()
		{
			gemPopup.SetActive(false);
		}

		//宝石点击后
		private void gemClick(Message msg)
		{
			// args[0] carries the gem id and args[1] its sprite.
			int id = System.Convert.ToInt32(msg.args[0]);
			currentSprite = (UISprite)msg.args[1];
			int holeId = getHoleId();
			// A positive bag index identifies the equipment; otherwise its type is sent with index
			// 0.
			if(EquipUpgrade.currentItem.bagIndex > 0)
			{
				PopupClient.setEquipHole(string.Empty, holeId, id, EquipUpgrade.currentItem.bagIndex, setHoleBack);
			}
			else
			{
				PopupClient.setEquipHole(EquipUpgrade.currentItem.type, holeId, id, 0, setHoleBack);
			}
		}

		//镶嵌后返回
		private void setHoleBack(int code, JsonObject data)
		{
			int result = 0;
			if(data.ContainsKey("result"))
			{
				result = Convert.ToInt32(data["result"]);
			}
			// Only result 1 closes the picker, and the message text for every result comes from
			// ErrorData.
			if(result == 1)
			{
				gemPopup.SetActive(false);
			}
			messagePanel.open(ErrorData.getErrorString(result));
		}


		private void getPropString(string str, UILabel label, UISlider slider)
		{
			// Uses the same {"key":value} layout as the base popup's parser; for example,
			// {"crit":750} gives key crit and value 750. A value written as null counts as 0. The
			// slider gets getPercent of the trimmed key, so crit 750 sets it to 0.5. A null or
			// short string blanks both the label and the slider.
			if(str != null && str.Length > 3)
			{
				int pos = str.IndexOf (":");
				string key = str.Substring (2, pos -3);
				int endPos = str.IndexOf ("}");
				string propValue = string.Empty;
				propValue = str.Substring (pos + 1, endPos - pos - 1);
				
				propType = getEquipProp (key);
				basePropValue = 0;
				if(propValue != null && propValue != "null")
				{
					basePropValue = System.Convert.ToInt32 (propValue);
				}
				
				label.text = propType + "+" + basePropValue;
				float f = getPercent(key.Trim(), basePropValue);
				slider.value = f;
			}
			else
			{
				propType = string.Empty;
				basePropValue = 0;
				label.text = string.Empty;
				slider.value = 0f;
			}
		}

		//得到选中的宝石孔索引
		private List<int> getLockList()
		{
			// Hole numbers start at 1 and appear in hole order; for example, locks on holes 1 and
			// 3 give [1, 3].
			lockList = new List<int>();
			if(lockToggle1.value)
			{
				lockList.Add(1);
			}
			if(lockToggle2.value)
			{
				lockList.Add(2);
			}
			if(lockToggle3.value)
			{
				lockList.Add(3);
			}
			if(lockToggle4.value)
			{
				lockList.Add(4);
			}
			return lockList;
		}

		private int getLockCount()
		{
			int count = 0;
			if(lockToggle1.value)
			{
				count++;
			}
			if(lockToggle2.value)
			{
				count++;
			}
			if(lockToggle3.value)
			{
				count++;
			}
			if(lockToggle4.value)
			{
				count++;
			}
			return count;
		}

		//取得重铸花费
		private void request(int count)
		{
			if(EquipUpgrade.currentItem.bagIndex > 0)
			{
				PopupClient.getRecastData(string.Empty, EquipUpgrade.currentItem.bagIndex, count, getCost);
			}
			else
			{
				PopupClient.getRecastData(EquipUpgrade.currentItem.type, 0, count, getCost);
			}
		}

		//请求重铸
		private void recastRequest()
		{
			// Gold equal to the cost is enough.
			if(DataCache.playerData.mySelfData.gold >= currentCost)
			{
				if(EquipUpgrade.currentItem.bagIndex > 0)
				{
					// The numbers of the locked holes are sent with the request.
					PopupClient.recastEquip(string.Empty, getLockList(), EquipUpgrade.currentItem.bagIndex, recastBack);
				}
				else
				{
					PopupClient.recastEquip(EquipUpgrade.currentItem.type, getLockList(), 0, recastBack);
				}
			}
			else
			{
				messagePanel.open("[ffff00]您的黄金不够[-]");
			}
		}

		//重铸返回
		private void recastBack(int code, JsonObject data)
		{
			int result = 0;
			if(data.ContainsKey("result"))
			{
				result = Convert.ToInt32(data["result"]);
			}
			messagePanel.open(ErrorData.getErrorString(result));
		}

		private void getCost(int code, JsonObject data)
		{
			int result = 0;
			if(data.ContainsKey("result"))
			{
				result = Convert.ToInt32(data["result"]);
			}
			// Kept so recastRequest can compare it with the player's gold.
			currentCost = result;
			labelCost.text = "重铸花费：" + result + "两黄金";
		}

		//装备更新
		private void equipUpdate()
		{
			// Labels are blanked first so holes without a gem show nothing.
			holeProp1.text = string.Empty;
			holeProp2.text = string.Empty;
			holeProp3.text = string.Empty;
			holeProp4.text = string.Empty;

			long kindId = getId(EquipUpgrade.currentItem.id);
			// Holes exist only on an owned instance, which shows up as getId returning a different
			// kind id.
			if(EquipUpgrade.currentItem.id != kindId)
			{
				holeCount = 0;

				equip = getEquipData(EquipUpgrade.currentItem.id);

				if(equip.hole1 != null)
				{
					holeCount++;
					getPropString(equip.hole1.prop, holeProp1, holeSlider1);
					holeSprite1.spriteName = getColorId(equip.hole1.color) + string.Empty;
					lockToggle1.enabled = true;
				}
				if(equip.hole2 != null)
				{
					holeCount++;
					getPropString(equip.hole2.prop, holeProp2, holeSlider2);
					holeSprite2.spriteName = getColorId(equip.hole2.color) + string.Empty;
					lockToggle2.enabled = true;
				}
				if(equip.hole3 != null)
				{
					holeCount++;
					getPropString(equip.hole3.prop, holeProp3, holeSlider3);
					holeSprite3.spriteName = getColorId(equip.hole3.color) + string.Empty;
					lockToggle3.enabled = true;
				}
				if(equip.hole4 != null)
				{
					holeCount++;
					getPropString(equip.hole4.prop, holeProp4, holeSlider4);
					holeSprite4.spriteName = getColorId(equip.hole4.color) + string.Empty;
					lockToggle4.enabled = true;
				}
			}
			// The cost is asked for again with the current lock count, since the holes may have
			// changed.
			request(getLockCount());
		}
	}
}
