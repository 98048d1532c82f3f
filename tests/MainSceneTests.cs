using System;
using com.spring.jsgs.domain;
using com.spring.mainScene.Popups;
using garnotix.units;
using SimpleJson;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The main scene: the player panel, the maps and rooms, what is in a room, the novice
	/// village, the special states and the messages.
	/// </summary>
	public class MainSceneTests : MainSceneTest
	{
		[Fact]
		public void aNewRoleSeesItsPanelAndTheVillageAndFromLevelTenTheWorldMap()
		{
			guestIntoGame("新来侠");
			until(() => shown("xinshoucun(Clone)/taskBtn"));
			Assert.Equal("新来侠", text("PanelPlayer/nameLabel"));
			Assert.Equal("1", text("PanelPlayer/gradeLabel"));
			Assert.Equal("100", text("PanelPlayer/silverLabel"));
			Assert.Equal("100/100", text("PanelPlayer/qiLabel"));
			Assert.False(shown("loadingObj"));
			Assert.Equal("Sounds/xinshoucun", GlobalManager.globalObject.transform.FindChild("Music").GetComponent<AudioSource>().clip.name);
			click("ToggleGrid/Toggle1");
			// While the role is in the village the world map toggle is refused, and the message
			// shows in the same frame.
			Assert.Equal("江湖险恶，请先完成新手引导方能入得江湖之地。", text("PanelMessage/label"));
			click("PanelMenu/Checkbox_JueSe");
			until(() => shown("Panel_Role/PanelBtns/Check_ZhuangBei"));
			Engine.frame(0.03f);
			click("PanelBtns/Check_ZhuangBei");
			Assert.True(shown("Panel_Role/equipPanel") && !shown("Panel_Role/propertyPanel"));

			// Level and area are written on the server's copy of the player; reloading and
			// entering again makes the game read them back.
			lock (Host.Servers.game.sync)
			{
				kept("新来侠")["level"] = 10;
				kept("新来侠")["areaId"] = 1100;
			}
			Application.LoadLevel("loginScenes");
			// After the reload either panel may come up first, so the wait takes both.
			until(() => shown("serverPanel/enterBtn") || shown("loginPanel/loginBtn"));
			Engine.frame(0.03f);
			enterTheServer();
			until(() => shown("area1100(Clone)/mapBgObj"));
			Engine.frame(0.03f);
			click("ToggleGrid/Toggle1");
			until(() => labelled("区域一") != null);
			Assert.NotNull(labelled("区域二"));
			touch("区域一");
			until(() => labelled("村长家") != null);
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void pushedMessagesReachTheInfoPanelAndEscapeTwiceGoesBackToLogin()
		{
			// A chance of 1 makes the random event fire during entry; finally puts it back to 0.2
			// even when entry fails.
			scene.chanceRate = 1;
			try
			{
				guestIntoGame("听消息");
				until(() => shown("xinshoucun(Clone)/taskBtn"));
			}
			finally
			{
				scene.chanceRate = 0.2;
			}
			GameObject randomEvent = main.randomEventsPanel;
			Assert.StartsWith("随机事件", randomEvent.transform.Find("Label").GetComponent<UILabel>().text);
			Assert.True(randomEvent.activeSelf);
			Assert.Null(DataCache.sceneData.mapMsgObj);
			InfoPanelManager info = (InfoPanelManager)UnityEngine.Object.FindObjectOfType(typeof(InfoPanelManager));
			JsonObject msg = new JsonObject();
			msg["msg"] = "【公告】开服了";
			Host.Servers.game.push("onPublic", msg);
			// onPublic text is wrapped in an NGUI red colour tag, onSystem text in white, in the
			// same label.
			until(() => info.publicMsgLabel.text == "[ff0000]【公告】开服了[-]");
			msg["msg"] = "系统维护";
			Host.Servers.game.push("onSystem", msg);
			until(() => info.publicMsgLabel.text == "[ffffff]系统维护[-]");
			JsonObject say = new JsonObject();
			say["kindId"] = 1;
			Host.Servers.game.push("onNPCSay", say);
			until(() => info.InfoMsgLabel.text.EndsWith("[7fff00]NPC一的对白一。[-]"));
			JsonObject push = new JsonObject();
			push["content"] = "远处传来一声钟响。";
			Host.Servers.game.push("onRoomPush", push);
			until(() => info.InfoMsgLabel.text.EndsWith("[ffd700]远处传来一声钟响。[-]"));
			// Three talent pushes go out together. Only the messages for bl and wx are awaited, in
			// push order.
			foreach (string key in new[] { "np", "bl", "wx" })
				Host.Servers.game.push("onUpgradeTalent", new JsonObject { { "entityId", DataCache.playerData.mySelfData.entityId }, { "key", key }, { "value", 30 } });
			until(() => text("PanelMessage/label") == "你的臂力增强了.");
			until(() => text("PanelMessage/label") == "你的悟性增强了.");
			click("switchButton");
			Assert.False(info.InfoMsgPanel.activeSelf);
			click("switchButton");
			Assert.True(info.InfoMsgPanel.activeSelf);
			until(() => !randomEvent.activeSelf);

			// The first Escape needs two frames to show the quit prompt; a second Escape confirms
			// it and loads the login scene.
			Input.press(KeyCode.Escape);
			Engine.frame(0.03f);
			Engine.frame(0.03f);
			Assert.True(shown("quitLogin"));
			Input.press(KeyCode.Escape);
			until(() => Engine.loadedScene == "loginScenes");
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void aRoomShowsWhoComesAndGoesAndAWoundedPlayerIsHealed()
		{
			guestIntoGame("进房侠");
			until(() => labelled("村长家") != null);
			using (OtherPlayer other = new OtherPlayer("路人甲"))
			{
				string button = "playerObj/player" + other.entityId;
				// The other player goes into room 505004 before this player enters, so its button
				// is there on arrival.
				other.request("area.sceneHandler.enterRoom", "roomId", 505004);
				enter("村长家");
				Assert.Contains("房间四的说明。", info.InfoMsgLabel.text);
				Assert.False(shown("loadingObj"));
				Assert.True(shown("npcObj/npc" + idOf("村长")));
				until(() => shown(button));
				Assert.Equal("路人甲", text(button + "/nameLabel"));

				other.request("area.sceneHandler.leaveRoom");
				until(() => !shown(button));
				Assert.Contains("路人甲急匆匆的离开了", info.InfoMsgLabel.text);
				// other.player is pointed at the server's own row for that entity, so its hp of 40
				// is what the heal raises; the check expects 90, a gain of 50.
				lock (Host.Servers.game.sync)
					other.player = (JsonObject)scene.entityOf(other.entityId).row;
				lock (Host.Servers.game.sync)
					other.player["hp"] = 40;
				other.request("area.sceneHandler.enterRoom", "roomId", 505004);
				until(() => shown(button));
				Assert.Contains("路人甲不紧不慢的走了过来。", info.InfoMsgLabel.text);
				// An add push with a reason and no entities, then a room message. Pushes are
				// handled in order, so once the message shows the add has been handled, and the
				// list must still hold the other player exactly once.
				Host.Servers.game.push("onAddEntities", new JsonObject { { "reason", new JsonObject { { "action", "enter" } } } });
				Host.Servers.game.push("onRoomPush", new JsonObject { { "content", "远处传来一声鸡鸣。" } });
				until(() => info.InfoMsgLabel.text.EndsWith("[ffd700]远处传来一声鸡鸣。[-]"));
				Assert.Single(DataCache.roomData.roomDetailData.playerList, p => p.entityId == other.entityId);

				act(button, "疗伤");
				until(() => text("PanelMessage/label") == "你运功为对方疗伤，消耗了二十点内力。");
				until(() => info.InfoMsgLabel.text.Contains("缓缓地将真气输入[ff9900]路人甲[-]体内"));
				lock (Host.Servers.game.sync)
					Assert.Equal(90L, Convert.ToInt64(other.player["hp"]));
			}
			click("ComeBack");
			until(() => labelled("村长家") != null);
			Assert.Equal("区域一", info.titleLabel.text);
			enter("村长家");
			// Leaving the main scene must drop every listener under the RoomData key, the type's
			// full name followed by the room data's hash code.
			Application.LoadLevel("loginScenes");
			until(() => shown("serverPanel/enterBtn") || shown("loginPanel/loginBtn"));
			Assert.Empty(DataBase.eventDispath.getListener(typeof(RoomData).FullName + DataCache.roomData.GetHashCode()).getList());
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void inTheCityNpcsAndMobsActAndAFaintedPlayerIsCarriedAndSold()
		{
			intoTheCity("城里侠");
			long silver = 0;
			enter("房间七");
			act("npcObj/npc" + idOf("NPC一"), "对话");
			until(() => info.InfoMsgLabel.text.EndsWith("[7fff00]NPC一的对白一。[-]"));
			act("npcObj/npc" + idOf("NPC一"), "动作一");
			until(() => text("PanelMessage/label") == "NPC一给了你十两银子。");
			// The assignment inside the lambda records silver once it reaches 110, the base for
			// the sum awaited after the sale.
			until(() => (silver = DataCache.playerData.mySelfData.silver) == 110);
			act("npcObj/npc" + idOf("NPC一"), "动作三");
			until(() => text("PanelMessage/label") == "NPC一给了你一两黄金。");
			act("npcObj/npc" + idOf("NPC二"), "买卖");
			Assert.True(shown("Panel_Shop"));
			click("Panel_Shop/Btn_Close");
			click("ComeBack");

			using (OtherPlayer other = new OtherPlayer("被卖侠"))
			{
				other.request("area.sceneHandler.changeArea", "mapId", 5050, "areaId", 1100);
				other.request("area.sceneHandler.enterRoom", "roomId", 110002);
				enter("房间八");
				act("monsterObj/character1<" + idOf("角色一"), "动作二");
				until(() => text("PanelMessage/label") == "角色一塞给你一些银两。");
				string button = "playerObj/player" + other.entityId;
				until(() => shown(button));
				// With false the target faints: the Dizziness marker shows on its button, while
				// the later call with true brings up the death panel.
				lock (Host.Servers.game.sync)
					scene.knockOut(idOf("角色二"), other.entityId, false);
				until(() => shown(button + "/Dizziness"));
				act(button, "背起");
				// Carrying takes the other player's button out of the room and waits for
				// bag.getIndex() to be 0 or more.
				until(() => !shown(button) && DataCache.playerData.mySelfData.bag.getIndex() >= 0);
				act("npcObj/npc" + idOf("NPC八"), "卖");
				// The sum covers all received after 110 was recorded, the mob's silver and the
				// sale together: 110 + 5 + 100 = 215.
				until(() => DataCache.playerData.mySelfData.silver == silver + 5 + 100);
				// Pushes are read under the same lock the OtherPlayer push callback takes.
				until(() => {
					lock (other.pushes)
						return other.pushes.Exists(p => p.Key == "onAreaChanged");
				});
			}
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void theGuidePointsAtEachStepAndTheLastStepLeavesTheVillage()
		{
			guestIntoGame("新手侠");
			until(() => shown("xinshoucun(Clone)/taskBtn"));
			Engine.frame(0.03f);
			Transform sign = GameObject.Find("xinshoucun(Clone)/Sign").transform;
			Assert.Equal(GameObject.Find("taskBtn").transform.localPosition.x, sign.localPosition.x);
			click("xinshoucun(Clone)/taskBtn");
			until(() => sign.parent.name == "mapBgObj");
			Assert.Equal(labelled("村长家").transform.localPosition.x, sign.localPosition.x);

			enter("村长家");
			click("npcObj/npc" + idOf("村长"));
			until(() => shown("PanelEntityInfoMsg/Button1"));
			Transform button1 = GameObject.Find("PanelEntityInfoMsg/Button1").transform;
			Assert.Equal(button1.parent, sign.parent);
			Assert.Equal(button1.localPosition.x, sign.localPosition.x);
			touch("对话");
			Assert.True(info.InfoMsgPanel.activeSelf);
			until(() => text("taskPanel/taskLabel") == "村西的铁匠处给你准备了新手礼物，快去领取吧。");
			Assert.Equal(2, DataCache.playerData.mySelfData.level);
			Assert.Equal("PanelButton", sign.parent.name);
			act("npcObj/npc" + idOf("村长"), "对话");
			until(() => text("PanelMessage/label") == "快去完成后面新手任务吧。");

			// Skipping the guide leaves the village: the account safety panel opens and the server
			// keeps the role at level 10.
			click("xinshoucun(Clone)/jumpOverBtn");
			until(() => shown("accountSafe/btn_next"));
			lock (Host.Servers.game.sync)
				Assert.Equal(10L, Convert.ToInt64(kept("新手侠")["level"]));
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void aFaintedPlayerCarriedAwayCannotMoveAndIsSoldAndTheDeadRevive()
		{
			intoTheCity("倒地侠");
			GameObject state = main.specialStatusPanel;
			long me = DataCache.playerData.mySelfData.entityId;
			// Revival is shortened to 5 seconds; finally sets the faint and revive times to 30
			// whatever happens.
			scene.reviveSeconds = 5;
			try
			{
				using (OtherPlayer other = new OtherPlayer("扛人侠"))
				{
					other.request("area.sceneHandler.changeArea", "mapId", 5050, "areaId", 1100);
					other.request("area.sceneHandler.enterRoom", "roomId", 110002);
					enter("房间八");
					lock (Host.Servers.game.sync)
						scene.knockOut(idOf("角色二"), me, false);
					until(() => shown("stunnedObj"));
					Assert.Contains("大约需要[ffff00]", text("specialStatusPanel/stunnedLabel"));
					// The other player picks this one up as it would an item; the answer's code
					// must be 1, as for the sale below.
					Assert.Equal(1L, Convert.ToInt64(other.request("area.sceneHandler.pickItem", "targetId", me)["code"]));
					until(() => text("specialStatusPanel/stunnedLabel").EndsWith("迷迷糊糊中，你隐约觉得被人扛起来。"));
					until(() => shown("ComeBack"));
					click("ComeBack");
					touch("房间七");
					// While carried, touching another room is refused with a message instead of a
					// move.
					until(() => text("PanelMessage/label") == "你现在动弹不得");

					// Sold: awake, told where, and moved to that area.
					Assert.Equal(1L, Convert.ToInt64(other.request("area.playerHandler.sellPlayer", "entityId", idOf("NPC八"), "index", 0)["code"]));
					until(() => !state.activeSelf);
					Assert.Equal(EntityStatus.Alive, DataCache.playerData.mySelfData.entityStatus);
					until(() => text("PanelMessage/label") == "迷迷糊糊中，你被人卖到了区域一的村长家。");
					until(() => labelled("村长家") != null, 15);
				}

				enter("村长家");
				// hp is set on the server and pushed to the client, so both hold 25 before the
				// death.
				lock (Host.Servers.game.sync)
					kept("倒地侠")["hp"] = 25L;
				Host.Servers.game.push("onChange", new JsonObject { { "entityId", me }, { "key", "hp" }, { "value", 25 } });
				until(() => text("PanelPlayer/qiLabel") == "25/100");
				lock (Host.Servers.game.sync)
					scene.knockOut(idOf("村长"), me, true);
				until(() => shown("deathObj"));
				Assert.Equal("还有[ffff00]25秒[-]自动复活…", text("deathTime"));
				Assert.Equal(1, DataCache.playerData.mySelfData.talentData.killedCount);
				until(() => shown("deathBtn"));
				Assert.Equal(EntityStatus.Alive, DataCache.playerData.mySelfData.entityStatus);
				click("deathBtn");
				until(() => !state.activeSelf);
				until(() => text("PanelPlayer/qiLabel") == "100/100");
			}
			finally
			{
				scene.faintSeconds = scene.reviveSeconds = 30;
			}
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}
	}
}
