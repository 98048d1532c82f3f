/*
 * Wraps the UC game SDK for the login scene, with static calls that reach the SDK only on Android
 * and do nothing on any other platform, including the editor. The SDK's JSON answers come back
 * through OnUCGameSdkCallback, which is an instance method, so this component has to sit on a
 * scene object for replies to arrive. Each successful answer sets a flag on UCConfig, or on
 * PPConfig when currentChannel is pp, and is then passed on through MessageManager. Call init
 * before login, because the flags and messages that later steps depend on come only from these
 * callbacks.
 */
using UnityEngine;
using garnotix.units;
using com.spring.jsgs.domain;
using com.spring.jsgs.loginScene;

namespace com.spring.jsgs.loginScene
{
		public class UCSdkManager : MonoBehaviour
		{
				private const string keyStore = "<KEYSTORE_PASSWORD>";

				public static string versionUrl = "http://updates.example/d/version.ini";

				public static string channelStr = "channel_2";
				/// <summary>
				/// Among these values, only pp changes how callbacks are handled: it sends init and
				/// login state to PPConfig instead of UCConfig.
				/// </summary>
				public enum Channel
				{
						uc,
						spring,
						pp,
						hnspring
				}

				public static bool logOpen = false;


				public static bool dev = false;

				public static float localVersionCode = 6;

				/// <summary>
				/// Starts as uc, so until something sets currentChannel, callback state goes to
				/// UCConfig.
				/// </summary>
				private static Channel channel = Channel.uc;

				public static Channel currentChannel {
						get {
								return channel;
						}
						set {
								channel = value;
						}
				}

				/// <summary>
				/// UC 初始
				/// </summary>
				public static void init ()
				{
						if (Application.platform == RuntimePlatform.Android) {
								UCGameSdk.initSDK (UCConfig.debugMode, UCConfig.logLevel, UCConfig.cpid, UCConfig.gameid, UCConfig.serverid, UCConfig.servername, UCConfig.enablePayHistory, UCConfig.enableLogout);
						}
				}


				/// <summary>
				/// UC 登陆
				/// </summary>
				public static void login ()
				{
						if (Application.platform == RuntimePlatform.Android) {
								// The result is not returned here: it arrives later as a "login"
								// callback, and only a success sets the logined flag.
								UCGameSdk.login (false, string.Empty);
					
						}
						
				}

				//UC 用户中心
				public static void enterUserEnter ()
				{
						if (Application.platform == RuntimePlatform.Android) {
								// The callback sets UCConfig.logined only after a successful login
								// outside the pp channel. So under pp, or before a login succeeds,
								// this call only logs.
								if (UCConfig.logined) {
										UCGameSdk.enterUI ("user_center");
								} else {
										LogManager.debug ("UC IS NOT LOGIN");
								}
						}
				}


				public static void exit ()
				{
						if (Application.platform == RuntimePlatform.Android) {
								UCGameSdk.exitSDK ();
						}
				}

				/// <summary>
				/// The SDK's answers (callbackType, code, data), sent to this object; code 0 is
				/// success. They reach the game as its own messages; the pp build's sign-in is
				/// kept in PPConfig and answered as PP_LOGIN.
				/// </summary>
				void OnUCGameSdkCallback (string json)
				{
						SimpleJson.JsonObject answer = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject (json);
						LogManager.debug ("UC callback", json);
						// Any non-zero code, such as a failed or cancelled login, is dropped with
						// no message, so listeners only ever hear about successes.
						if (System.Convert.ToInt32 (answer ["code"]) != 0)
								return;
						bool pp = currentChannel == Channel.pp;
						// A callbackType not matched below is ignored after the code check.
						switch (System.Convert.ToString (answer ["callbackType"])) {
						case "init":
								if (pp)
										PPConfig.inited = true;
								else
										UCConfig.inited = true;
								MessageManager.dispatch ("jsgs.uc.init");
								break;
						case "login":
								if (pp)
										PPConfig.logined = true;
								else
										UCConfig.logined = true;
								// The data payload is passed on untouched as a raw JSON value. For
								// example, a pp login dispatches PPConfig.PP_LOGIN with that data,
								// while a uc login dispatches "jsgs.uc.login".
								MessageManager.dispatch (pp ? PPConfig.PP_LOGIN : "jsgs.uc.login", answer ["data"]);
								break;
						case "exit":
								// A successful exit answer closes the application without
								// dispatching any message first.
								Application.Quit ();
								break;
						case "pay":
								MessageManager.dispatch (MessageCommand.UCCHARGEOK, answer ["data"]);
								break;
						}
				}
		}
}
