/*
 * Drives the task, chat and social popups of the main scene through the UI, and checks the result
 * both on screen and in the stub game server's kept player records. Tests change server state only
 * while holding Host.Servers.game.sync. Some of those changes also write the same value into the
 * client's cached data, so both sides agree without a round trip. The static helpers find task
 * rows, press a row's button once its caption is right, read a kept task, send a chat line and
 * search another player's received pushes.
 */
using System;
using System.Collections.Generic;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using com.spring.mainScene.Popups;
using com.spring.mainScene.Popups.Mission;
using SimpleJson;
using Stubs.Servers;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The task and social popups: daily tasks, chat, a player's info, friends and enemies, ranks.
	/// </summary>
	public class SocialTests : MainSceneTest
	{
		/// <summary>
		/// Scans every TaskItem in the scene on each call and returns the first one with the given
		/// id. It returns null while the popup has not built that row, so callers poll it inside
		/// until.
		/// </summary>
		static TaskItem row(long id)
		{
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(TaskItem)))
				if (((TaskItem)o).id == id)
					return (TaskItem)o;
			return null;
		}

		/// <summary>
		/// Waits until the button is active and shows the expected caption, so a press never hits a
		/// button still in its previous state. It then lets one more 0.03 s frame pass and fails
		/// the test if the click does not land on the button.
		/// </summary>
		static void press(TaskItem item, string caption)
		{
			until(() => item.taskBtn.gameObject.activeInHierarchy && item.taskBtnLabel.text == caption);
			Engine.frame(0.03f);
			Assert.True(UICamera.click(item.taskBtn.gameObject));
		}

		/// <summary>
		/// Reads the kept record's curDailyTasks list and matches ids through Convert.ToInt64,
		/// since a JSON number may be held as int, long or double. It returns null if no task has
		/// the id, and callers hold the server's sync lock.
		/// </summary>
		static JsonObject keptTask(string name, long id)
		{
			foreach (object o in (System.Collections.IList)kept(name)["curDailyTasks"])
				if (Convert.ToInt64(((JsonObject)o)["id"]) == id)
					return (JsonObject)o;
			return null;
		}

		/// <summary>
		/// Waits for the send button to be enabled, fills the input and clicks. The never-true
		/// predicate only runs 0.5 s of frames, so the request and its replies are handled before
		/// the caller checks anything.
		/// </summary>
		static void send(string content)
		{
			until(() => Host.Ui.find<UIButton>("chatPanel/send_7").isEnabled);
			type("chatPanel/contentInput", content);
			click("chatPanel/send_7");
			Engine.runUntil(() => false, 0.5f);
		}

		static bool heard(OtherPlayer other, string scope, string content, long emotedId = 0)
		{
			// Searches the pushes under the list's lock for an onChat push whose msg has the given
			// scope, content and emotedId. emotedId defaults to 0, so a plain line does not match
			// a push that carried an emote.
			lock (other.pushes)
				return other.pushes.Exists(p => p.Key == "onChat" && ((JsonObject)p.Value["msg"])["scope"].Equals(scope) && ((JsonObject)p.Value["msg"])["content"].Equals(content) && Convert.ToInt64(((JsonObject)p.Value["msg"])["emotedId"]) == emotedId);
		}

		[Fact]
		public void aDailyTaskIsStartedProgressesIsHandedOverAndATimedOneRunsOutAndIsGivenUp()
		{
			intoTheCity("任务侠");
			long silver = DataCache.playerData.mySelfData.silver;
			// The same description goes into the server's kept task and the client's task list, so
			// the row and the server agree that two talks finish task 2.
			lock (Host.Servers.game.sync)
				keptTask("任务侠", 2)["desc"] = DataCache.playerData.mySelfData.taskList.Find(t => t.id == 2).desc = "找人交谈两次";
			click("ToggleGrid/Toggle4");
			until(() => row(2) != null && row(3) != null);
			Assert.Equal("找人交谈两次 进度：0/2", row(2).infoLabel.text.Replace("  ", " "));
			Assert.Equal("背起一人 进度：0/1", row(3).infoLabel.text.Replace("  ", " "));
			press(row(2), "接受");
			until(() => row(2).taskStateLabel.text == "进行中");
			click("popupsBoxObj/closeBtn");
			enter("房间七");
			// Two talks to the NPC raise the progress from 0/2 to 2/2, which the task popup shows
			// once it is reopened.
			act("npcObj/npc" + idOf("NPC一"), "对话");
			act("npcObj/npc" + idOf("NPC一"), "对话");
			until(() => text("PanelMessage/label") == "[00ff00]日常二任务已经完成。[-]");
			click("ToggleGrid/Toggle4");
			Assert.Equal("找人交谈两次 进度：2/2", row(2).infoLabel.text);
			press(row(2), "完成");
			until(() => text("PanelMessage/label") == "[00ff00]任务完成奖励：经验：50、白银：30两[-]");
			// The 30 is the silver named in the reward text; silver is polled because the cached
			// value may change after the message shows.
			until(() => DataCache.playerData.mySelfData.silver == silver + 30);
			// Once handed over, row 2 goes back to 0/2 with its button hidden, and its state label
			// is polled until it starts with 0:5.
			until(() => row(2).infoLabel.text == "找人交谈两次 进度：0/2");
			Assert.False(row(2).taskBtn.gameObject.activeSelf);
			until(() => row(2).taskStateLabel.text.StartsWith("0:5"));

			lock (Host.Servers.game.sync)
				keptTask("任务侠", 3)["timeLimit"] = row(3).ta.timeLimit = 2;
			press(row(3), "接受");
			until(() => { lock (Host.Servers.game.sync) return Convert.ToInt64(keptTask("任务侠", 3)["taskState"]) == 3; });
			press(row(3), "放弃");
			until(() => !row(3).taskBtn.gameObject.activeSelf && row(3).taskStateLabel.text != string.Empty);
			// Either text is accepted because the label can tick over between the state change and
			// the read.
			Assert.Contains(row(3).taskStateLabel.text, new[] { "2:34", "2:33" });
			JsonObject task = new JsonObject { { "id", 9 }, { "name", "日常九" }, { "completeCondition", new JsonObject { { "mobKilled", 1 } } } };
			// A pushed onNewDailyTask carrying task 9 must be added to the client's task list
			// without any request.
			Host.Servers.game.push("onNewDailyTask", new JsonObject { { "tasks", new List<object> { task } } });
			until(() => DataCache.playerData.mySelfData.taskList.Exists(t => t.id == 9));
			// Clears GAME_DEVICE_ID so the next test does not pick up a device id left in the
			// process environment.
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void chatGoesToTheWorldAndInPrivateToANameWithAnEmoteNotEmptyNorToAnUnknownName()
		{
			guestIntoGame("说话侠");
			using (OtherPlayer other = new OtherPlayer("听话侠"))
			{
				click("ToggleGrid/Toggle5");
				until(() => shown("chatPanel/send_7"));
				Engine.frame(0.03f);
				// Choosing the first emote fills emotionInput with its name, and the next send
				// carries emotedId 1 to the other player.
				click("chatPanel/emotion_6");
				click("emotionGrid/chatListItem(Clone)");
				Assert.Equal("表情一", Host.Ui.find<UIInput>("chatPanel/emotionInput").value);
				send("大家好");
				until(() => heard(other, SocialRoutes.world, "大家好", 1));
				// One send with an emote makes two local rows: i__00000 holds the emote and
				// i__00001 the words.
				until(() => text("msgGrid/i__00000/contentLabel") == "[339999]你做了表情一。[-]");
				Assert.Equal("[339933]你说：大家好[-]", text("msgGrid/i__00001/contentLabel"));

				click("chatPanel/whisper_3");
				type("chatPanel/friendInput", "听话侠");
				send("在吗");
				until(() => heard(other, SocialRoutes.whisper, "在吗"));
				// Counts the pushes so far, to show that the empty send below delivers nothing.
				int count = other.pushes.Count;
				send(string.Empty);
				other.request("chat.chatHandler.send", "scope", SocialRoutes.whisper, "content", "在", "toName", "说话侠");
				// Rows i__00002 and i__00003 hold the outgoing and incoming whispers, so the empty
				// send added no row between them.
				until(() => shown("msgGrid/i__00003") && text("msgGrid/i__00003/contentLabel") == "[990066]听话侠悄悄的对你说：在[-]");
				Assert.Equal("[990066]你悄悄对听话侠说：在吗[-]", text("msgGrid/i__00002/contentLabel"));
				Assert.Equal(count, other.pushes.Count);
				type("chatPanel/friendInput", "无名氏");
				send("在吗");
				until(() => text("PanelMessage/label") == "没有叫无名氏的人。");
			}
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void aSpeakerClickedShowsHisInfoAndIsAddedAsAFriend()
		{
			guestIntoGame("看人侠");
			using (OtherPlayer other = new OtherPlayer("被看侠"))
			{
				// The other player speaks first so the world list has a row to click.
				other.request("chat.chatHandler.send", "scope", SocialRoutes.world, "content", "有人吗");
				click("ToggleGrid/Toggle5");
				until(() => shown("msgGrid/i__00000"));
				click("msgGrid/i__00000");
				until(() => shown("chatPanel/PlayerInfo"));
				Engine.frame(0.03f);
				Assert.Equal("昵称：被看侠", text("PlayerInfo/nicknameLabel"));
				Assert.Equal("门派：门派一", text("PlayerInfo/menpaiLabel"));
				Assert.Equal("健康：看起来气血充盈。", text("PlayerInfo/healthLabel"));
				click("PlayerInfo/addFriendBtn");
				until(() => text("PanelMessage/label") == "你和被看侠成了好友。" && !shown("chatPanel/PlayerInfo"));
				Assert.Contains(DataCache.friendList.friendList, f => f.name == "被看侠" && f.type == 1);
			}
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void theFriendAndEnemyTabsListAFriendAndAKillerAndAFriendSelectedIsDeleted()
		{
			guestIntoGame("交友侠");
			enter("村长家");
			using (OtherPlayer friend = new OtherPlayer("好友侠"))
			using (OtherPlayer enemy = new OtherPlayer("仇人侠"))
			{
				// The friend is added straight through PopupClient. The enemy comes from the other
				// player entering this room and killing the player, which the test waits up to 15
				// seconds to see.
				PopupClient.addSocialPlayer("好友侠", 1, null);
				enemy.request("area.sceneHandler.enterRoom", "roomId", DataCache.roomData.roomId);
				enemy.request("area.fightHandler.attack", "targetId", DataCache.playerData.mySelfData.entityId, "type", "kill");
				until(() => info.InfoMsgLabel.text.Contains("[ff9900]你[-]被[ff9900]仇人侠[-]杀死了。"), 15);
				touch("离开");
				click("ToggleGrid/Toggle5");
				// A count of 2 means the friend and the killer are both held in friendList.
				until(() => DataCache.friendList.friendList != null && DataCache.friendList.friendList.Count == 2);
				click("socialFm/Check_2");
				until(() => shown("friendPanel/grid/rankItem(Clone)"));
				Assert.Equal("昵称：好友侠", text("friendPanel/grid/rankItem(Clone)/rankLabel"));
				Assert.Equal("门派：门派一", text("friendPanel/grid/rankItem(Clone)/menpaiLabel"));
				click("socialFm/Check_3");
				// The tabs reuse the grid's single rankItem clone, so each switch is detected by
				// its label changing to the other name.
				until(() => text("friendPanel/grid/rankItem(Clone)/rankLabel") == "昵称：仇人侠");
				click("socialFm/Check_2");
				until(() => text("friendPanel/grid/rankItem(Clone)/rankLabel") == "昵称：好友侠");
				click("friendPanel/grid/rankItem(Clone)");
				click("friendPanel/delBtn");
				until(() => !shown("friendPanel/grid/rankItem(Clone)"));
				Assert.DoesNotContain(DataCache.friendList.friendList, f => f.name == "好友侠");
			}
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void theRankTabListsThePlayersInOrderWithTheirSect()
		{
			guestIntoGame("榜首侠");
			lock (Host.Servers.game.sync)
			{
				// Level 999 and kill count 999 put the player at the top of both rank lists.
				kept("榜首侠")["level"] = 999;
				((JsonObject)kept("榜首侠")["data"])["killCount"] = 999;
			}
			click("ToggleGrid/Toggle5");
			until(() => DataCache.typeList.typeList != null && DataCache.typeList.typeList.Count > 0 && DataCache.typeList.typeList[0].rankList[0].name == "榜首侠");
			click("socialFm/Check_4");
			until(() => shown("rankPanel/ScrollView/grid/item__000"));
			Engine.frame(0.03f);
			Assert.Equal("等级榜", text("rankPanel/1/Label"));
			Assert.Equal("昵称：榜首侠", text("grid/item__000/nickLabel"));
			Assert.Equal("等级：LV999", text("grid/item__000/levelLabel"));
			Assert.Equal("门派：" + DataCache.masterList.masterList.Find(m => m.id == DataCache.playerData.mySelfData.menpaiId).name, text("grid/item__000/menpaiLabel"));
			UnityEngine.Object[] rows = UnityEngine.Object.FindObjectsOfType(typeof(RankItem));
			// Checks only as many ranks as there are RankItem rows; each level must be no higher
			// than the one above it, for example 999 followed by any level up to 999.
			for (int i = 1; i < rows.Length; i++)
				Assert.True(DataCache.typeList.typeList[0].rankList[i - 1].level >= DataCache.typeList.typeList[0].rankList[i].level);
			Assert.True(UICamera.click(GameObject.Find("rankPanel/2")));
			Assert.Equal("杀人榜", text("rankPanel/2/Label"));
			Assert.Equal(2, ((RankItem)UnityEngine.Object.FindObjectOfType(typeof(RankItem))).typeId);
			lock (Host.Servers.game.sync)
				kept("榜首侠")["level"] = 0;
			click("popupsBoxObj/closeBtn");
			click("ToggleGrid/Toggle5");
			until(() => shown("grid/item__000") && text("grid/item__000/levelLabel") == "等级：LV0");
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}
	}
}
