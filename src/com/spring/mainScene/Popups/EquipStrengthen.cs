/*
 * Drives the strengthen screen for the equipment held in EquipUpgrade.currentItem. init shows the
 * icon and name, fills in the level and stat through equipUpdate, and requests the cost and
 * success rate. The strengthen button sends the upgrade request, and a successful reply requests
 * cost and rate again. An EquipUpdate message refreshes the level and stat labels.
 */
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;
using SimpleJson;
using UnityEngine;
using System;

namespace com.spring.mainScene.Popups
{
	public class EquipStrengthen : EquipPublic
	{
		public UISprite sprite;				//装备图标
		public UILabel labelCost;				//强化花费
		public UILabel labelName;				//名称
		public UILabel labelLevel;				//等级
		public UILabel labelProp;				//属性百分比
		public UILabel labelRate;				//强化成功率
		public UIButton strengthenBtn;			//强化按钮

		private Equip equip;
		private EquipmentData equipmentData;
		private string propType;
		private int basePropValue;

		public void init()
		{
			// The icon sprite is named after the kind id, which getId returns for an owned
			// instance.
			sprite.spriteName = getId(EquipUpgrade.currentItem.id) + string.Empty;
			equipmentData = getEquipName(EquipUpgrade.currentItem.id);
			if(equipmentData != null)
			{
				labelName.text = equipmentData.name;
			}
			equipUpdate();
			request();
		}

		void Start()
		{
			EventDelegate.Set (strengthenBtn.onClick, btnClick);
			MessageManager.addListener("EquipUpdate", equipUpdate);
		}

		//装备属性
		private void getPropString()
		{
			string s = string.Empty;
			if(equipmentData != null)
			{
				s = equipmentData.property;
			}
			// Same parser as in the base popup: {"attack":120} gives the attack label and 120, and
			// a string of three characters or fewer gives no stat.
			if(s.Length > 3)
			{
				int pos = s.IndexOf (":");
				string key = s.Substring (2, pos -3);
				int endPos = s.IndexOf ("}");
				string propValue = s.Substring (pos + 1, endPos - pos - 1);
				
				propType = getEquipProp (key);
				basePropValue = System.Convert.ToInt32 (propValue);
			}
			else
			{
				propType = string.Empty;
				basePropValue = 0;
			}
		}

		//强化按钮
		private void btnClick()
		{
			// A positive bag index identifies the equipment; otherwise its type is sent with index
			// 0.
			if(EquipUpgrade.currentItem.bagIndex > 0)
			{
				PopupClient.strengthenEquip(string.Empty, EquipUpgrade.currentItem.bagIndex, strenngthBack);
			}
			else
			{
				PopupClient.strengthenEquip(EquipUpgrade.currentItem.type, 0, strenngthBack);
			}
		}

		//取得服务器端数据
		private void request()
		{
			if(EquipUpgrade.currentItem.bagIndex > 0)
			{
				PopupClient.getData (4, string.Empty, EquipUpgrade.currentItem.bagIndex, getCost);
			}
			else
			{
				PopupClient.getData (4, EquipUpgrade.currentItem.type, 0, getCost);
			}
			PopupClient.strengthRate ("strengthRate", getStrenngthRata);
		}

		//成功率
		private void getStrenngthRata(int code, JsonObject data)
		{
			int value = 0;
			if (data.ContainsKey ("value"))
			{
				value = Convert.ToInt32 (data ["value"]);
			}
			labelRate.text = "成功率：" + value + "%";
		}
		
		//强化花费
		private void getCost(int code, JsonObject data)
		{
			int result = 0;
			if (data.ContainsKey ("result"))
			{
				result = Convert.ToInt32 (data ["result"]);
			}
			labelCost.text = "强化花费：" + result + "两银子";
		}
		
		//装备强化成功返回
		private void strenngthBack(int code, JsonObject data)
		{
			int result = 0;
			if(data.ContainsKey("result"))
			{
				result = Convert.ToInt32(data["result"]);
			}
			// Any result other than 1 shows the ErrorData text. On success the cost and rate are
			// requested again so the labels show the server's current values.
			if(result != 1)
			{
				messagePanel.open(ErrorData.getErrorString(result));
			}
			else
			{
				messagePanel.open("成功！");
				request();
			}
		}

		//装备更新
		private void equipUpdate()
		{
			getPropString();

			long kindId = getId(EquipUpgrade.currentItem.id);
			// Only an owned instance has its own level and bonus; a kind id shows level 0 and the
			// base stat.
			if(EquipUpgrade.currentItem.id != kindId)
			{
				equip = getEquipData(EquipUpgrade.currentItem.id);

				labelLevel.text = "等级：" + equip.level;
				labelProp.text = propType + "+" + basePropValue + "([00ff00]+" + equip.propValue + "[-])";
			}
			else
			{
				labelLevel.text = "等级：0";
				labelProp.text = propType + "+" + basePropValue;
			}
		}
	}
}
