// Plain stand-ins for the phone SDKs (UC, PP): their settings and calls, as the game's SDK
// wrappers (UCSdkManager, UCLogin, RechargePanel) call them. Payment answers unpaid.
using System;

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
	public static void initSDK(bool debugMode, int logLevel, int cpid, int gameid, int serverid, string servername, bool enablePayHistory, bool enableLogout)
	{
	}

	public static void login(bool enableGameAccount, string gameAccountTitle)
	{
	}

	public static void enterUI(string name)
	{
	}

	public static void exitSDK()
	{
	}

	/// <summary>
	/// Nothing is paid: no payment answer ever comes.
	/// </summary>
	public static void pay(bool allowContinuousPay, float amount, int serverId, string roleId, string roleName, string grade, string customInfo, string notifyUrl)
	{
	}
}
