/*
 * Drives the property popup after a guest enters: the property and record tabs following pushes,
 * learning and comprehending skills against skill points, giving up a skill and ending a role
 * behind a security code, and the fight set kept in the server's custom data. Small helpers open a
 * tab, wait for a panel message, learn a slot and fill the code fields. Server state is read or
 * changed under Host.Servers.game.sync.
 */
using System;
using System.Collections.Generic;
using com.spring.jsgs.domain;
using SimpleJson;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The property popup: the figures and the records, the skills (learning, comprehending,
	/// giving up), the fight set, the security code and ending a role.
	/// </summary>
	public class SkillTests : MainSceneTest
	{
		/// <summary>Opens the property popup on the tab (Check_ShuXing, Check_WuGong, Check_ZhanJi).</summary>
		static void openTab(string tab)
		{
			// Toggle2 opens the popup; its tab buttons exist only once it is built, and each touch
			// is given a frame to settle.
			click("ToggleGrid/Toggle2");
			until(() => shown("Panel_Role/PanelBtns/" + tab));
			Engine.frame(0.03f);
			click("PanelBtns/" + tab);
			Engine.frame(0.03f);
		}

		static void says(string message)
		{
			until(() => text("PanelMessage/label") == message, 15);
		}

		/// <summary>Touches the skill in the slot, then the learn button (学习 or 领悟), and waits for its level.</summary>
		static void learn(string slot, string level)
		{
			click(slot + "/Item");
			click("wugongPanel/learnBtn");
			// The level label changes only after the server answers; the same button comprehends
			// once the skill is known, so the caller passes the level expected next.
			until(() => text(slot + "/Item/levelLabel") == level);
		}

		static void setCode(string panel, string old, string code)
		{
			// A frame first lets the code panel open before its inputs are filled; old is null
			// when no code exists yet and only the new field is used.
			Engine.frame(0.03f);
			if (old != null)
				type(panel + "/sc/oldInput", old);
			type(panel + "/sc/newInput", code);
			click(panel + "/sc/submitBtn");
		}

		[Fact]
		public void thePropertyTabShowsTheFiguresAndFollowsPushesAndTheRecordsTabTheRecords()
		{
			guestIntoGame("看属性");
			openTab("Check_ShuXing");
			until(() => shown("propertyPanel/biLi"));
			Assert.Equal("20", text("propertyPanel/biLi"));
			Assert.StartsWith("[000000]1（", text("propertyPanel/dengJi"));
			// The server keeps what it pushes, so a later answer with the whole player agrees.
			lock (Host.Servers.game.sync)
			{
				kept("看属性")["bl"] = 25;
				kept("看属性")["level"] = 2;
			}
			JsonObject change = new JsonObject();
			change["entityId"] = DataCache.playerData.mySelfData.entityId;
			change["key"] = "bl";
			change["value"] = 25;
			Host.Servers.game.push("onChange", change);
			// onChange updates one figure by key and value, while onUpgrade carries a player
			// object whose level is read.
			until(() => text("propertyPanel/biLi") == "25");
			JsonObject player = new JsonObject();
			player["level"] = 2;
			JsonObject upgrade = new JsonObject();
			upgrade["player"] = player;
			Host.Servers.game.push("onUpgrade", upgrade);
			until(() => text("propertyPanel/dengJi").StartsWith("[000000]2（"));

			click("PanelBtns/Check_ZhanJi");
			until(() => shown("recordPanel/L1_Label3") && text("recordPanel/L1_Label3").Contains("死过[ff3333] 0 [-]次"));
			JsonObject count = new JsonObject();
			count["key"] = "killedCount";
			count["value"] = 3;
			JsonObject data = new JsonObject();
			// onDataChange carries a list of key and value pairs under result; killedCount feeds
			// the deaths line of the records tab.
			data["result"] = new List<JsonObject> { count };
			Host.Servers.game.push("onDataChange", data);
			until(() => text("recordPanel/L1_Label3").Contains("死过[ff3333] 3 [-]次"));
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void learningAndComprehendingTakeTheirPointsAndGivingUpNeedsTheSecurityCode()
		{
			guestIntoGame("学武侠");
			openTab("Check_WuGong");
			until(() => shown("skill0/Item"));
			string name = text("skill0/Item/nameLabel");
			Assert.Equal("0", text("skill0/Item/levelLabel"));
			learn("skill0", "1");
			says("你学会了" + name + "。");
			until(() => DataCache.playerData.mySelfData.skillPoint == 90);
			learn("skill0", "2");
			// Points fall to 90 after level 1 and to 70 after level 2, so the step to level 2
			// costs 20.
			until(() => DataCache.playerData.mySelfData.skillPoint == 70);
			lock (Host.Servers.game.sync)
				kept("学武侠")["skillPoint"] = 5;
			// The client still holds 70 points, so this refusal comes from the server, which now
			// keeps only 5; the level stays 2.
			click("wugongPanel/learnBtn");
			says("你的潜能不够，领悟" + name + "需要20点潜能。");
			Assert.Equal("2", text("skill0/Item/levelLabel"));

			// With no code set, giving up first leads to setting one through
			// giveupObject/killSetting.
			click("wugongPanel/gaveupBtn");
			click("giveupObject/killSetting");
			setCode("wugongPanel", null, "abc123");
			says("设置安全码成功。");
			click("wugongPanel/gaveupBtn");
			type("giveupObject/giveupInput", "zzzz");
			click("giveupObject/sureBtn");
			says("安全码错误。");
			type("giveupObject/giveupInput", "abc123");
			click("giveupObject/sureBtn");
			until(() => text("skill0/Item/levelLabel") == "0");
			Assert.Equal("学习", text("learnBtn/Label"));
			lock (Host.Servers.game.sync)
				Assert.Equal(3, ((List<object>)kept("学武侠")["fightSkills"]).Count);
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void theFightSetIsKeptForTheNextFightAndASkillCanBeTakenOut()
		{
			guestIntoGame("设招侠");
			openTab("Check_WuGong");
			until(() => shown("skill1/Item"));
			learn("skill0", "1");
			learn("skill1", "1");
			// Skill ids are found by the shown name; the second slot is taken to hold the next id.
			int first = DataCache.skillList.fightSkillList.Find(s => s.name == text("skill0/Item/nameLabel")).id;
			int second = first + 1;
			click("wugongPanel/openBtn");
			Engine.frame(0.03f);
			click("skill0/Item");
			click("skill1/Item");
			click("cs/closeBtn");
			until(() => !shown("wugongPanel/cs"));
			lock (Host.Servers.game.sync)
				Assert.Equal(new List<object> { (long)first, (long)second }, ((JsonObject)kept("设招侠")["custom"])["performList"]);

			click("wugongPanel/openBtn");
			Engine.frame(0.03f);
			// Touching the first item in the set grid takes that skill out; the one left is what
			// getUesFightSkill gives for the next fight.
			Assert.True(UICamera.click(GameObject.Find("cs/grid").transform.GetChild(0).Find("Item").gameObject));
			click("cs/closeBtn");
			until(() => !shown("wugongPanel/cs"));
			lock (Host.Servers.game.sync)
				Assert.Equal(new List<object> { (long)second }, ((JsonObject)kept("设招侠")["custom"])["performList"]);
			List<FightSkillData> fight = DataCache.playerData.mySelfData.getUesFightSkill();
			Assert.Contains(fight, s => s.id == second);
			Assert.DoesNotContain(fight, s => s.id == first);
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void fromLevelTwentyTheGameRemindsOfTheSecurityCodeWhichIsSetAndChangedWithTheOldOne()
		{
			intoTheCity("安全侠", 20);
			// At level 20 the reminder comes on entry with no touch.
			says("请在角色属性中设置安全码，保护角色安全。");
			openTab("Check_ShuXing");
			click("propertyPanel/settingBtn");
			Assert.Equal("设置安全码", text("propertyPanel/sc/titleLabel"));
			setCode("propertyPanel", null, "abc123");
			until(() => !shown("propertyPanel/sc"));
			click("propertyPanel/settingBtn");
			Assert.Equal("修改安全码", text("propertyPanel/sc/titleLabel"));
			// A wrong old code keeps the panel open and shows the error in its own label.
			setCode("propertyPanel", "zzzz", "xyz789");
			until(() => text("propertyPanel/sc/alterLabel") == "原安全码错误。");
			setCode("propertyPanel", "abc123", "xyz789");
			until(() => !shown("propertyPanel/sc"));
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void endingARoleTakesTheSecurityCodeAndGoesBackToTheLoginScene()
		{
			guestIntoGame("告别侠");
			openTab("Check_ShuXing");
			click("propertyPanel/killBtn");
			click("killPanel/killSetting");
			setCode("propertyPanel", null, "abc123");
			until(() => !shown("propertyPanel/sc"));
			click("propertyPanel/killBtn");
			type("killPanel/killInput", "zzzz");
			click("killPanel/killSubBtn");
			says("安全码错误。");
			type("killPanel/killInput", "abc123");
			click("killPanel/killSubBtn");
			// Ending the role loads the login scene and removes the player from the server, so
			// entering again asks for a new name.
			until(() => Engine.loadedScene == "loginScenes", 15);
			lock (Host.Servers.game.sync)
				Assert.Null(kept("告别侠"));
			until(() => shown("loginPanel/loginBtn"));
			Engine.frame(0.03f);
			enterTheServer();
			until(() => shown("nicknamePanel/nicknameInput"));
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}
	}
}
