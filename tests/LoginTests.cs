using System;
using System.IO;
using com.spring.jsgs.domain;
using com.spring.jsgs.loginScene;
using garnotix.units;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LoginTests : LoginTest
	{
		[Fact]
		public void loginShowsTheServerListAndTheNameComesBackNextStart()
		{
			Host.Servers.account.addAccount("alice01", "secret1");
			type("loginPanel/userName", "alice01");
			type("loginPanel/password", "secret1");
			click("loginPanel/loginBtn");
			until(() => shown("serverPanel/currentServerLabel") && text("serverPanel/currentServerLabel") != string.Empty);
			Assert.Equal("本地一服", text("serverPanel/currentServerLabel"));
			Assert.False(shown("loginPanel/loginBtn"));
			// The stored value must not hold the password as typed, yet after restart() the field
			// shows it again, so the game keeps it in a form it can turn back.
			Assert.DoesNotContain("secret1", PlayerPrefs.GetString("Password"));

			restart();
			Assert.Equal("alice01", Host.Ui.find<UIInput>("loginPanel/userName").value);
			Assert.Equal("secret1", Host.Ui.find<UIInput>("loginPanel/password").value);
		}

		[Fact]
		public void wrongPasswordAndShortNameAreRefused()
		{
			Host.Servers.account.addAccount("bobby01", "secret1");
			type("loginPanel/userName", "bobby01");
			type("loginPanel/password", "wrong11");
			click("loginPanel/loginBtn");
			until(() => shown("PublicPopup/contentLabel"));
			Assert.Equal(ErrorData.getErrorString(3), text("PublicPopup/contentLabel"));

			type("loginPanel/userName", "bob");
			// The message is asserted with no wait, so the length check runs in the click handler
			// itself, before any request.
			click("loginPanel/loginBtn");
			Assert.Equal("账号的长度要大于等于6", text("PanelMessage/label"));
		}

		[Fact]
		public void disCommandDisconnectsBackToTheLoginScene()
		{
			guestIntoGame("断开侠");
			Assert.True(LogManager.runCmd("dis"));
			until(() => text("PanelMessage/label") == "您与服务器断开链接，2秒后退回登陆界面。");
			until(() => Engine.loadedScene == "loginScenes");
			// Clears the device id guestIntoGame set, which would otherwise stay in the process
			// for later tests.
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void theRegisterPanelRefusesATakenName()
		{
			Host.Servers.account.addAccount("taken01", "secret1");
			click("loginPanel/registBtn");
			until(() => shown("registPanel/ensureBtn"));
			Engine.frame(0.03f);
			type("registPanel/password", "secret2");
			type("registPanel/userName", "taken01");
			until(() => text("registPanel/alterLabel") == "[ff0000]账号已存在。[-]");
			click("registPanel/ensureBtn");
			// A condition that never holds makes runUntil play frames for a full second, time
			// enough for a wrong move to the server panel to show.
			Engine.runUntil(() => false, 1f);
			Assert.Equal("[ff0000]账号已存在。[-]", text("registPanel/alterLabel"));
			Assert.False(shown("serverPanel/currentServerLabel"));
		}

		[Fact]
		public void guestEntersAServerNamesARoleAndReachesTheMainScene()
		{
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", Guid.NewGuid().ToString());
			enterTheServer();
			until(() => shown("nicknamePanel/nicknameInput") && Host.Ui.find<UIInput>("nicknamePanel/nicknameInput").value != string.Empty);

			// A second player takes this name on the game server and leaves at once, so the
			// nickname check must refuse it.
			new OtherPlayer("老侠客").Dispose();
			type("nicknamePanel/nicknameInput", "老侠客");
			until(() => text("nicknamePanel/alterLabel") == "[ff0000]很遗憾该昵称不能使用。[-]");
			type("nicknamePanel/nicknameInput", "新侠客");
			until(() => text("nicknamePanel/alterLabel") == "恭喜您！该昵称可以使用。");
			type("nicknamePanel/nicknameInput", "新侠客来了");
			click("nicknamePanel/enterBtn");
			// The label still shows the check for the previous name; entering with this changed
			// text keeps the game in the login scene.
			Engine.runUntil(() => false, 1f);
			Assert.Equal("loginScenes", Engine.loadedScene);
			type("nicknamePanel/nicknameInput", "新侠客");
			until(() => text("nicknamePanel/alterLabel") == "恭喜您！该昵称可以使用。");
			click("nicknamePanel/enterBtn");
			until(() => Engine.loadedScene == "mainScene");
			Assert.Equal("新侠客", DataCache.playerData.mySelfData.name);
			Assert.True(DataCache.itemList.itemDataList.Count > 0);
			// The write time of item.json is noted so the next start can be shown to read the kept
			// file without writing it again.
			string items = com.spring.jsgs.loginScene.Path.assetsPath + "item.json";
			DateTime saved = File.GetLastWriteTimeUtc(items);

			// The next start reads the tables from the files kept.
			DataCache.itemList.itemDataList = null;
			// The list was nulled, so the count checked after this start can only come from a
			// fresh load.
			restart();
			enterTheServer();
			until(() => Engine.loadedScene == "mainScene");
			Assert.True(DataCache.itemList.itemDataList.Count > 0);
			Assert.Equal(saved, File.GetLastWriteTimeUtc(items));
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void aRoleBackFromTheNoviceVillagePicksASectAndAnAvatar()
		{
			backFromTheVillage("选门派");
			click("accountSafe/btn_next");
			until(() => shown("masterParent/1300"));
			Engine.frame(0.03f);
			click("masterParent/1300");
			Assert.Equal("门派二", text("masterPanel/masterLabel"));
			click("masterPanel/ensureBtn");
			until(() => shown("rolePanel/ensureBtn"));
			Engine.frame(0.03f);
			// Pictures 0 to 6 are shown; a drag to the left brings in picture 7 at the right.
			RoleList avatars = GameObject.Find("rolePanel").GetComponent<RolePanel>().roleList;
			// A press at x 100 followed by a drag with the pointer at 0 makes a leftward drag of
			// 100 units.
			Input.mousePosition = new Vector3(100, 0, 0);
			avatars.gameObject.SendMessage("OnPress", true);
			Input.mousePosition = Vector3.zero;
			avatars.gameObject.SendMessage("OnDrag", Vector2.zero);
			Assert.EndsWith("7", avatars.role_0.spriteName);
			DataCache.masterList.masterList.Find(m => m.id == 1300).gene.Clear();
			click("rolePanel/ensureBtn");
			until(() => Engine.loadedScene == "mainScene");
			Assert.Equal(1300, DataCache.playerData.mySelfData.menpaiId);
			until(() => text("PanelPlayer/qiLabel").Contains("/"));
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void aSingleSectIsListed()
		{
			backFromTheVillage("一门派");
			// Keeps only the first sect. With one sect the safety panel's next button opens the
			// sect panel straight away, with no masterParent choice.
			DataCache.masterList.masterList.RemoveRange(1, DataCache.masterList.masterList.Count - 1);
			click("accountSafe/btn_next");
			until(() => shown("masterPanel/ensureBtn"));
			Engine.frame(0.03f);
			Assert.Equal(DataCache.masterList.masterList[0].name, text("masterPanel/masterLabel"));
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}

		[Fact]
		public void aNewerServerVersionAsksToUpdate()
		{
			Host.Servers.account.versionCode = "7";
			try
			{
				// The scene is loaded by hand, not with restart(), which waits for the login
				// button; here the prompt is awaited instead.
				Engine.reset();
				Application.LoadLevel("loginScenes");
				until(() => shown("Popup/contentLabel"));
				Assert.Equal("您的游戏当前版本有更新，是否更新到最新版本？", text("Popup/contentLabel"));
			}
			finally
			{
				Host.Servers.account.versionCode = "6";
			}
		}
	}
}
