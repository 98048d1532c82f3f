// Plain stand-ins for the phone SDKs (UC, PP): their settings and calls, as the game's SDK
// wrappers (UCSdkManager, UCLogin, RechargePanel) call them. Like the SDK's plugin, the UC
// stand-in answers on a later frame with a message to the game's object "UCSdkManager"
// (OnUCGameSdkCallback, a JSON text: callbackType, code, data). Payment answers unpaid.
using System;
using UnityEngine;

public static class UCConfig
{
	public static bool debugMode = false;
	public static int logLevel = 2;
	public static int cpid = 0;
	public static int gameid = 0;
	public static int serverid = 0;
	public static string servername = string.Empty;
	public static bool enablePayHistory = true;
	public static bool enableLogout = true;
	public static bool inited = false;
	public static bool logined = false;
}

public static class PPConfig
{
	public const string PP_LOGIN = "jsgs.pp.login";
	public static bool inited = false;
	public static bool logined = false;
}

public static class UCGameSdk
{
	private static void answer(string type, int code, string data)
	{
		string json = "{\"callbackType\":\"" + type + "\",\"code\":" + code + ",\"data\":\"" + data + "\"}";
		Engine.post(() => {
			GameObject receiver = GameObject.Find("UCSdkManager");
			if (receiver != null)
				receiver.SendMessage("OnUCGameSdkCallback", json);
		});
	}

	public static void initSDK(bool debugMode, int logLevel, int cpid, int gameid, int serverid, string servername, bool enablePayHistory, bool enableLogout)
	{
		answer("init", 0, string.Empty);
	}

	/// <summary>
	/// The player signs in at once: the answer carries this device's session id.
	/// </summary>
	public static void login(bool enableGameAccount, string gameAccountTitle)
	{
		answer("login", 0, "uc" + SystemInfo.deviceUniqueIdentifier.Substring(0, 16));
	}

	public static void enterUI(string name)
	{
	}

	public static void exitSDK()
	{
		answer("exit", 0, string.Empty);
	}

	/// <summary>
	/// Nothing is paid: the answer is the SDK's for a payment the player left (code -500).
	/// </summary>
	public static void pay(bool allowContinuousPay, float amount, int serverId, string roleId, string roleName, string grade, string customInfo, string notifyUrl)
	{
		answer("pay", -500, string.Empty);
	}
}
