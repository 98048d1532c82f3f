/*
 * Takes a guest from the village to the account-safety screen, binds a new name with a password
 * and then a mail address, and checks that after a restart the bound login enters the same role. A
 * name already on the server is refused both by the label and by the bind button, and PlayerPrefs
 * must not keep the typed password.
 */
using System;
using com.spring;
using com.spring.jsgs.domain;
using com.spring.jsgs.loginScene;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BindTests : LoginTest
	{
		[Fact]
		public void aGuestBindsANewNameAndAMailAndTheNextLoginFollows()
		{
			backFromTheVillage("绑定侠");
			click("accountSafe/btn_create");
			until(() => shown("obj_create/userName"));
			Engine.frame(0.03f);
			type("obj_create/userName", "bound001");
			type("obj_create/password", "secret1");
			until(() => text("obj_create/alterLabel") == "点击绑定按钮，绑定该新账号");
			Host.Servers.account.addAccount("taken003", "secret1");
			type("obj_create/userName", "taken003");
			until(() => text("obj_create/alterLabel") == "请输入一个新账号");
			click("obj_create/ensureBtn");
			// runUntil with a condition that never holds just runs one second of frames, time for
			// any answer to the press to arrive.
			Engine.runUntil(() => false, 1f);
			Assert.Equal("请输入一个新账号", text("obj_create/alterLabel"));
			type("obj_create/userName", "bound001");
			until(() => text("obj_create/alterLabel") == "点击绑定按钮，绑定该新账号");
			click("obj_create/ensureBtn");
			until(() => PlayerPrefs.GetString("User Name") == "bound001" && shown("masterPanel/ensureBtn"));
			Assert.DoesNotContain("secret1", PlayerPrefs.GetString("Password"));

			click("accountSafe/btn_bind");
			Engine.frame(0.03f);
			type("obj_mail/input_mail", "bound@example.com");
			click("obj_mail/btn_bing");
			until(() => shown("masterPanel/ensureBtn"));

			restart();
			click("loginPanel/loginBtn");
			until(() => shown("serverPanel/currentServerLabel") && text("serverPanel/currentServerLabel") != string.Empty);
			Assert.True(StartUp.isBindMail);
			Assert.Equal("bound@example.com", StartUp.bindMail);
			// The name is cleared so that 绑定侠 after entering can only come from the server.
			DataCache.playerData.mySelfData.name = null;
			click("serverPanel/enterBtn");
			until(() => Engine.loadedScene == "mainScene");
			Assert.Equal("绑定侠", DataCache.playerData.mySelfData.name);
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		}
	}
}
