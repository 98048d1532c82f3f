/*
 * Signs in through the login scene's uc and pp channels and goes on to the screen after the server
 * list. The uc test starts with a fresh device id and a server that asks for activation. It undoes
 * both, and the channel, in finally, because later tests share the channel and the server setting.
 */
using System;
using System.IO;
using com.spring.jsgs.loginScene;
using Stubs.Servers;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The channels whose SDK signs the player in: uc (the build's own) and pp.
	/// </summary>
	public class UcTests : GameTest
	{
		[Fact]
		public void ucStartsCleanLogsInThroughTheSdkTokenAndActivatesANewRole()
		{
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", Guid.NewGuid().ToString());
			Host.Servers.askForActivation();
			try
			{
				UCSdkManager.currentChannel = UCSdkManager.Channel.uc;
				Host.Scenes.register();
				TextWriter output = Console.Out;
				// Console output is captured while the scene loads and restored in finally, so the
				// check for any Exception text covers only the load.
				StringWriter log = new StringWriter();
				Console.SetOut(log);
				try
				{
					Application.LoadLevel("loginScenes");
					until(() => Host.Ui.find<UILabel>("ucLoginPanel/currentServerLabel") != null && Host.Ui.find<UILabel>("ucLoginPanel/currentServerLabel").text.Contains("本地一服"));
				}
				finally
				{
					Console.SetOut(output);
				}
				Assert.DoesNotContain("Exception", log.ToString());
				Assert.True(UCConfig.logined);
				Assert.Equal("uc_android", Umeng.Analytics.ChannelId);
				Assert.True(Host.Ui.click("ucLoginPanel/enterBtn"));
				until(() => GameObject.Find("nicknamePanel/activeObj") != null);

				// An unknown code leaves the activation panel up with a result text; a valid code
				// closes the panel.
				Host.Ui.find<UIInput>("activeObj/activeInput").value = "NOSUCHCODE";
				Assert.True(Host.Ui.click("activeObj/submitBtn"));
				until(() => Host.Ui.find<UILabel>("activeObj/resultLabel").text != string.Empty);
				Assert.True(GameObject.Find("nicknamePanel/activeObj") != null);

				Host.Ui.find<UIInput>("activeObj/activeInput").value = "ACTIVE0002";
				Assert.True(Host.Ui.click("activeObj/submitBtn"));
				until(() => GameObject.Find("nicknamePanel/activeObj") == null);
				Assert.Equal("恭喜您激活成功！", Host.Ui.find<UILabel>("PanelMessage/label").text);
			}
			finally
			{
				LoginRoutes.of(Host.Servers.game).requireActivation = false;
				UCSdkManager.currentChannel = UCSdkManager.Channel.spring;
				Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
			}
		}

		[Fact]
		public void ppLoginReachesTheServerListAndEntersIt()
		{
			UCSdkManager.currentChannel = UCSdkManager.Channel.pp;
			try
			{
				Host.Scenes.register();
				Application.LoadLevel("loginScenes");
				until(() => Host.Ui.find<UILabel>("ucLoginPanel/currentServerLabel") != null && Host.Ui.find<UILabel>("ucLoginPanel/currentServerLabel").text.Contains("本地一服"));
				Assert.True(Host.Ui.click("ucLoginPanel/enterBtn"));
				until(() => GameObject.Find("nicknamePanel/nicknameInput") != null);
			}
			finally
			{
				UCSdkManager.currentChannel = UCSdkManager.Channel.spring;
			}
		}
	}
}
