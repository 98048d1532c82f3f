/*
 * Drives the login scene's account features end to end against the stub account server. It covers
 * registering, resetting a password by mail or by phone, requests failing when the account service
 * cannot be reached, and being kicked out by a second sign-in. Tests add accounts through
 * Host.Servers.account and act through the inherited click, type and until helpers. They check
 * labels, PlayerPrefs and the stub server's records, and signsIn checks credentials by calling
 * AccountHttp directly instead of using the screens.
 */
using System;
using com.spring;
using com.spring.jsgs.domain;
using com.spring.jsgs.loginScene;
using garnotix.units;
using Stubs.Servers;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class AccountTests : LoginTest
	{
		/// <summary>
		/// result stays 0 until one of the two callbacks runs, which sets 1 on success and -1 on
		/// failure. Engine.runUntil pumps frames until it changes, and the test fails with "no
		/// answer" when runUntil returns false.
		/// </summary>
		static bool signsIn(string name, string password)
		{
			int result = 0;
			GlobalManager.globalObject.GetComponent<AccountHttp>().loginSping(name, password, (uid, token) => result = 1, (code, data) => result = -1);
			Assert.True(Engine.runUntil(() => result != 0), "no answer");
			return result == 1;
		}

		[Fact]
		public void registerChecksTheNameAndLogsTheNewAccountIn()
		{
			Host.Servers.account.addAccount("dave001", "secret1");
			click("loginPanel/registBtn");
			until(() => shown("registPanel/userName"));
			Engine.frame(0.03f);
			type("registPanel/userName", "dave");
			// Each typed name is checked in turn: "dave" is too short, "dave001" was added to the
			// server above so it is taken, and "dave002" with a password is free.
			until(() => text("registPanel/alterLabel") == "[ff0000]账号少于6个字符。[-]");
			type("registPanel/userName", "dave001");
			until(() => text("registPanel/alterLabel") == "[ff0000]账号已存在。[-]");
			type("registPanel/userName", "dave002");
			type("registPanel/password", "secret2");
			until(() => text("registPanel/alterLabel") == "恭喜您，账号可用。");
			click("registPanel/ensureBtn");
			until(() => shown("serverPanel/currentServerLabel"));
			Assert.NotNull(Host.Servers.account.find("dave002"));
			Assert.Equal("dave002", PlayerPrefs.GetString("User Name"));
			Assert.DoesNotContain("secret2", PlayerPrefs.GetString("Password"));
		}

		/// <summary>
		/// Runs the forgotten-password panel for name and a mail or phone address. A wrong code is
		/// refused with error 13, a fresh code with a three-character password is refused, and
		/// newpass1 closes the panel. The wrong code keeps the first five characters of the sent
		/// one and changes the sixth, e.g. 123456 becomes 123450 and 123450 becomes 123451, so the
		/// sent code needs at least six characters.
		/// </summary>
		void resetWith(string name, string address)
		{
			click("loginPanel/forgetBtn");
			until(() => shown("resetObj/usernameInput"));
			Engine.frame(0.03f);
			type("resetObj/usernameInput", name);
			type("resetObj/mailInput", address);
			click("resetObj/btn_send");
			until(() => text("resetObj/label_warn").StartsWith("发送验证码成功"));
			string sent = Host.Servers.account.codeSentTo(address);
			type("resetObj/codeInput", sent.Substring(0, 5) + (sent[5] == '0' ? "1" : "0"));
			type("resetObj/passwordInput", "newpass1");
			click("resetObj/btn_ensure");
			until(() => text("resetObj/label_warn") == "[ff0000]" + ErrorData.getSpringError(13) + "[-]");
			// A new code asked for while one is typed changes nothing yet.
			click("resetObj/btn_send");
			until(() => text("resetObj/label_warn").StartsWith("发送验证码成功"));
			sent = Host.Servers.account.codeSentTo(address);
			type("resetObj/codeInput", sent);
			type("resetObj/passwordInput", "abc");
			click("resetObj/btn_ensure");
			// Asserted without waiting, so the short password has to be refused within the click
			// itself, before any server answer.
			Assert.Equal("[ff0000]密码少于6个字符。[-]", text("resetObj/label_warn"));
			type("resetObj/passwordInput", "newpass1");
			click("resetObj/btn_ensure");
			until(() => !shown("resetObj/usernameInput"));
		}

		[Fact]
		public void passwordIsResetByMailAndByPhone()
		{
			AccountServer.Account a = Host.Servers.account.addAccount("erin001", "secret1");
			a.email = "erin@example.com";
			a.emailConfirmed = true;
			resetWith("erin001", "erin@example.com");
			Assert.True(signsIn("erin001", "newpass1"));
			Assert.False(signsIn("erin001", "secret1"));

			AccountServer.Account b = Host.Servers.account.addAccount("fred001", "secret1");
			b.phone = "13800000001";
			b.phoneBound = true;
			resetWith("fred001", "13800000001");
			Assert.True(signsIn("fred001", "newpass1"));

			click("loginPanel/forgetBtn");
			until(() => shown("resetObj/usernameInput"));
			type("resetObj/usernameInput", "fred001");
			type("resetObj/mailInput", "13800000009");
			click("resetObj/btn_send");
			until(() => text("resetObj/label_warn").StartsWith("[ff0000]"));
			Assert.Equal("[ff0000]" + ErrorData.getSpringError(19) + "[-]", text("resetObj/label_warn"));
		}

		[Fact]
		public void aServiceThatCannotBeReachedAnswersWithAnError()
		{
			string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS");
			// Points the account server's entry in GAME_HOSTS at port 9 on the same host, so the
			// requests below cannot reach it. The finally block puts the original value back for
			// the tests that follow.
			Environment.SetEnvironmentVariable("GAME_HOSTS", hosts.Replace("127.0.0.1:" + Host.Servers.accountPort, "127.0.0.1:9"));
			try
			{
				AccountHttp http = GlobalManager.globalObject.GetComponent<AccountHttp>();
				int login = 0, regist = 0, change = 0;
				bool? free = null;
				http.loginSping("gina001", "secret1", (uid, token) => login = 1, (code, data) => login = code);
				http.regist("gina001", "secret1", string.Empty, (uid, token) => regist = 1, (code, data) => regist = code);
				http.checkAccount("gina001", ok => free = ok);
				http.mailChangePwd("gina001", "gina@example.com", "123456", "secret2", code => change = code);
				until(() => login != 0 && regist != 0 && free != null && change != 0);
				// Each call with a failure callback reports -4, and checkAccount answers false.
				Assert.Equal(new[] { -4, -4, -4 }, new[] { login, regist, change });
				Assert.False(free);
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_HOSTS", hosts);
			}
		}

		[Fact]
		public void aSecondSignInKicksTheFirstWithItsNoticeBackToTheLoginScene()
		{
			string uid = Host.Servers.account.addAccount("kick001", "secret1").uid;
			type("loginPanel/userName", "kick001");
			type("loginPanel/password", "secret1");
			intoGame("被踢侠");
			until(() => shown("PanelMessage/label"));
			// While this client is in the game, OtherPlayer signs the same uid in. The notice must
			// appear, and the client then loads loginScenes by itself with the login button shown.
			using (new OtherPlayer("被踢侠", uid))
			{
				until(() => text("PanelMessage/label") != string.Empty);
				Assert.Equal("您的账号在另一地点登陆，即将退回登陆界面", text("PanelMessage/label"));
				until(() => Engine.loadedScene == "loginScenes" && shown("loginPanel/loginBtn"));
			}
		}
	}
}
