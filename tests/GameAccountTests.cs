/*
 * Drives account panels reached from the game's property popup: binding a mail and a phone to a
 * signed-in account, and taking a gift code once after a login through UCSdkManager's uc channel.
 * openGiftButton opens the popup's second tab and its gift button. bind fills the bind panel, asks
 * for a code and types the one the stub account server recorded for that address. The gift test
 * sets a new device id and the uc channel, and puts both back in finally.
 */
using System;
using com.spring;
using com.spring.jsgs.domain;
using com.spring.jsgs.loginScene;
using Stubs.Servers;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// What the account screens do from the game: the property popup's binding and gift panels.
	/// </summary>
	public class GameAccountTests : LoginTest
	{
		void openGiftButton()
		{
			until(() => shown("ToggleGrid/Toggle2"));
			Engine.frame(0.03f);
			click("ToggleGrid/Toggle2");
			until(() => shown("propertyPanel/giftBtn"));
			Engine.frame(0.03f);
			click("propertyPanel/giftBtn");
		}

		void bind(string address, string done)
		{
			type("bindPanel/usernameInput", "hank001");
			type("bindPanel/passwordInput", "secret1");
			type("bindPanel/mailInput", address);
			click("bindPanel/btn_send");
			// Waits until the warn label has gone or reports the code sent; the send button must
			// still be shown for the next bind.
			until(() => Host.Ui.find<UILabel>("bindPanel/label_warn") == null || text("bindPanel/label_warn").StartsWith("发送验证码成功"));
			Assert.True(shown("bindPanel/btn_send"));
			type("bindPanel/codeInput", Host.Servers.account.codeSentTo(address));
			click("bindPanel/btn_ensure");
			until(() => text("PanelMessage/label") == done);
		}

		[Fact]
		public void bindPanelBindsAMailAndAPhone()
		{
			Host.Servers.account.addAccount("hank001", "secret1");
			type("loginPanel/userName", "hank001");
			type("loginPanel/password", "secret1");
			intoGame("绑邮箱");
			openGiftButton();
			until(() => shown("bindPanel/btn_send"));
			Engine.frame(0.03f);
			bind("hank@example.com", "恭喜您绑定邮箱成功，邮箱地址可以作为通行证登录。");
			Assert.True(Host.Servers.account.find("hank001").emailConfirmed);

			click("propertyPanel/giftBtn");
			until(() => shown("bindPanel/btn_send"));
			bind("13800000002", "恭喜您绑定手机号成功。");
			// The phone is kept on the account, and the restart below shows the mail binding at
			// login.
			Assert.Equal("13800000002", Host.Servers.account.find("hank001").phone);

			restart();
			click("loginPanel/loginBtn");
			until(() => shown("serverPanel/currentServerLabel"));
			Assert.True(StartUp.isBindMail);
		}

		[Fact]
		public void giftCodeIsTakenOnceInTheGame()
		{
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", Guid.NewGuid().ToString());
			UCSdkManager.currentChannel = UCSdkManager.Channel.uc;
			try
			{
				restartUc();
				click("ucLoginPanel/enterBtn");
				until(() => shown("nicknamePanel/alterLabel") && text("nicknamePanel/alterLabel") == "恭喜您！该昵称可以使用。");
				click("nicknamePanel/enterBtn");
				until(() => Engine.loadedScene == "mainScene");
				// silver is read before the gift so the 1000 can be checked as an increase.
				long silver = DataCache.playerData.mySelfData.silver;
				openGiftButton();
				until(() => shown("giftObj/submitBtn"));
				Engine.frame(0.03f);
				type("giftObj/giftInput", "GIFT0001");
				click("giftObj/submitBtn");
				until(() => !shown("giftObj/submitBtn"));
				Assert.Equal("领取成功：银钱+1000", text("PanelMessage/label"));
				until(() => DataCache.playerData.mySelfData.silver == silver + 1000);

				click("propertyPanel/giftBtn");
				until(() => shown("giftObj/submitBtn"));
				type("giftObj/giftInput", "GIFT0001");
				click("giftObj/submitBtn");
				// A second use of the same code is refused and the gift panel stays open.
				until(() => text("PanelMessage/label") == "您已领取过该礼包");
				Assert.True(shown("giftObj/submitBtn"));
			}
			finally
			{
				UCSdkManager.currentChannel = UCSdkManager.Channel.spring;
				Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
			}
		}

		static void restartUc()
		{
			// Engine.reset before reloading loginScenes brings up the uc login panel, which is
			// waited for until its server label names 本地一服.
			Engine.reset();
			Application.LoadLevel("loginScenes");
			until(() => shown("ucLoginPanel/currentServerLabel") && text("ucLoginPanel/currentServerLabel").Contains("本地一服"));
		}
	}
}
