/*
 * Drives a chat popup with world, master, private and notice tabs, plus a friend picker, an
 * emotion picker and a send button. Chat and notice data arrive through DataCache listeners.
 * updateChat turns each queued OnChat into a ChatItem under msgGrid, hides items whose scope
 * differs from currentScope and empties the queue; gridFresh then stacks the visible rows. Every
 * button shares one click handler that picks an action by the digit in the button's name. Sends go
 * through PopupClient, and sendBack echoes the player's own private messages locally. Picks from
 * the friend or emotion grids come back as "ChatListClick" messages and fill the matching input.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using garnotix.units;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using SimpleJson;
using System.Text.RegularExpressions;
namespace com.spring.mainScene.Popups
{
	public class NewChatPanel:MonoBehaviour
	{
		public UILabel noticeLabel;
		public UILabel unreadLabel;
		public UILabel notContentLabel;

		public UIButton worldBtn;
		public UIButton masterBtn;
		public UIButton whiperBtn;
		public UIButton noticeBtn;
		public UIButton friendBtn;
		public UIButton emotionBtn;
		public UIButton sendBtn;

		public UIInput contentInput;
		public UIInput friendInput;
		public UIInput emotionInput;

		public GameObject popupFriend;
		public GameObject popupEmotion;

		public UIGrid friendGrid;
		public UIGrid emotionGrid;

		public UIPanel msgShowPanel;
		public GameObject msgGrid;

		public ChatItem chatItem;
		public ChatListItem chatListItem;
		public MessagePanel messagePanel;
		public GameObject collider;

		/// <summary>
		/// Starts equal to ALL so chat rendered on the first OnEnable, which Unity runs before
		/// Start, is filtered for the world tab that Start highlights.
		/// </summary>
		private string currentScope = "D41313";
		private PlayerData player;
		private List<ChatItem> itemList;

		/// <summary>
		/// currentScope holds one of these codes, or an empty string for the notice tab; they are
		/// compared with OnChat.scope and sent as the scope of outgoing messages.
		/// </summary>
		private const string ALL = "D41313";
		private const string AREA = "F7A900";
		private const string MENPAI = "540101";//师门消息 
		private const string PRI = "279106"; //私聊
		private List<UIButton> menuBtnList;
		private long itemNumber = 0;
		private List<EmotedData> emotedList;
		private List<string> contactList;

		private List<ChatListItem> contactItemList;

		private List<FriendData> friendList;

		/// <summary>
		/// updateCount adds to this on every call; only opening the private tab (case 3) resets it
		/// to zero.
		/// </summary>
		private int count;  //未读取的聊天信息

		/// <summary>
		/// gridFresh puts the newest visible chat row at this y and places each older row one
		/// cellHeight higher.
		/// </summary>
		private const int cellEnd = -612;

		private const int cellHeight = 102;

		public UIScrollBar sb;
		/// <summary>
		/// Suffix for contact item names: starts at 999, drops by one per contact and is reset on
		/// each friend-list refresh.
		/// </summary>
		private int countDown = 999;
		private string noticeStr = string.Empty;
		public PlayerInfo pi;

		void Start ()
		{

			if (player != null) //首次打开无玩家信息
				return;

			// Player and emotion data are cached before any listener is added, since getItemName,
			// requestSend and emotionToInt read them.
			player = DataCache.playerData.mySelfData;

			emotedList = DataCache.emotedList.emotedList;

			notContentLabel.alpha = 0f;
			notContentLabel.ResizeCollider ();
			//按钮点击事件
			EventDelegate.Set (worldBtn.onClick, onBtnClick);
			EventDelegate.Set (masterBtn.onClick, onBtnClick);
			EventDelegate.Set (whiperBtn.onClick, onBtnClick);
			EventDelegate.Set (noticeBtn.onClick, onBtnClick);
			EventDelegate.Set (friendBtn.onClick, onBtnClick);
			EventDelegate.Set (emotionBtn.onClick, onBtnClick);
			EventDelegate.Set (sendBtn.onClick, onBtnClick);
			//添加广播监听事件
			DataCache.publicMessage.addListener (updateNotice);
			DataCache.chatList.addListener (updateChat);
			//菜单数组
			menuBtnList = new List<UIButton> (){ 
				worldBtn,
				masterBtn, 
				whiperBtn, 
				noticeBtn           
			};

			noticeLabel.pivot = UIWidget.Pivot.TopLeft;
			MessageManager.addListener ("ChatItemClick", getItemName);
			MessageManager.addListener ("ChatListClick", getListName);
			DataCache.friendList.addListener (getFriendData);
			//初始化聊天菜单
			changeMenu (worldBtn);
			updateNotice ();

		}

		/// <summary>
		/// Removes exactly the listeners added in Start, so the data caches stop calling into a
		/// destroyed panel.
		/// </summary>
		void OnDestroy ()
		{
			DataCache.publicMessage.removeListener (updateNotice);
			DataCache.chatList.removeListener (updateChat);
			MessageManager.removeListener ("ChatItemClick", getItemName);
			MessageManager.removeListener ("ChatListClick", getListName);
			DataCache.friendList.removeListener (getFriendData);
		}

		/// <summary>
		/// Runs each time the popup is shown and drains any notices and chat queued while it was
		/// hidden.
		/// </summary>
		void OnEnable ()
		{
			updateNotice ();
			updateChat ();
		}

		//获取联系人信息
		private void getFriendData ()
		{
			countDown = 999;
			clearGrid (friendGrid.gameObject);
			contactItemList = new List<ChatListItem> ();
			friendList = DataCache.friendList.friendList;
			contactList = new List<string> ();
			// Only friends whose type is 1 appear in the picker.
			for (int i = 0; i < friendList.Count; i++) {
				if (friendList [i].type == 1) {
					contactList.Add (friendList [i].name);
				}
			}
			//初始化列表
			initContact ();
		}

		//更新未读聊天数量
		private void updateCount ()
		{
			// Counts queued private messages sent by someone else, so it must run before
			// updateChat empties the queue. Example: count is 2 and the queue holds three private
			// messages, one of them the player's own; count becomes 4 and the label shows "4".
			string myName = DataCache.playerData.mySelfData.name;
			List<OnChat> ocList = DataCache.chatList.chatList;
			for (int i = 0; i < ocList.Count; i++) {
				if (ocList [i].scope == PRI && myName != ocList [i].from) {
					count++;
				}
			}
			// At zero the label is left as it was.
			if (count > 0) {
				unreadLabel.text = count + string.Empty;
			}
		}

		/// <summary>
		/// Public close action for both pickers; also hides the shared collider behind them.
		/// </summary>
		public void closeEmotionPanel ()
		{
			popupEmotion.SetActive (false);
			popupFriend.SetActive (false);
			collider.SetActive (false);
		}

		//重排聊天列表
		private void gridFresh ()
		{
			if (itemList == null || itemList.Count == 0)
				return;
			List<ChatItem> list = new List<ChatItem> ();
			// Walks itemList backwards so the newest active item gets index 0.
			for (int k = itemList.Count - 1; k >= 0; k--) {
				if (itemList [k].gameObject.activeSelf)
					list.Add (itemList [k]);
			}

			for (int j = 0; j < list.Count; j++) {
				// Example: three visible items give y = -612 for the newest and -510 and -408 for
				// the two older ones.
				int y = cellEnd + j * cellHeight;
				list [j].gameObject.transform.localPosition = new Vector3 (0, y, 0);
			}

			// The scroll bar value of 1 is applied 0.1 s later through lataReflash, after this
			// repositioning.
			Invoke ("lataReflash", 0.1f);
		}

		private void lataReflash ()
		{
			sb.value = 1f;
		}

		//初始化联系人列表
		private void initContact ()
		{
			for (int i = 0; i < contactList.Count; i++) {
				initOne (contactList [i]);
			}
			friendGrid.repositionNow = true;
		}

		//生成一个联系人列表
		private void initOne (string name)
		{
			// At most 20 contacts are created; further names are dropped.
			if (contactItemList.Count < 20) {
				ChatListItem cli = Instantiate (chatListItem) as ChatListItem;
				cli.transform.parent = friendGrid.transform;
				cli.transform.localPosition = Vector3.zero;
				cli.transform.localScale = Vector3.one;
				// A second argument of 0 marks a contact; getListName reads any value above 0 as
				// an emotion id.
				cli.setData (name, 0);
				//设置联系人按顺序排列
				cli.gameObject.name = string.Format ("{0}_{1:D3}", "i_", countDown);
				countDown--;
				contactItemList.Add (cli);
			}
		}

		//清除子物体
		private void clearGrid (GameObject grid)
		{
			// childCount is read once; Destroy takes effect at the end of the frame, so
			// GetChild(i) still reaches every original child.
			int childCount = grid.transform.childCount; 
			for (int i = 0; i < childCount; i++) {
				Destroy (grid.transform.GetChild (i).gameObject);
			}
		}

		//获取对话item上的玩家名字
		private void getItemName (Message msg)
		{

			// args[0] is the clicked player's name, args[1] that player's id.
			string name = Convert.ToString (msg.args [0]);
			string id = Convert.ToString (msg.args [1]);
			// Clicking the player's own line, shown as "你" or as their name, opens nothing.
			if (name == "你" || name == player.name) {
				//直接加好友，，不做任何事情
				name = player.name;
			} else {
				//弹出玩家个人信息
				PopupClient.getDetailPlayer (id, getPlayerBack);
				// Prefills the recipient field so a private message can go to the clicked player.
				friendInput.value = name;
			}
		}

		//获取个人资料返回
		private void getPlayerBack (int code, JsonObject data)
		{
			LogManager.debug ("个人信息：" + code, data);
			// A profile is shown only for code 1 with a "result" object; PlayerInfo is activated
			// before setData and opened in chat mode, so its add-friend button can appear.
			if (code == 1 && data.ContainsKey ("result")) {
				PlayerInfoData pid = new PlayerInfoData ();
				JsonObject jo = (JsonObject)data ["result"];
				pid.parse (jo);
				pi.gameObject.SetActive (true);
				pi.setData (pid, true);
			}
			// Any "msg" is shown whatever the code.
			if (data.ContainsKey ("msg")) {
				messagePanel.open (Convert.ToString (data ["msg"]));
			}
		}

		//获取列表上的玩家名字
		private void getListName (Message msg)
		{
			string name = Convert.ToString (msg.args [0]);
			// An emotionId above 0 comes from the emotion grid and 0 from the contact grid; each
			// branch fills its own input and closes its own popup.
			int emotionId = Convert.ToInt32 (msg.args [1]);
			if (emotionId > 0) {
				emotionInput.value = name;
				popupEmotion.SetActive (false);
				collider.SetActive (false);
			} else {
				friendInput.value = name;
				popupFriend.SetActive (false);
				collider.SetActive (false);
			}
		}

		//菜单点击
		private void onBtnClick ()
		{
			// The clicked button's GameObject name chooses the action, which lets all seven
			// buttons share this handler.
			UIButton ub = UIButton.current;
			string btnName = ub.name; 
			doAction (btnName);
		}

		//改变菜单
		private void changeMenu (UIButton btn)
		{
			// Every tab goes back to a white label and a hidden sprite before the chosen one turns
			// yellow, so each tab needs a UILabel and a UISprite beneath it.
			for (int i = 0; i < menuBtnList.Count; i++) {
				menuBtnList [i].GetComponentInChildren<UILabel> ().color = Color.white;
				menuBtnList [i].GetComponentInChildren<UISprite> ().alpha = 0; 
			}
			btn.GetComponentInChildren<UILabel> ().color = Color.yellow;
			btn.GetComponentInChildren<UISprite> ().alpha = 1f; 
		}

		//响应不同的按钮事件
		private void doAction (string str)
		{
			// Reads the one digit right after the first underscore of the button name; for example
			// "btn_3" gives 3, the private tab. 1 to 4 switch tabs, 5 toggles the friend picker, 6
			// the emotion picker and 7 sends.
			int underscoreIndex = str.IndexOf ("_"); 
			int functionId = Convert.ToInt32 (str.Substring (underscoreIndex + 1, 1));
			switch (functionId) {
			case 1:
				sendBtn.isEnabled = true;
				msgShowPanel.gameObject.SetActive (true);
				notContentLabel.alpha = 0;
				//显示全部消息
				changeMenu (worldBtn);
				currentScope = ALL;
				//更换数组
				changeScope (ALL);
				break;
			case 2:
				sendBtn.isEnabled = true;
				msgShowPanel.gameObject.SetActive (true);
				notContentLabel.alpha = 0;
				//显示师门消息
				changeMenu (masterBtn);
				currentScope = MENPAI;
				changeScope (MENPAI);
				break;
			case 3:
				// Opening the private tab clears the unread counter and its label.
				count = 0;
				sendBtn.isEnabled = true;
				msgShowPanel.gameObject.SetActive (true);
				notContentLabel.alpha = 0;
				//显示私聊消息
				changeMenu (whiperBtn);
				currentScope = PRI;
				changeScope (PRI);
				unreadLabel.text = string.Empty; 
				break;
			case 4:
				sendBtn.isEnabled = false;
				//显示最新公告
				changeMenu (noticeBtn);
				msgShowPanel.gameObject.SetActive (false);
				notContentLabel.alpha = 1f;
				// The notice tab hides the chat view, shows notContentLabel and turns sending off.
				currentScope = string.Empty;
				break;
			case 5://好友列表
				popupFriend.SetActive (!popupFriend.activeSelf);
				collider.SetActive (popupFriend.activeSelf);
				break;
			case 6://初始化表情列表
				initEmotionList ();
				break;
			case 7://发送消息
				// Nothing is sent unless text or an emotion is entered.
				if (contentInput.value != string.Empty || emotionInput.value != string.Empty) {
					LogManager.debug ("聊天请求：" + currentScope, player.name, friendInput.value);
					// A pending requestSend is cancelled first, so clicks less than 0.1 s apart
					// yield one send; requestSend disables the button and invokeBtn re-enables it
					// 1.5 s after the click.
					if (IsInvoking ("requestSend"))
						CancelInvoke ("requestSend");
					Invoke ("requestSend", 0.1f);
					//避免重复点击
					Invoke ("invokeBtn", 1.5f);
				}
				break;
			default:
				break;
			}
		}

		private void invokeBtn ()
		{
			sendBtn.isEnabled = true;
		}

		//请求发送消息
		private void requestSend ()
		{
			sendBtn.isEnabled = false;
			// emotedId stays 0 when no emotion is chosen.
			int emotedId = 0;
			if (emotionInput.value != string.Empty)
				emotedId = emotionToInt (emotionInput.value);
			PlayerData pld = DataCache.playerData.mySelfData;
			string imged = pld.imgId;
			if (currentScope != MENPAI) {
				if (currentScope == PRI) {
					//判断不能对自己说话
					if (player.name.Equals (friendInput.value.Trim ()))
						messagePanel.open ("你想和自己说什么？");
					else if (friendInput.value.Trim () == string.Empty)
						messagePanel.open ("你想对谁说？");
				}
				PopupClient.sendMessage (player.name, currentScope, contentInput.value, imged, emotedId, player.areaId, friendInput.value, pld.menpaiId, (int)pld.age, pld.sex, sendBack);
			} else {
				PopupClient.sendMessage (player.name, currentScope, contentInput.value, imged, emotedId, player.areaId, friendInput.value, pld.menpaiId, (int)pld.age, pld.sex, sendBack);
			}
		}

		//初始化表情列表
		private void initEmotionList ()
		{
			// Each call toggles the popup and its collider; the 20 emotion items are built only
			// when the grid has no children, that is on first opening.
			popupEmotion.SetActive (!popupEmotion.activeSelf);
			collider.SetActive (popupEmotion.activeSelf);
			if (emotionGrid.transform.childCount == 0) {
				for (int i = 0; i < 20; i++) {
					ChatListItem cli = (ChatListItem)Instantiate (chatListItem);
					cli.transform.parent = emotionGrid.transform;

					cli.transform.localPosition = Vector3.zero;
					cli.transform.localScale = Vector3.one;
					// Reads emotedList[0] to [19], so the cached emotion list needs at least 20
					// entries.
					cli.setData (emotedList [i].name, emotedList [i].id);
				}
				emotionGrid.repositionNow = true;
			}
		}

		/// <summary>
		/// Accepts an emotion name or a numeric id. With 20 emotions, "" gives 0, "5" gives 5 and
		/// "25" gives 0, because ids not below the list count fall back to 0; a name returns its
		/// entry's id, or 0 when none matches.
		/// </summary>
		private int emotionToInt (string str)
		{
			if (str == string.Empty)
				return 0;
			bool check = false;
			Regex reg = new Regex (@"^\d+$");
			check = reg.IsMatch (str);
			if (!check) {
				for (int k = 0; k < emotedList.Count; k++) {
					if (str == emotedList [k].name) {
						return emotedList [k].id;
					}
				}
				return 0;
			} else {
				int id = Convert.ToInt32 (str);
				if (id >= emotedList.Count)
					id = 0;
				return id;
			}
		}

		//切换消息显示
		private void changeScope (string str)
		{
			// When messages are queued they are appended first, which resets the unread label; then
			// every item is shown or hidden for the new scope.
			if (DataCache.chatList.chatList.Count > 0) {
				updateChat ();
				this.unreadLabel.text = string.Empty;
			}
			if (itemList == null)
				itemList = new List<ChatItem> ();
			// Visibility is decided by the currentScope field, not by str, so doAction sets
			// currentScope before calling.
			for (int i = 0; i < itemList.Count; i++) {
				itemList [i].gameObject.SetActive (currentScope == itemList [i].scope);
			}
			gridFresh ();
		}

		private void popupManager (GameObject go, bool active)
		{
			go.SetActive (active);
		}
		//消息发送返回结果
		private void sendBack (int code, JsonObject data)
		{
			LogManager.debug ("聊天返回:" + code, data);
			// Only successful private sends are echoed. The emotion, if any, and the text become
			// separate OnChat entries, emotion first; they are queued in DataCache.chatList and
			// rendered by updateChat.
			if (code == 200 && currentScope == PRI) {
				//自己发送私聊消息时把私聊内容加在自己的内容栏，列表不需要加
				if (contentInput.value != string.Empty || emotionInput.value != string.Empty) {
					LogManager.debug ("emotedId:" + emotionToInt (emotionInput.value));
					int emotedId = emotionToInt (emotionInput.value);
					OnChat oc = new OnChat ();
					oc.from = player.name;
					oc.scope = currentScope;
					if (emotedId > 0) {
						//发送表情
						OnChat emc = new OnChat ();
						emc.from = player.name;
						emc.scope = currentScope;
						emc.emotedId = emotedId;
						emc.content = string.Empty;
						emc.toName = friendInput.value;
						emc.fromImgId = DataCache.playerData.mySelfData.imgId;
						emc.toPlayer = new ToPlayer ();
						emc.toPlayer.age = (int)DataCache.playerData.mySelfData.age;
						emc.toPlayer.sex = DataCache.playerData.mySelfData.sex;
						emc.toPlayer.menpaiId = DataCache.playerData.mySelfData.menpaiId;
						emotedId = 0;
						DataCache.chatList.chatList.Add (emc);
					}
					if (contentInput.value != string.Empty) {
						//文字内容
						oc.content = "你悄悄对" + friendInput.value + "说：" + contentInput.value;
						oc.emotedId = 0;
						oc.toName = friendInput.value;
						oc.fromImgId = DataCache.playerData.mySelfData.imgId;
						oc.toPlayer = new ToPlayer ();
						oc.toPlayer.age = (int)DataCache.playerData.mySelfData.age;
						oc.toPlayer.sex = DataCache.playerData.mySelfData.sex;
						oc.toPlayer.menpaiId = DataCache.playerData.mySelfData.menpaiId;
						DataCache.chatList.chatList.Add (oc);
					}

					updateChat ();
				}
			}
			//提示发送失败
			if (data.ContainsKey ("msg")) {
				string msg = Convert.ToString (data ["msg"]);
				messagePanel.open (msg);
			}
			// Both inputs are cleared after every reply, whether or not it succeeded; friendInput
			// keeps its recipient.
			emotionInput.value = string.Empty;
			contentInput.value = string.Empty;
		}

		//刷新通知
		private void updateNotice ()
		{

			// Joins pending notices with newlines and no trailing one into noticeStr, while
			// noticeLabel ends up showing only the last. Example: ["a","b"] gives noticeStr "a\nb"
			// and the label "b".
			for (int i = 0; i < DataCache.publicMessage.msgList.Count; i++) {
				if (DataCache.publicMessage.msgList.Count - i > 1) {
					noticeStr = noticeStr + DataCache.publicMessage.msgList [i] + "\n";
				} else {
					noticeStr += DataCache.publicMessage.msgList [i];
				}
				noticeLabel.text = DataCache.publicMessage.msgList [i];
			}
			// The joined text goes to the list 0.1 s later; replacing msgList here means each
			// notice is consumed once.
			Invoke ("showNotice", 0.1f);
			DataCache.publicMessage.msgList = new List<string> ();
		}

		//显示通知
		private void showNotice ()
		{

			// An empty buffer adds nothing, so extra calls after one delivery add the text only
			// once.
			if (noticeStr != string.Empty) {
				notContentLabel.GetComponent<UITextList> ().Add (noticeStr);
				noticeStr = string.Empty;
			}
		}

		//刷新聊天信息
		private void updateChat ()
		{
			// Must run before the loop, because the queue is replaced with an empty list at the
			// end.
			updateCount ();
			List<OnChat> ocList = DataCache.chatList.chatList; 
			for (int i = 0; i < ocList.Count; i++) {
				// Entries with an empty sender get no item and are dropped with the queue.
				if (ocList [i].from != string.Empty) {
					ChatItem ci = Instantiate (chatItem) as ChatItem;
					ci.transform.parent = msgGrid.transform;
					ci.transform.localPosition = Vector3.zero;
					ci.transform.localScale = Vector3.one;
					// Emotion-only messages get display text from DataCache.emotedList.emotedDeal,
					// written back into the OnChat.
					if (ocList [i].emotedId > 0 && ocList [i].content == string.Empty)
						ocList [i].content = DataCache.emotedList.emotedDeal (ocList [i]);
					LogManager.debug ("content:" + ocList [i].content);
					ci.setData (ocList [i]);
					// Example: the first item is named "i__00000" and the next "i__00001";
					// itemNumber is never reset.
					ci.name = string.Format ("{0}_{1:D5}", "i_", itemNumber);
					itemNumber++;
					ci.gameObject.SetActive (ocList [i].scope == currentScope);
					if (itemList == null)
						itemList = new List<ChatItem> ();
					itemList.Add (ci);
				}
			}
			DataCache.chatList.chatList = new List<OnChat> ();
			//刷新聊天列表布局
			gridFresh ();
		}
	}
}
