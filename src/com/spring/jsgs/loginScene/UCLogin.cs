/*
 * Handles server selection and login on the login screen. Start wires the buttons and listeners
 * and, for the uc and pp channels, builds the server list straight away. "GetSeverList" rebuilds
 * it later. "CheckVersionOk" starts the SDK login, and "jsgs.uc.loginok" brings the server reply
 * to loginOk. loginOk then either dispatches "CheckVersion" for an existing player or
 * "GoMasterPanel" for a new one. canLogin becomes true only once a non-empty server list is shown,
 * and enterGame needs it before it connects to the chosen server.
 */
using System;
using UnityEngine;
using garnotix.units;

using SimpleJson;

using com.spring.jsgs.domain;
using System.Collections.Generic;

namespace com.spring.jsgs.loginScene
{
	/// <summary>
	/// U c login.
	/// 服务器列表
	/// </summary>
	public class UCLogin : MonoBehaviour
	{
		public GameObject enterObject;

		public GameObject chooseObject;

		public GameObject sandglass;

		public GameObject currentObject;

		public GameObject statuObject;

		public UIGrid grid;

		public UIButton chooseBtn;

		public UIButton enterBtn;

		public UIButton laterBtn;

		public UIButton accountBtn;

		public UILabel currentServerLabel;

		public UILabel laterLabel;

		public MessagePanel messagePanel;

		private List<ServerData> serverList;

		public GameObject labelItem;

		private bool canLogin;

		private int currentIndex = 0;
		
		void Start(){

			canLogin = false;

			enterObject.SetActive(true);

			chooseObject.SetActive(false);

			currentObject.SetActive(false);

			statuObject.SetActive(true);



			EventDelegate.Set (enterBtn.onClick, enterGame);

			EventDelegate.Set (chooseBtn.onClick, gotoChoose);

			EventDelegate.Set (laterBtn.onClick, chooseBack);

			EventDelegate.Set (accountBtn.onClick, accountCenter);
		
			// 登陆成功
			MessageManager.addListener ("jsgs.uc.loginok", login);

			// 检测版本成功
			MessageManager.addListener("CheckVersionOk",checkOk);

			MessageManager.addListener ("GetSeverList", init);




			// For other channels the list waits for the "GetSeverList" message.
			if (UCSdkManager.currentChannel == UCSdkManager.Channel.uc || UCSdkManager.currentChannel == UCSdkManager.Channel.pp)
			{
				init();
			}
		}

		private void accountCenter()
		{
			if(UCConfig.logined || PPConfig.logined)
			{
				UCSdkManager.enterUserEnter();
			}
			else
			{
				UCSdkManager.login();
			}
		}

		private void login(Message msg){
			int code = Convert.ToInt32(msg.args [0]);
			JsonObject data = (JsonObject) msg.args [1];
			loginOk(code,data);
		}

		private void checkOk(){
			loginRequest();
		}

		/// <summary>
		/// UC登陆
		/// </summary>
		private void loginRequest(){

			if(UCConfig.inited || PPConfig.inited){
				LogManager.debug("开始UC登陆");
				UCSdkManager.login();
			}
			else{
				LogManager.debug("UC未初始化");
			}

		}

		/// <summary>
		/// Loginoks the specified code and data.
		/// </summary>
		/// <param name='code'>
		/// Code.
		/// </param>
		/// <param name='data'>
		/// Data.
		/// </param>
		private void loginOk (int code,JsonObject data){
			sandglass.SetActive(false);
			if (data.ContainsKey("msg"))
			{
				string msg = Convert.ToString(data["msg"]);
				messagePanel.open(msg);
			}
			// Codes 200 and 1004 both count as success. When there is no "player" entry, 1004 is
			// what sets the flag sent with "GoMasterPanel".
			if (code == 200 || code == 1004)
			{
				LogManager.debug("登陆成功");
				if (data.ContainsKey("totalBagCount"))
				{
					com.spring.mainScene.Popups.PackagePanel.allNum =  Convert.ToInt32(data["totalBagCount"]);
				}
				if (data.ContainsKey("player"))
				{
					jsgs.domain.DataCache.playerData.parse(data);
					//更新门派
					if (data.ContainsKey("menpai"))
					{
						jsgs.domain.DataCache.masterList.parse(data);
					}
					MessageManager.dispatch("CheckVersion");
				}
				else
				{
					LogManager.debug("需要注册角色信息"+code);
					jsgs.domain.DataCache.masterList.parse(data);
					//发送带女女的协议
					bool isnvnv = (code == 1004);
					MessageManager.dispatch("GoMasterPanel",isnvnv);
				}


				// The stored server name, or the first server's name, is only logged here;
				// selection happens in init.
				string str = PlayerPrefs.GetString("LaterServer",string.Empty);
				
				if (str == string.Empty)
				{
					str = serverList[0].serverName;
				}
				
				LogManager.debug(str);
			}
			else
			{
				LogManager.debug("loginPanel登陆失败:"+code);
			}
		}

		/// <summary>
		/// Enters the game.
		/// </summary>
		private void enterGame(){
			if (canLogin)
			{
				sandglass.SetActive(true);

				// The chosen server's host and port are copied into HttpClass's static fields
				// before loginGame is called on the global object.
				if (serverList[currentIndex].host != string.Empty && serverList[currentIndex].clientPort != 0)
				{
					HttpClass.uip = serverList[currentIndex].host;
					HttpClass.uport = serverList[currentIndex].clientPort;
					
					GlobalManager.globalObject.GetComponent<HttpClass>().loginGame();
				}
				else{
					sandglass.SetActive(false);
					LogManager.debug("host或者clientPort为空");
				}
			}
			// Runs whether or not a server was entered. It brings the channel SDK forward one
			// stage: init if not inited, otherwise login if not logged in.
			if (UCSdkManager.currentChannel == UCSdkManager.Channel.uc)
			{
				if ( ! UCConfig.inited)
				{
					UCSdkManager.init();
				}
				else if ( ! UCConfig.logined)
				{
					UCSdkManager.login();
				}
			}
			else if (UCSdkManager.currentChannel == UCSdkManager.Channel.pp)
			{
				if ( ! PPConfig.inited)
				{
					UCSdkManager.init();
				}
				else if ( ! PPConfig.logined)
				{
					UCSdkManager.login();
				}
			}
		}

		/// <summary>
		/// init
		/// </summary>
		private void init(){
			// Rebuilds the list from the cached DataCache.serverList, clearing old entries first
			// so a repeat call does not duplicate them.
			clearChild();
			serverList = DataCache.serverList.serverList;

			
			for (int i=0; i<serverList.Count; i++)
			{
				GameObject obj = Instantiate(labelItem) as GameObject;
				
				obj.transform.parent = grid.transform;
				
				obj.transform.localPosition = Vector3.zero;
				
				obj.transform.localScale = Vector3.one;
				
				UILabel la = obj.GetComponent<UILabel>();
				
				la.text = (serverList[i].index + 1)+"  "+serverList[i].serverName +"            "+getState(serverList[i].busy);
				
				UIButton bu = obj.GetComponent<UIButton>();
				
				// The name encodes busy and list position as "busy|i"; chooseOk reads the part
				// after '|'. Example: busy 1 at i 4 gives "1|4", so currentIndex becomes 4.
				obj.name = serverList[i].busy + "|" + i;
				
				LogManager.debug(serverList[i].serverName);
				
				EventDelegate.Set(bu.onClick,chooseOk);
			}
			
			grid.repositionNow = true;
			// Before the server list has come (a first start) there is no server to show.
			if (serverList.Count == 0)
			{
				return;
			}
			
			// Restores the last chosen server by name, as saved by chooseOk. If the name is not
			// found, it falls back to the first server.
			string str = PlayerPrefs.GetString ("LaterServer",string.Empty);
			if (str == string.Empty)
			{
				str = "1 "+serverList[0].serverName+" "+getState(serverList[0].busy);
			}
			else
			{
				ServerData data = getIndex(str);
				if (data == null)
				{
					
					str = "1 "+serverList[0].serverName+" "+getState(serverList[0].busy);
				}
				else{
					currentIndex = data.index;
					str = (data.index +1)+" "+data.serverName+" "+getState(data.busy);
				}
				
			}
			
			currentServerLabel.text = str;
			
			laterLabel.text = str;
			
			currentObject.SetActive(true);
			
			canLogin = true;
		}

		/// <summary>
		/// Maps busy 0, 1 and 2 to NGUI colour-tagged labels. Any other value gets the plain
		/// default text.
		/// </summary>
		private string getState(int i){
			string str = "新区";
			switch(i)
			{
			case 0 :
				str = "[00ff00]新区[-]";
				break;
			case 1 :
				str = "[fb3102]火爆[-]";
				break;
			case 2 :
				str = "[a61414]拥挤[-]";
				break;
			}
			return str;
		}

		/// <summary>
		/// clearChild
		/// </summary>
		private void clearChild(){
			
			for (int i=0;i<grid.transform.childCount;i++)
			{
				// Unity's Destroy is deferred to the end of the frame, so childCount stays the
				// same while this loop runs.
				Destroy(grid.transform.GetChild(i).gameObject);
			}
			
		}

		private void gotoChoose(){
			enterObject.SetActive(false);
			
			chooseObject.SetActive(true);
			
			// The list is built only when the grid is still empty, so reopening the chooser keeps
			// the existing entries.
			if(grid.transform.childCount < 1){
				
				init();
			}
		}

		private void chooseBack(){
			enterObject.SetActive(true);
			
			chooseObject.SetActive(false);
		}

		private void chooseOk(){
			string str = UIButton.current.name;
			
			int last = str.IndexOf("|");
			
			currentIndex = Convert.ToInt32(str.Substring(last+1));
			
			string server = (serverList[currentIndex].index+1)+" "+serverList[currentIndex].serverName+" "+ getState(serverList[currentIndex].busy);
			
			// Stores the server name, which init later looks up with getIndex.
			PlayerPrefs.SetString("LaterServer",serverList[currentIndex].serverName);
			
			laterLabel.text = server;
			
			currentServerLabel.text = server;
			
			enterObject.SetActive(true);
			
			chooseObject.SetActive(false);
			
			currentObject.SetActive(true);
		}

		private ServerData getIndex(string str){
			
			for (int i=0;i<serverList.Count;i++)
			{
				if (str.Equals(serverList[i].serverName))
				{
					return serverList[i];
				}
			}
			return null;
		}
	}
}
