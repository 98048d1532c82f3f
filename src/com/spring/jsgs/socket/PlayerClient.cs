/*
 * Wraps the game's account and role requests for callers that pass callbacks. Login, registration
 * and account checks go out as MessageManager messages, and their results come back on
 * "event.http". doReciveHttp routes those results by event type to callbacks held in static
 * fields, so only the most recent caller's callbacks answer. All other calls go through
 * SocketClient.request with a route string, the callback, and alternating key/value pairs. The
 * static constructor registers the listener before any member of the class is first used.
 */
using System;
using com.spring.jsgs.domain;
using garnotix.units;

namespace com.spring.jsgs.socket
{
	public class PlayerClient
	{
		/// <summary>
		/// Callbacks kept between a dispatch and its later "event.http" result. Each field holds
		/// one delegate, so a second call before the reply replaces the first caller's callback.
		/// </summary>
		private static Action<int, SimpleJson.JsonObject> onLoginFail;
		private static Action<int, SimpleJson.JsonObject> onRegistFail;
		private static Action<int, SimpleJson.JsonObject> onStartGameFail;
		private static Action<int, SimpleJson.JsonObject> onStartGameSuccess;
		/// <summary>
		/// Takes the bool read from args[1] of an account-check result.
		/// </summary>
		private static Action<bool> onCheckAccount;
		
		/// <summary>
		/// The runtime runs this once, before the class is first used, so the listener is in place
		/// before any login or regist dispatch.
		/// </summary>
		static PlayerClient()
		{
			MessageManager.addListener("event.http", doReciveHttp, null, null);
		}
		
		/// <summary>
		/// 玩家登陆
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="psw">Name.</param>
		/// <param name="startGame">Start game.</param>
		/// <param name="loginFail">Login fail.</param>
		/// <param name="startGameFail">Start game fail.</param>
		public static void login (string name, string psw,Action<int,SimpleJson.JsonObject> startGame,Action<int,SimpleJson.JsonObject> loginFail, Action<int,SimpleJson.JsonObject> startGameFail)
		{
			// The callbacks are stored after the dispatch. doReciveHttp reads whatever the fields
			// hold when the http event arrives.
			MessageManager.dispatch("jsgs.login", name, psw);
			// Assigned without a null check, so passing null clears any earlier callback, and
			// doReciveHttp then skips that event.
			onLoginFail = loginFail;
			// Shared with regist: whichever of the two ran last receives EVENT_GAME_SUCCESS.
			onStartGameSuccess = startGame;
			onStartGameFail = startGameFail;
		}

		/// <summary>
		/// 玩家注册
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="psw">Name.</param>
		/// <param name="startGame">Start game.</param>
		/// <param name="registFail">Regist fail.</param>
		/// <param name="startGameFail">Start game fail.</param>
		public static void regist (string name, string psw,Action<int,SimpleJson.JsonObject> startGame,Action<int,SimpleJson.JsonObject> registFail, Action<int,SimpleJson.JsonObject> startGameFail)
		{
			MessageManager.dispatch("jsgs.regist", name, psw);
			// Unlike login, a null argument keeps the callback already stored, for example one
			// left by an earlier login.
			if (registFail != null)
				onRegistFail = registFail;
			if (startGame != null)
				onStartGameSuccess = startGame;
			if (startGameFail != null)
				onStartGameFail = startGameFail;
		}

		/// <summary>
		/// 检测账号
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="doCheckAccount">Do check account.</param>
		public static void checkAccount (string name,Action<bool> doCheckAccount)
		{
			// The result arrives later as EVENT_CHECK_ACCOUNT_RESULT and goes to doCheckAccount.
			MessageManager.dispatch("jsgs.check.account",name);
			onCheckAccount = doCheckAccount;
		}

		/// <summary>
		/// 激活码激活
		/// </summary>
		/// <param name="aCode">激活码</param>
		/// <param name="ativeBack">Ative back.</param>
		public static void activedCode(string aCode,Action<int,SimpleJson.JsonObject> ativeBack)
		{
			SocketClient.request("connector.roleHandler.activateCode",ativeBack,"code",aCode);
		}

		/// <summary>
		/// 领取礼包码
		/// </summary>
		/// <param name="giftBack">Gift back.</param>
		public static void giftCode(string  aCode,Action<int,SimpleJson.JsonObject> giftBack)
		{
			SocketClient.request("area.playerHandler.getGiftBox",giftBack,"code",aCode);
		}

		/// <summary>
		/// Sets the security code.
		/// </summary>
		/// <param name="code">Code.</param>
		/// <param name="originCode">Origin code.</param>
		/// <param name="giftBack">Gift back.</param>
		public static void setSecurityCode(string  code, string originCode,Action<int,SimpleJson.JsonObject> giftBack)
		{ 
			// Only an exact empty string drops the "originCode" pair. A null originCode is not
			// equal to string.Empty, so it takes the first branch.
			if(originCode!=string.Empty)
			SocketClient.request("area.playerHandler.setSecurityCode",giftBack,"code",code,"originCode",originCode);
			else
				SocketClient.request("area.playerHandler.setSecurityCode",giftBack,"code",code);
		}

		/// <summary>
		/// 检测昵称是否可用
		/// </summary>
		/// <param name="name">昵称</param>
		/// <param name="doCheckNickname">Do check nickname.</param>
		public static void checkNickname(string name,Action<bool> doCheckNickname)
		{
			// The reply code is reduced to a bool: 200 gives true, and any other code, such as
			// 500, gives false.
			SocketClient.request("connector.roleHandler.checkPlayerName",(code,data)=>{
				if(code==200)
					doCheckNickname(true);
				else
					doCheckNickname(false);
				// The log runs after the caller's callback has returned.
				LogManager.debug("检测昵称返回："+data);
			},"name",name);
		}

		/// <summary>
		/// 随机获取昵称
		/// </summary>
		/// <param name="nickname">Nickname.</param>
		public static void rollNickname(Action<string> nickname)
		{
			SocketClient.request("connector.roleHandler.createPlayerName",(code,data)=>{
				string tmp=string.Empty;
				// If the reply has no "name" key, the callback receives string.Empty rather than
				// being skipped.
				if(data.ContainsKey("name"))
				{
					tmp = Convert.ToString(data ["name"]);
				}
				nickname(tmp);
			});
		}

		/// <summary>
		/// 创建角色
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="sex">Sex.</param>
		/// <param name="avatar">Avatar.</param>
		/// <param name="menpaiId">Menpai identifier.</param>
		/// <param name="creatRole">Creat role.</param>
		public static void creatPlayer(string name,int sex, string avatar, int menpaiId, Action<int, SimpleJson.JsonObject> creatRole)
		{
			// The server route receives four key/value pairs in the order listed.
			SocketClient.request("connector.roleHandler.createPlayer",creatRole,"name",name,"sex",sex,"avator",avatar,"menpaiId",menpaiId);
		}

		public static void bindUser(string token,string userId,string password,string btn,Action<int, SimpleJson.JsonObject> bind)
		{
			// The four strings are passed unchanged as the request fields.
			SocketClient.request("area.playerHandler.bindUser",bind,"token",token,"userId",userId,"password",password,"btn",btn);
		}


		/// <summary>
		/// 升级角色
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="sex">Sex.</param>
		/// <param name="avatar">Avatar.</param>
		/// <param name="menpaiId">Menpai identifier.</param>
		/// <param name="creatRole">Creat role.</param>
		public static void updatePlayer(string name,int sex, string avatar, int menpaiId, Action<int, SimpleJson.JsonObject> creatRole)
		{
			// Same fields and keys as creatPlayer, but sent to the update route.
			SocketClient.request("area.playerHandler.updateRole",creatRole,"name",name,"sex",sex,"avator",avatar,"menpaiId",menpaiId);
		}

		/// <summary>
		/// 加载资源列表
		/// </summary>
		/// <param name="version">Version.</param>
		/// <param name="loadResources">Load resources.</param>
		public static void submitVersion(VersionData version, Action<int, SimpleJson.JsonObject> loadResources)
		{
			// The VersionData object itself is passed as the "version" value.
			SocketClient.request("area.resourceHandler.loadResource",loadResources,"version",version);
		}

		/// <summary>
		/// 进入区域主城
		/// </summary>
		/// <param name="enterGame">Enter game.</param>
		public static void enterScene(Action<int,SimpleJson.JsonObject> enterGame)
		{
			// Sends no fields, only the route and callback.
			SocketClient.request("area.playerHandler.enterScene",enterGame);
		}

		//HTTP
		static void doReciveHttp(Message msg)
		{
			// args[0] carries the event type. For the first four cases args[1] is a code and
			// args[2] a JsonObject. For the account check, args[1] is a bool. Types that match no
			// case are ignored.
			int type =Convert.ToInt32(msg.args[0]);
			switch (type)
			{
			// Code and data are converted only when a callback is stored. This avoids reading
			// args[1] and args[2] when no one listens.
			case HttpClass.EVENT_LOGIN_FAIL:
				if (onLoginFail != null)
				{
					int code = Convert.ToInt32(msg.args[1]);
					SimpleJson.JsonObject data = (SimpleJson.JsonObject)msg.args[2];
					onLoginFail(code, data);
				}
				break;
			case HttpClass.EVENT_REGIST_FAIL:
				if (onRegistFail != null)
				{
					int code = Convert.ToInt32(msg.args[1]);
					SimpleJson.JsonObject data = (SimpleJson.JsonObject)msg.args[2];
					onRegistFail(code, data);
				}
				break;
			case HttpClass.EVENT_GAME_SUCCESS:
				if (onStartGameSuccess != null)
				{
					int code = Convert.ToInt32(msg.args[1]);
					SimpleJson.JsonObject data = (SimpleJson.JsonObject)msg.args[2];
					onStartGameSuccess(code, data);
				}
				break;
			case HttpClass.EVENT_GAME_FAIL:
				if (onStartGameFail != null)
				{
					int code = Convert.ToInt32(msg.args[1]);
					SimpleJson.JsonObject data = (SimpleJson.JsonObject)msg.args[2];
					onStartGameFail(code, data);
				}
				break;
			case HttpClass.EVENT_CHECK_ACCOUNT_RESULT:
				// Converted before the null check, so args[1] is read even when no callback is
				// stored.
				bool res = Convert.ToBoolean(msg.args[1]);
				if (onCheckAccount != null)
				{
					onCheckAccount(res);
				}
				break;
			}
		}
	}
}
