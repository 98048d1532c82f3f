/*
 * Shows a detail popup for one equipment item and handles its buttons. show fills in the name,
 * description, quality, level, main stat and gem-hole colors from cached game data. It then calls
 * getData, which sends two server requests whose callbacks fill the success-rate and cost labels.
 * An item whose id maps to a different kind id is an owned instance and shows its own level, bonus
 * and holes; any other item shows level 0 and the base stat. Every button click runs an action
 * chosen by the button's GameObject name and then shrinks the popup closed.
 */
using Holoville.HOTween;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using com.spring.jsgs.units;
using garnotix.units;
using SimpleJson;
using UnityEngine;

namespace com.spring.mainScene.Popups
{
	public class EquipPopup : EquipPublic
	{
		//装备描述窗口
		public UILabel nameLabel;		//名字
		public UILabel attackLabel;		//攻击力
		public UILabel colorLabel;		//品质
		public UILabel levelLabel;		//幻化等级
		public UILabel costLabel;		//强化花费
		public UILabel descLabel;		//备注
		public UILabel rateLabel;		//成功率
		public UIButton equipBtn;		//装备、卸掉按钮
		public UIButton strenghenBtn;	//锻造按钮
		public UIButton sellBtn;		//出售按钮
		public UISprite hole1;
		public UISprite hole2;
		public UISprite hole3;
		public UISprite hole4;
		public UIButton collider;

		/// <summary>
		/// Definition of the item being shown, replaced on every show call; getPropString reads it.
		/// </summary>
		private EquipmentData equipData = new EquipmentData();
		/// <summary>
		/// Bag index from the last getData call; the sell request and the bag reduction after a
		/// sale both use it.
		/// </summary>
		private int key;
		private string type;
		/// <summary>
		/// The last rate and cost received are kept across replies, so a reply without the expected
		/// key shows the previous number.
		/// </summary>
		private int value;
		private int cost;

		private Equip currentEquip;
		private string propType;
		private int basePropValue;
		//装备窗口传入数据 
		public void show(EquipItem item)
		{
			// Holes are cleared first so an item without gems doesn't keep icons from the item
			// shown before it.
			hole1.spriteName = string.Empty;
			hole2.spriteName = string.Empty;
			hole3.spriteName = string.Empty;
			hole4.spriteName = string.Empty;
			equipData = getEquipName(item.id);

			if(equipData != null)
			{
				nameLabel.text = equipData.name;
				descLabel.text = equipData.desc;
				colorLabel.text = "品质：" + getColorName(equipData.color);

				// Must run before the attack label is built, because it sets propType and
				// basePropValue.
				getPropString();
				long itemId = item.id;
				long kindId = getId(itemId);
				// getId returns its input unchanged unless the id is in the player's own equipment
				// list, so a difference marks an owned instance with its own level, color and
				// holes.
				if(itemId != kindId)
				{
					currentEquip = getEquipData(itemId);
					levelLabel.text = "等级：" + currentEquip.level;
					colorLabel.text = "品质：" + getColorName(currentEquip.color);
					// Example: a base of 120 with a bonus of 30 gives the stat name, then +120,
					// then a green +30; [00ff00]...[-] is NGUI color markup.
					attackLabel.text = propType + "+" + basePropValue + "([00ff00]+" + currentEquip.propValue + "[-])";

					if(currentEquip.hole1 != null)
						hole1.spriteName = getColorId(currentEquip.hole1.color) + string.Empty;
					if(currentEquip.hole2 != null)
						hole2.spriteName = getColorId(currentEquip.hole2.color) + string.Empty;
					if(currentEquip.hole3 != null)
						hole3.spriteName = getColorId(currentEquip.hole3.color) + string.Empty;
					if(currentEquip.hole4 != null)
						hole4.spriteName = getColorId(currentEquip.hole4.color) + string.Empty;
				}
				else
				{
					levelLabel.text = "等级：0";
					attackLabel.text = propType + "+" + basePropValue;
				}
				getData(item.bagIndex, item.type);
			}
		}

		public void open(bool isOpen)
		{
			if (isOpen)
			{ 
				// Scales the popup's transform to full size over 0.2 seconds; closing scales it to
				// zero instead of deactivating it.
				HOTween.To (gameObject.transform, 0.2f, new TweenParms ().Prop ("localScale", Vector3.one));
			}
			else
			{
				HOTween.To (gameObject.transform, 0.2f, new TweenParms ().Prop ("localScale", new Vector3 (0,0,0)));
			}
		}

		void Start()
		{
			// All four buttons share one handler, which tells them apart by the clicked button's
			// GameObject name.
			EventDelegate.Set (equipBtn.onClick, btnClick);
			EventDelegate.Set (strenghenBtn.onClick, btnClick);
			EventDelegate.Set (sellBtn.onClick, btnClick);
			EventDelegate.Set (collider.onClick, btnClick);
		}

		private void getPropString()
		{
			string s = string.Empty;
			if(equipData != null)
			{
				s = equipData.property;
			}
			// Expects a string shaped like {"attack":120}. The key runs from index 2 to just
			// before the closing quote at the first colon, and the value runs from after the colon
			// to the first closing brace, so only the first pair is read. Example: the colon is at
			// 9 and the brace at 13, giving "attack" and "120". Strings of three characters or
			// fewer give no stat.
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
		
		
		//获取菜单所需的数据
		private void getData (int key, string type)
		{
			this.key = key;
			this.type = type;
			// A non-negative key labels the button as equip, a negative one as unload.
			equipBtn.GetComponentInChildren<UILabel> ().text = (key >= 0) ? "装备" : "卸载";
			sellBtn.gameObject.SetActive (false);
			PopupClient.strengthRate ("strengthRate", getStrenngthRata);

			// A positive bag index identifies the item; otherwise the item type is sent with index
			// 0.
			if (key > 0)
			{
				PopupClient.getData(4, string.Empty, key, getCost);
			}
			else
			{
				PopupClient.getData (4, type, 0, getCost);
			}
		}
		
		//弹出窗口按钮操作
		private void btnClick()
		{
			string str = UIButton.current.name;
			doAction (str);
			// The popup closes after every click, including names the switch ignores.
			open(false);
		}

		//按钮操作事件
		private void doAction(string str)
		{
			switch(str)
			{
				case "equipBtn":
					MessageManager.dispatch("isEquip"); 
					break;
				case "sellBtn"://出售
					// Selling needs player level 10 or more; below that only a warning message is
					// shown.
					if(DataCache.playerData.mySelfData.level >= 10)
						PopupClient.sellItem(key, 1, sellItemBackTrue);
					else
						MessageManager.dispatch("MainScene.PopupsMsg","你等级较低，请不要轻易卖出你的武器。");
					break;
				case "strengthenBtn":
					break;
				case "Sprite":
					break;
				default:
					break;
			}
		}
		
		//取得成功率
		private void getStrenngthRata(int code, JsonObject data)
		{
			if (data.ContainsKey ("value"))
			{
				value = System.Convert.ToInt32 (data ["value"]);
			}
			rateLabel.text = "成功率：" + value + "%";
		}
		
		//取得强化费用
		private void getCost(int code, JsonObject data)
		{
			if (data.ContainsKey ("result"))
			{
				cost = System.Convert.ToInt32 (data ["result"]);
			}
			costLabel.text = "强化花费：" + cost + "银子";
		}
		
		//装备出售请求
		private void sellItemBack(int code, JsonObject data)
		{
			if (data.ContainsKey ("status") && System.Convert.ToBoolean (data ["status"])) {
				code = 1;
			}
			if (code == 1) {
				messagePanel.open ("成功！");	
				DataCache.playerData.mySelfData.bag.reduceItem (key, 1);
			} else {
				messagePanel.open ("失败！");	
			}
		}

		private void sellItemBackTrue(int code, JsonObject data)
		{
			// A true status overrides whatever code the server passed. Only code 1 counts as
			// success, which plays a sound and removes one of the item at the stored bag index.
			if (data.ContainsKey("status") && System.Convert.ToBoolean(data ["status"]))
			{
				code = 1;
			}
			if(code == 1)
			{					
				SoundCall.playSound("Merchandise");
				messagePanel.open("成功！");	
				DataCache.playerData.mySelfData.bag.reduceItem(key, 1);
			}
			else
			{				
				messagePanel.open("失败！");
			}
		}
	}
}
