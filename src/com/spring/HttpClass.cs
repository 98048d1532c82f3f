/*
 * Runs account login for the game client through message events and socket requests. Start
 * subscribes the handlers. A name/password login or registration goes through the inherited
 * loginSping or regist, stores uid and token1, then runs initSocketClient, which either fetches
 * the server list from the gateway (when the cached list is empty) or connects to uip/uport and
 * sends the entry request. A third-party token instead goes through ucLogin, verifyToken, getUcid
 * and getList. The static uid, token1, uip and uport carry state between these steps, so each step
 * relies on earlier ones having set them.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using garnotix.units;
using com.spring.jsgs.socket;
using SimpleJson;
using com.spring.jsgs.loginScene;
using com.spring.jsgs.domain;

namespace com.spring {
    internal class HttpClass : AccountHttp {
		/// <summary>
		/// Set by a successful login or registration and by getUcid; getList and initSocketClient
		/// send it to fetch the server list.
		/// </summary>
		public static string uid;
		/// <summary>
		/// Token from the last login, registration or ucLogin message; loginGame and doSocket pass
		/// it on to the game server.
		/// </summary>
		public static string token1;
		public const string HTTP_EVENT = "event.http";
		public const string EVENT_LOGIN = "jsgs.login";
		public const string EVENT_REGIST = "jsgs.regist";
		public const string EVENT_CHECK_ACCOUNT = "jsgs.check.account";
		public const string EVENT_CHECK_NICKNAME = "jsgs.check.nickname";
		
		/// <summary>
		/// Codes sent as the first argument after HTTP_EVENT so one listener can tell results
		/// apart; a failed login, for example, dispatches (HTTP_EVENT, 1, code, debug).
		/// </summary>
		public const int EVENT_LOGIN_FAIL = 1;
		public const int EVENT_REGIST_FAIL = 2;
		public const int EVENT_GAME_SUCCESS = 3;
		public const int EVENT_GAME_FAIL = 4;
		public const int EVENT_CHECK_ACCOUNT_RESULT = 5;
		public const int EVENT_CHECK_NICKNAME_RESULT = 6;
		
		public const string EVENT_UC_LOGIN = "jsgs.uc.login";
		public const string EVENT_UC_INIT = "jsgs.uc.init";
		public const string EVENT_UC_LOGINOK = "jsgs.uc.loginok";
		
		private bool canLogin = true;
		/// <summary>
		/// Host and port for the next connection; verifyToken, getList, loginSid and doSocket
		/// overwrite them, and the entry branch of initSocketClient reads them.
		/// </summary>
		public static string uip = "gateway.example";
		public static int uport = 13012;
		private static Action<int, JsonObject> loginAction;
		private static Action<int, JsonObject> registAction;
		private static Action<bool> checkUsernameAction;

        /// <summary>
        /// The list is reset here because ServerList's constructor leaves it null and
        /// initSocketClient reads its Count; starting empty sends the first connection to the
        /// gateway. ucLogin answers two event types.
        /// </summary>
        void Start () {
            DataCache.serverList.serverList = new System.Collections.Generic.List<ServerData>();
			MessageManager.addListener(EVENT_LOGIN, doLogin);
			MessageManager.addListener(EVENT_REGIST, doRegist);
			MessageManager.addListener(EVENT_UC_LOGIN, ucLogin);
			MessageManager.addListener(PPConfig.PP_LOGIN, ucLogin);
			MessageManager.addListener(EVENT_CHECK_ACCOUNT, doCheckUsername);
			MessageManager.addListener("StartEnterGame", doSocket);
        }
		
		/// <summary>
		/// The token is the message's first argument; keeping it in token1 lets loginGame reuse it
		/// later.
		/// </summary>
		private  void ucLogin(Message msg)
		{
			token1 = Convert.ToString(msg.args[0]);
			StartCoroutine(verifyToken(token1));
		}


        /// <summary>
        /// Sends the request without connecting first; its shown caller is getUcid, which runs on a
        /// reply over the connection verifyToken opened. Replies other than 200 are ignored.
        /// </summary>
        IEnumerator getList() {
            uip = SocketClient.getIp("gateway.example");
            uport = 13012;
            
            LogManager.debug("uid:"+uid);

            SocketClient.request("gateway.gatewayHandler.getServerListByUid",(code, data)=>{
                if(code == 200) {
                    LogManager.debug("获取服务器列表成功。");
                    DataCache.serverList.parse(data);
                }
            },"uid",uid,"qudao",getChannel());
            // Yields once and ends; the result arrives later through the request callback.
            yield return 0;
        }
		
		/// <summary>
		/// Probes the host with check, which only logs, then connects and asks the gateway to
		/// verify the token; the reply goes to getUcid. An exception from connet is logged and
		/// rethrown, ending the coroutine.
		/// </summary>
		IEnumerator verifyToken(string token)
		{			
            uip = SocketClient.getIp("gateway.example");
            uport = 13012;
			
			check();
			try {         
	            SocketClient.connet(uip, uport, (con2)=>{
	                SocketClient.request("gateway.gatewayHandler.verifyThirdToken",getUcid
	                ,"token", token,"qudao",getChannel());
	            });
			} catch (Exception e) {
				LogManager.debug("验证exception:" + e);
				throw;
			}
			
			
			yield return 0;
		}
		
		/// <summary>
		/// Maps the current channel to the tag sent as "qudao". Two channels share one tag, and a
		/// channel not listed yields an empty tag. The dev flag appends ".dev", so tag t becomes t
		/// + ".dev" and an unlisted channel becomes ".dev".
		/// </summary>
		string getChannel()
		{
			string qudao = string.Empty;
			if(UCSdkManager.currentChannel == UCSdkManager.Channel.spring)
			{
				qudao = "spring";
			}else if(UCSdkManager.currentChannel == UCSdkManager.Channel.uc)
            {
                qudao = "uc";
		    }else if(UCSdkManager.currentChannel == UCSdkManager.Channel.pp)
            {
                qudao = "pp";
            }else if (UCSdkManager.currentChannel == UCSdkManager.Channel.hnspring) {
                qudao = "spring";
            }
			if(UCSdkManager.dev)
			{
				qudao = qudao + ".dev";
			}
			return qudao;
		}
		
		/// <summary>
		/// Opens a blocking TCP connection to uip:uport, closes it at once and logs whether it
		/// connected. A failure is caught and logged, leaving tag false.
		/// </summary>
		void check()
		{
			bool tag = false;
			try{
				using(System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient())
				{
					client.Connect(uip, uport);
					tag = client.Connected;
				}
				
			}catch(Exception e)
			{
				LogManager.debug(e.Message);

			}		
			LogManager.debug(uip, uport, tag);	
		}
		
		/// <summary>
		/// token1 must already be set by ucLogin or a login.
		/// </summary>
		public void loginGame()
		{
			StartCoroutine(loginSid(token1));
		}
		
		/// <summary>
		/// Connects to whatever uip/uport were set last and sends the entry request with the token.
		/// </summary>
		IEnumerator loginSid(string token)
		{			
            uip = SocketClient.getIp(uip);
			
			LogManager.debug("准备连接游戏服务器");
            SocketClient.connet(uip, uport, (con2)=>{
                // This doLogin is the (int, JsonObject) overload, so the game server's reply is
                // passed on as EVENT_UC_LOGINOK.
                SocketClient.request("connector.entryHandler.entry",doLogin
                ,"token", token,"qudao",getChannel());
            });

            yield return 0;
		}
		
		/// <summary>
		/// The message carries the host at index 0 and the port at index 1; initSocketClient
		/// connects to them only when the cached server list is non-empty.
		/// </summary>
		void doSocket(Message msg)
		{
			uip = Convert.ToString(msg.args[0]);
			uport = Convert.ToInt32(msg.args[1]);
            uip = SocketClient.getIp(uip);
			StartCoroutine(initSocketClient(uid, token1));
		}

        /// <summary>
        /// Arguments are the name and the password. Both are remembered only when the name is
        /// shorter than 20 characters (19 is kept, 20 is not). A failure is re-dispatched as
        /// HTTP_EVENT with EVENT_LOGIN_FAIL, the server code and its detail object.
        /// </summary>
        void doLogin(Message msg) {

            string name = Convert.ToString(msg.args[0]);
            string psw = Convert.ToString(msg.args[1]);



            loginSping(name, psw, (string uid, string token)=>{
                HttpClass.uid = uid;
                token1 = token;
                if (name.Length < 20)
                {
                    PlayerPrefs.SetString("User Name", name);
                    savePassword(psw);
                }
                LogManager.debug("网站服务器登陆成功，用token去连游戏服务器！");
                StartCoroutine(initSocketClient(uid, token));                
            }, (int code, JsonObject debug)=>{
                LogManager.debug("登录错误:", code, debug);
                MessageManager.dispatch(HTTP_EVENT, EVENT_LOGIN_FAIL, code, debug);
            });           
        }

        /// <summary>
        /// Same flow as doLogin, with regist given an empty third argument and failures reported as
        /// EVENT_REGIST_FAIL.
        /// </summary>
        void doRegist(Message msg) {
            string name = Convert.ToString(msg.args[0]);
            string psw = Convert.ToString(msg.args[1]);
            regist(name, psw, string.Empty, (string uid, string token)=>{
                HttpClass.uid = uid;
                token1 = token;
                if (name.Length < 20)
                {
                    PlayerPrefs.SetString("User Name", name);
                    savePassword(psw);
                }                
                LogManager.debug("注册成功，开始连接游戏服务器！");
                StartCoroutine(initSocketClient(uid, token));
            }, (int code, JsonObject debug)=>{
            	LogManager.debug("注册错误:", code, debug);
                MessageManager.dispatch(HTTP_EVENT, EVENT_REGIST_FAIL, code, debug);
            });
        }
		
	    /// <summary>
	    /// Forwards checkAccount's boolean as HTTP_EVENT with EVENT_CHECK_ACCOUNT_RESULT.
	    /// </summary>
	    void doCheckUsername(Message msg)
		{
			string username = Convert.ToString(msg.args[0]);
			checkAccount(username, (bool tag)=>{
				MessageManager.dispatch(HTTP_EVENT,EVENT_CHECK_ACCOUNT_RESULT, tag);
			});
		}
		
		void doCheckNickname(Message msg)
		{
			string nickname = Convert.ToString(msg.args[0]);
		}
        
        /// <summary>
        /// The parameters shadow the static uid; the one-frame yield puts the connect on the next
        /// frame.
        /// </summary>
        IEnumerator initSocketClient(string uid, string token) {
		    string ip = SocketClient.getIp("gateway.example");
		    int port = 13012;
			yield return 0;
            // Empty cache: connect to the gateway address built above (not uip/uport), load the
            // list, dispatch "GOServerChoose" and disconnect, all only on code 200. Otherwise
            // connect to the chosen server and send the entry request.
            if(DataCache.serverList.serverList.Count == 0) {
                SocketClient.connet(ip, port, (con1)=>{
                    SocketClient.request("gateway.gatewayHandler.getServerListByUid",(code1, data)=>{
                        if(code1 == 200) {
                            DataCache.serverList.parse(data);
                            MessageManager.dispatch("GOServerChoose");
                            SocketClient.disconnect();
                        }
                    },"uid",uid,"qudao",getChannel());

                }); 
            }else {
                SocketClient.connet(uip, uport, (con2)=>{
                    SocketClient.request("connector.entryHandler.entry",doLogin
                    ,"token", token,"qudao",getChannel());
                });
            }
        }

        /// <summary>
        /// The remembered password is kept encrypted (AES, with a key made from the device's id)
        /// and read back by loadPassword; it is never kept as typed.
        /// </summary>
        public static void savePassword(string psw) {
            // Each Aes instance gets its own random IV, so the IV is stored base64-encoded in
            // front of the ciphertext with ':' between them. Base64 text holds no ':', which lets
            // loadPassword split the two. The 32-byte SHA-256 key selects AES-256 with the default
            // CBC mode and PKCS7 padding.
            using (Aes aes = Aes.Create()) {
                aes.Key = passwordKey();
                byte[] data = Encoding.UTF8.GetBytes(psw);
                data = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                PlayerPrefs.SetString("Password", Convert.ToBase64String(aes.IV) + ":" + Convert.ToBase64String(data));
            }
        }

        /// <summary>
        /// The password savePassword kept; empty when none was kept or it cannot be read on this device.
        /// </summary>
        public static string loadPassword() {
            // A saved value splits into exactly two parts; with nothing saved, the empty string
            // gives one part and the method returns empty.
            string[] kept = PlayerPrefs.GetString("Password", string.Empty).Split(':');
            if (kept.Length != 2) {
                return string.Empty;
            }
            // Bad base64, or a decryption that throws (for example under another device's key),
            // returns empty instead of propagating.
            try {
                using (Aes aes = Aes.Create()) {
                    aes.Key = passwordKey();
                    aes.IV = Convert.FromBase64String(kept[0]);
                    byte[] data = Convert.FromBase64String(kept[1]);
                    return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                }
            } catch (Exception) {
                return string.Empty;
            }
        }

        /// <summary>
        /// Hashing the device identifier gives the same 32-byte key on every call on one device,
        /// which lets loadPassword decrypt what savePassword wrote.
        /// </summary>
        static byte[] passwordKey() {
            using (SHA256 sha = SHA256.Create()) {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
            }
        }

        /// <summary>
        /// Reply to verifyThirdToken, where code 1 means success (other replies here use 200). On
        /// success without a "uid" key nothing happens; on failure the server's "msg" is logged if
        /// present.
        /// </summary>
        void getUcid(int code, JsonObject data) {
            LogManager.debug(code, data);
            if(code == 1)
            {
                if(data.ContainsKey("uid"))
                {
                    uid = Convert.ToString(data["uid"]);
                    LogManager.debug(uid);
                    StartCoroutine(getList());
                }
            }else
            {
                string reason = string.Empty;
                if(data.ContainsKey("msg"))
                {
                    reason = Convert.ToString(data["msg"]);
                }
                LogManager.debug("获取uid失败:"+code, reason);
            }
        }

        /// <summary>
        /// Socket reply callback; it passes code and data through as EVENT_UC_LOGINOK without
        /// reading the code.
        /// </summary>
        void doLogin(int code, JsonObject data) {
            LogManager.debug("游戏服务器连接返回！" + code);
            MessageManager.dispatch(EVENT_UC_LOGINOK, code, data);
        }       
    }
}
