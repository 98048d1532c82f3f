/*
 * Exercises the main scene's bag and equipment screens against the stub game server, from item
 * actions, selling, tidying and unlocking cells to wearing, strengthening, forging, recasting,
 * combining gems and drag-and-drop between columns. Helpers read the grid through its PackageItem
 * components and wait on the message label. They also write the server's kept player data under
 * Host.Servers.game.sync before pushing the change to the client. Several tests depend on the
 * starting bag the server gives a new guest, and on openTheBox turning its box into the pieces and
 * gems that later steps use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.spring;
using com.spring.jsgs.domain;
using com.spring.mainScene.Popups;
using SimpleJson;
using Stubs.Servers;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The bag and the equipment: what the bag shows and does, putting equipment on and off,
	/// strengthening, forging, recasting and gems, and the drag-and-drop columns.
	/// </summary>
	public class BagTests : MainSceneTest
	{
		/// <summary>
		/// strengthRate lives on the shared game server, and the strengthening test sets it to 0
		/// and then 100. It is put back to 80, the rate the wearing test expects to see as 成功率：80%.
		/// </summary>
		public override void Dispose()
		{
			lock (Host.Servers.game.sync)
				BagRoutes.of(Host.Servers.game).settings["strengthRate"] = 80L;
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
			base.Dispose();
		}

		/// <summary>The active bag cells' names and counts, in the grid's order ("locked" for a locked cell).</summary>
		static List<string> cells()
		{
			return main.packFm.GetComponentsInChildren<PackageItem>().Where(c => c.item.gameObject.activeSelf)
				.Select(c => c.item.spriteName == "locked" ? "locked" : c.nameLabel.text + " " + c.numLabel.text).ToList();
		}

		/// <summary>Touches the bag cell that holds name.</summary>
		static void pick(string name)
		{
			// Waits for the cell because the grid can still be refilling after a server answer.
			// The first match in grid order is clicked, so with two stacks of one item the earlier
			// one is picked, and UICamera.click must report the click as handled.
			until(() => main.packFm.GetComponentsInChildren<PackageItem>().Any(c => c.nameLabel.text == name));
			Assert.True(UICamera.click(main.packFm.GetComponentsInChildren<PackageItem>().First(c => c.nameLabel.text == name).item.gameObject));
		}

		static void openBag()
		{
			click("ToggleGrid/Toggle3");
			until(() => cells().Count > 0);
			Engine.frame(0.03f);
		}

		/// <summary>What the server keeps for the player changes, and the change is pushed to him.</summary>
		static void change(string name, string key, long value)
		{
			// The kept value is written and its entityId read under the lock, then onChange
			// carries entityId, key and value to the client. The wait reads gold, silver or, for
			// any other key, hp, so key should be one of those three.
			JsonObject push = new JsonObject();
			lock (Host.Servers.game.sync)
			{
				kept(name)[key] = value;
				push["entityId"] = kept(name)["entityId"];
			}
			push["key"] = key;
			push["value"] = value;
			Host.Servers.game.push("onChange", push);
			PlayerData me = DataCache.playerData.mySelfData;
			until(() => (key == "gold" ? me.gold : key == "silver" ? me.silver : me.hp) == value);
		}

		static void message(string text)
		{
			until(() => LoginTest.text("PanelMessage/label") == text, 15);
		}

		static void openTheBox()
		{
			openBag();
			pick("新手礼包");
			click("Btn_ZhuangBei");
			// Opening the box must both add its contents, six 白宝石 and one 装备二, and remove the
			// box's own cell.
			until(() => cells().Contains("白宝石 6") && cells().Contains("装备二 1") && !cells().Contains("新手礼包 1"));
		}

		[Fact]
		public void theBagShowsItsItemsWithCountsLockedCellsLockedAndAnItemsActions()
		{
			guestIntoGame("开包侠");
			openBag();
			Assert.Equal(new[] { "物品一 2", "新手礼包 1", "物品一 1" }.Concat(Enumerable.Repeat("locked", 10)), cells());
			pick("物品一");
			Assert.Equal("物品一", text("Panel_Package/nameLabel"));
			Assert.Equal("物品一的说明。恢复气血：50%\t\n卖出价格：5两银子", text("Panel_Package/descLabel"));
			Assert.Equal("使用", text("Btn_ZhuangBei/Label"));
			Assert.Equal("卖出", text("Btn_Sell/Label"));
			Assert.False(shown("Btn_QiangHua"));
		}

		[Fact]
		public void anItemIsUsedABoxOpenedItemsSoldTheBagArrangedAndACellUnlocked()
		{
			guestIntoGame("用包侠");
			// Life is set to 40, so the potion's 50% of a 100 maximum, 50 points, shows as 90/100.
			change("用包侠", "hp", 40);
			openTheBox();
			pick("物品一");
			click("Btn_ZhuangBei");
			message("你服用了物品一，恢复了气血50点。");
			Assert.Equal("90/100", text("PanelPlayer/qiLabel"));

			click("Btn_Tidy");
			// Using one from the first stack of two leaves stacks of 1 and 1; tidying merges them
			// into a single "物品一 2" cell and sorts the grid.
			until(() => cells().Count(c => c.StartsWith("物品一")) == 1);
			Assert.Equal(new[] { "装备二 1", "物品一 2", "物品三 1", "白宝石 6", "图纸 1", "玄铁 2" }, cells().Take(6));
			pick("物品一");
			type("sellInput", "2");
			click("Btn_Sell");
			// Selling both at the price of 5 shown in the description adds 10, bringing silver to
			// 110.
			until(() => DataCache.playerData.mySelfData.silver == 110);
			// The silver is pushed before the sale's answer, which takes the items out.
			until(() => !cells().Exists(c => c.StartsWith("物品一")));

			click("locked");
			Assert.Equal("此空位解锁需要1000两银子", text("Panel_Package/descLabel"));
			// On a locked cell, Btn_Sell unlocks it. The first try is refused, and with 1500
			// silver it succeeds for 1000.
			click("Btn_Sell");
			message("你的银两不够，解锁这一格需要1000两银子。");
			change("用包侠", "silver", 1500);
			click("Btn_Sell");
			message("解锁成功，花去1000两银子。");
			// One of the ten locked cells is now open, and 1500 - 1000 leaves 500 silver.
			Assert.Equal(21, DataCache.playerData.mySelfData.bag.itemCount);
			Assert.Equal(9, cells().Count(c => c == "locked"));
			until(() => DataCache.playerData.mySelfData.silver == 500);
		}

		[Fact]
		public void aCarriedBodyIsPutDownFromTheBagIntoTheRoom()
		{
			guestIntoGame("放下侠");
			enter("村西桃花林");
			long hare = idOf("野兔");
			string button = "monsterObj/character3<" + hare;
			lock (Host.Servers.game.sync)
				scene.knockOut(0, hare, false);
			until(() => shown(button + "/Dizziness"));
			act(button, "背起");
			until(() => !shown(button));
			openBag();
			pick("野兔");
			Assert.Equal("放下", text("Btn_ZhuangBei/Label"));
			click("Btn_ZhuangBei");
			until(() => shown(button));
			Assert.Contains("从背上放了下来。", info.InfoMsgLabel.text);
			until(() => !cells().Contains("野兔 1"));
		}

		[Fact]
		public void sellingTheHaresMeatFromTheBagFulfilsTheVillagesEighthStep()
		{
			guestIntoGame("卖肉侠");
			until(() => shown("xinshoucun(Clone)/taskBtn"));
			lock (Host.Servers.game.sync)
			{
				kept("卖肉侠")["level"] = 8;
				JsonObject meat = new JsonObject { { "key", 4 }, { "id", 5201 }, { "type", "item" }, { "count", 1 } };
				((List<object>)((JsonObject)kept("卖肉侠")["bag"])["items"]).Add(meat);
			}
			Application.LoadLevel("loginScenes");
			until(() => shown("serverPanel/enterBtn") || shown("loginPanel/loginBtn"));
			Engine.frame(0.03f);
			enterTheServer();
			until(() => shown("xinshoucun(Clone)/taskBtn"));
			openBag();
			pick("兔肉");
			click("Btn_Sell");
			until(() => DataCache.playerData.mySelfData.level == 9);
			until(() => DataCache.playerData.mySelfData.silver == 205);
		}

		[Fact]
		public void theSmithsSwordIsPutOnFromTheBagShownWithItsFiguresAndTakenOff()
		{
			guestIntoGame("穿戴侠");
			enter("村长家");
			act("npcObj/npc" + idOf("村长"), "对话");
			until(() => DataCache.playerData.mySelfData.level == 2);
			click("ComeBack");
			enter("铁匠");
			act("npcObj/npc" + idOf("冯铁匠"), "对话");
			until(() => DataCache.playerData.mySelfData.level == 3);
			click("ComeBack");
			until(() => info.titleLabel.text == "区域一");
			openBag();
			// The guide points at the sword's cell in the bag.
			until(() => cells().Contains("短剑 1"));
			// The guide sign is found through its SignControl and must be parented to the sword's
			// cell.
			Transform sign = ((com.spring.mainScene.SignControl)UnityEngine.Object.FindObjectOfType(typeof(com.spring.mainScene.SignControl))).transform;
			Assert.Equal(main.packFm.GetComponentsInChildren<PackageItem>().First(c => c.nameLabel.text == "短剑").transform, sign.parent);
			pick("短剑");
			click("Btn_ZhuangBei");
			GameObject weapon = GameObject.Find("staticBox/weapon");
			until(() => weapon != null && weapon.GetComponent<UISprite>().spriteName == "3");
			until(() => DataCache.playerData.mySelfData.level == 4);
			until(() => DataCache.playerData.mySelfData.equipProp.attack == 10);
			Assert.Equal("0", GameObject.Find("EqupItem_0").GetComponent<UISprite>().spriteName);
			click("PanelBtns/Check_ShuXing");
			Assert.Equal("10", text("propertyPanel/gongJi"));
			click("PanelBtns/Check_ZhuangBei");

			click("staticBox/weapon");
			// The popup shows the server's strengthRate, 80 unless a test changed it, and a cost
			// of 50 at level 0.
			until(() => text("equipPopup/rateLabel") == "成功率：80%" && text("equipPopup/costLabel") == "强化花费：50银子");
			Assert.Equal("短剑", text("equipPopup/nameLabel"));
			Assert.Equal("基本攻击：+10([00ff00]+0[-])", text("equipPopup/attackLabel"));
			Assert.Equal("等级：0", text("equipPopup/levelLabel"));
			Assert.Equal("卸载", text("equipPopup/equipBtn/Label"));
			click("equipPopup/equipBtn");
			until(() => weapon.GetComponent<UISprite>().spriteName == "0");
			Assert.Equal("3", GameObject.Find("EqupItem_0").GetComponent<UISprite>().spriteName);
			until(() => DataCache.playerData.mySelfData.equipProp.attack == 0);
			// A worn piece's figures with no kind and no bag index: its catalog kind says where.
			long sword = DataCache.playerData.mySelfData.equipList.Find(e => e.kindId == 3).id;
			Host.Servers.game.push("onSetEquip", new JsonObject { { "result", new JsonObject { { "item", new JsonObject { { "id", sword }, { "kindId", 3 } } } } } });
			until(() => DataCache.playerData.mySelfData.equipments.weapon == sword);
		}

		[Fact]
		public void aPieceIsStrengthenedForgedGivenAGemAndRecastAndGemsAreCombined()
		{
			guestIntoGame("强化侠");
			openTheBox();
			pick("装备二");
			click("Btn_QiangHua");
			until(() => shown("strengthenObject/strengthenBtn") && text("strengthenObject/labelCost") == "强化花费：50两银子");
			// With a rate of 0 the try fails and with 100 it succeeds. The failure still costs 50,
			// leaving 50, and the success costs the other 50, leaving 0 and raising the next cost
			// to 100, so the third try is refused for lack of silver.
			lock (Host.Servers.game.sync)
				BagRoutes.of(Host.Servers.game).settings["strengthRate"] = 0L;
			click("strengthenObject/strengthenBtn");
			message("失败");
			Assert.Equal(50, DataCache.playerData.mySelfData.silver);
			Assert.Equal("等级：0", text("strengthenObject/labelLevel"));
			lock (Host.Servers.game.sync)
				BagRoutes.of(Host.Servers.game).settings["strengthRate"] = 100L;
			click("strengthenObject/strengthenBtn");
			until(() => text("strengthenObject/labelLevel") == "等级：1" && text("strengthenObject/labelCost") == "强化花费：100两银子");
			Assert.Equal("基本防御：+8([00ff00]+3[-])", text("strengthenObject/labelProp"));
			Assert.Equal(0, DataCache.playerData.mySelfData.silver);
			click("strengthenObject/strengthenBtn");
			message("[ffff00]没有足够银两[-]");

			click("ForgeToggle");
			// Forging waits until both materials are there (2/2); afterwards the left count reads
			// 0/1 and the forge button is disabled.
			until(() => text("forgeObject/rightNumLabel") == "2/2");
			click("forgeObject/forgeBtn");
			until(() => text("forgeObject/upgradeColorLabel") == "进阶到蓝色装备");
			Assert.Equal("基本防御：+8([00ff00]+13[-])", text("forgeObject/propLabel"));
			until(() => text("forgeObject/leftNumLabel") == "0/1" && !Host.Ui.find<UIButton>("forgeObject/forgeBtn").isEnabled);

			click("RecastToggle");
			Engine.frame(0.03f);
			click("recastObject/holeBtn_1");
			click("gemPopup/item_1");
			until(() => text("recastObject/holeProp1") == "基本防御：+10");
			until(() => !shown("recastObject/gemPopup"));
			// Gold is set to 3 and recasting leaves 1, so a recast costs 2.
			change("强化侠", "gold", 3);
			click("recastObject/recastBtn");
			until(() => DataCache.playerData.mySelfData.gold == 1);

			click("CompoundToggle");
			Engine.frame(0.03f);
			click("compoundObject/item_1");
			click("compoundObject/compoundBtn");
			until(() => text("compoundObject/item_2/numLabel") == "1");
			Assert.Equal("", text("compoundObject/item_1/numLabel"));
		}

		[Fact]
		public void equipmentIsDraggedOntoColumnsOfItsTypeSwappedAndDoubleClickedToItsColumn()
		{
			guestIntoGame("拖放侠");
			click("ToggleGrid/Toggle2");
			until(() => shown("PanelBtns/Check_ZhuangBei"));
			Engine.frame(0.03f);
			click("PanelBtns/Check_ZhuangBei");
			Engine.frame(0.03f);
			// column2's scale is set to 0.5 so at() can tell that a piece takes its scale from the
			// column it lands on.
			GameObject.Find("columns/column2").GetComponent<EquipmentColumnType>().equipObjectScale = 0.5f;
			// at() checks that the item sits at its column's local position, that the column
			// points back at it and that the scales match, then returns the column's name.
			Func<string, string> at = item => {
				Transform t = GameObject.Find("items/" + item).transform;
				GameObject column = t.GetComponent<com.spring.mainScene.DragAndDropEquipItem>().euipColumnObject;
				Assert.Equal(column.transform.localPosition, t.localPosition);
				Assert.Equal(t.gameObject, column.GetComponent<EquipmentColumnType>().equipObject);
				Assert.Equal(column.GetComponent<EquipmentColumnType>().equipObjectScale, t.localScale.x);
				return column.name;
			};
			// As the host does: a line, then its wait, in which the item slides to its column.
			Action<string> run = line => {
				float end = Time.time + Host.Ui.run(line);
				until(() => Time.time >= end);
			};
			// equip2 dropped on column3 stays in column2, and equip1 dropped on occupied column2
			// swaps places, sending equip2 to column1. equip1 then moves to empty column3, leaving
			// column2 empty, and dropped on column1 it stays where it was. A double click sends
			// equip2 to column4 and equip1 back to column1.
			run("drag items/equip2 columns/column3");
			Assert.Equal("column2", at("equip2"));
			run("drag items/equip1 columns/column2");
			Assert.Equal("column2", at("equip1"));
			Assert.Equal("column1", at("equip2"));
			run("drag items/equip1 columns/column3");
			Assert.Equal("column3", at("equip1"));
			Assert.Null(GameObject.Find("columns/column2").GetComponent<EquipmentColumnType>().equipObject);
			run("drag items/equip1 columns/column1");
			Assert.Equal("column3", at("equip1"));
			Assert.Equal("column1", at("equip2"));
			run("dclick items/equip2");
			Assert.Equal("column4", at("equip2"));
			run("dclick items/equip1");
			Assert.Equal("column1", at("equip1"));
		}
	}
}
