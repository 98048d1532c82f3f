/*
 * Drives an info panel that shows one of two right-hand panels, a plain message log or an entity
 * panel whose buttons run actions. MessageManager events open either panel or close the entity
 * panel, and DataCache public and battlefield message sources append to the log or replace the
 * public text. The switch button's z rotation serves as the open/closed state: controlPanelSwitch
 * sets -90 (read back as 270) for open and 0 for closed, and the other methods test that angle
 * instead of a flag. currentInfoPanel records which of the two panels appears when the whole panel
 * is open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using garnotix.units;
using com.spring.jsgs;
using com.spring.jsgs.domain;

namespace com.spring.mainScene.Popups{
	public class InfoPanelManager : MonoBehaviour {public UISprite panelBg;
		public GameObject switchButton;
		
		//右边普通信息面板
		public GameObject InfoMsgPanel;

		//右边实体信息面板
		public GameObject entityInfoMsgPanel;

		//标题面板
		public GameObject titleObject;
		public GameObject button1;
		
		public GameObject button2;

		//标题文本
		public UILabel titleLabel;

		//普通信息文本
		public UILabel InfoMsgLabel;

		//实体信息面板中的描述文本
		public UILabel entityInfoMsgLabel;
		
		//公共信息文本
		public UILabel publicMsgLabel;
		
		//实体面板中的所有文本控件
		public List<UILabel> entityInfoMsgBtnLabelList;

		//储存从界面点击实体发来的所有操作信息
		private Dictionary<string,Action> entityInfoMsgData;

		//普通信息
		private List<string> msgStrList;

		/// <summary>
		/// How many of the newest stored lines are shown; the storage cap of 25 is applied in
		/// setMsgTextStr.
		/// </summary>
		private int maxStrCount = 15;
		
		//当前显示的信息面板
		private GameObject currentInfoPanel;

		/// <summary>
		/// Last non-empty title other than "战斗中"; restored when the entity panel closes or an empty
		/// title arrives.
		/// </summary>
		private string roomName;

		// Use this for initialization
		void Start () {
			// The log panel is the default shown panel until an entity message arrives.
			currentInfoPanel = InfoMsgPanel;
			msgStrList = new List<string>();
			
			MessageManager.addListener("MainScene.OpenInfoMsgPanel",openInfoMsgPanel);

			MessageManager.addListener("MainScene.OpenEntityInfoMsgPanel",openEntityInfoMsgPanel);

			MessageManager.addListener("MainScene.CloseEntityInfoMsgPanel",closeInfoMsgPanel);
			
			//监听公共消息和私聊消息
			DataCache.publicMessage.addListener(publicMessageChange);

			//监听战斗中的消息
			DataCache.battlefieldMsg.addListener(battlefieldMsgChange);
		}
		
		/// <summary>
		/// Removes exactly the listeners added in Start, so no callback reaches this object after
		/// it is destroyed.
		/// </summary>
		void OnDestroy(){


			DataCache.publicMessage.removeListener(publicMessageChange);
			DataCache.battlefieldMsg.removeListener(battlefieldMsgChange);

			MessageManager.removeListener("MainScene.OpenInfoMsgPanel",openInfoMsgPanel);

			MessageManager.removeListener("MainScene.OpenEntityInfoMsgPanel",openEntityInfoMsgPanel);

			MessageManager.removeListener("MainScene.CloseEntityInfoMsgPanel",closeInfoMsgPanel);

		}
		
		private void publicMessageChange(){
			// Any msgType other than these three is ignored.
			if(DataCache.publicMessage.msgType == "onPublic"){

				setPublicMsgText(DataCache.publicMessage.msgString);

			}else if(DataCache.publicMessage.msgType == "onNPCSay"){
				setMsgTextStr(DataCache.publicMessage.npcSayStr);
			}
			else if(DataCache.publicMessage.msgType == "onPrivate"){
				
				setMsgTextStr(DataCache.publicMessage.msgString);
			}
		}
		
		private void battlefieldMsgChange(){

			setPublicMsgText(DataCache.battlefieldMsg.msgString);
		}
		
		/// <summary>
		/// 控制信息控制面板的打开关闭
		/// </summary>
		public void switchPanel(){
			// eulerAngles reports 0–360, so the open rotation of -90 reads as 270; a value below
			// 270 means closed, and the call opens it, otherwise closes it.
			Vector3 angles = switchButton.transform.localRotation.eulerAngles;

			//角度小于270度表示面板关闭，反之则打开
			controlPanelSwitch(angles.z<270);
		}

		//控制面板开关
		private void controlPanelSwitch(bool isOpen){
			if(isOpen){
				switchButton.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-90));
				panelBg.height = 195;
				
				currentInfoPanel.SetActive(true);
				titleObject.SetActive(true);
			}else{
				switchButton.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
				panelBg.height = 50;
				
				currentInfoPanel.SetActive(false);
				titleObject.SetActive(false);
			}
		}

		//设定实体面板中的按钮文本
		private void infoMsgPanelSetData(){

			// Button i shows the i-th key in enumeration order; keys beyond the label count get no
			// button, and labels beyond the key count have their parent button hidden.
			List<string> keysStr = new List<string>();

			foreach(KeyValuePair<string,Action> pair in entityInfoMsgData){
				
				keysStr.Add(pair.Key);
			}
			
			int labelCount = entityInfoMsgBtnLabelList.Count;
			int keyCount = keysStr.Count;
			
			for(int i=0;i<labelCount;i++){
				if(i<keyCount){
					entityInfoMsgBtnLabelList[i].gameObject.transform.parent.gameObject.SetActive(true);
					entityInfoMsgBtnLabelList[i].text = keysStr[i];
				}else{
					entityInfoMsgBtnLabelList[i].gameObject.transform.parent.gameObject.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// 设定实体信息
		/// </summary>
		/// <param name="msg"></param>
		public void openEntityInfoMsgPanel(Message msg){
			// Hides the log panel if it was the shown one; the open/closed state is left as it is.
			if(currentInfoPanel!=null&&currentInfoPanel!=entityInfoMsgPanel){
				currentInfoPanel.SetActive(false);
			}
			
			if(currentInfoPanel!=entityInfoMsgPanel){
				currentInfoPanel = entityInfoMsgPanel;
			}
			
			// Arguments are description text, action table, and title.
			string mstr = Convert.ToString(msg.args[0]);
			
			entityInfoMsgData = msg.args[1] as Dictionary<string,Action>;
			//title value
			string tstr = Convert.ToString(msg.args[2]);
			// An empty title keeps whatever title is already displayed.
			if(tstr != string.Empty){
				titleLabel.text = tstr;
			}
			
			entityInfoMsgLabel.text = mstr;
			
			infoMsgPanelSetData();
			
			Vector3 angles = switchButton.transform.localRotation.eulerAngles;
			
			// Opens the whole panel if it was closed, which also activates the entity panel.
			if(angles.z<270){
				controlPanelSwitch(true);
			}
			
			// Because the line above already activates the panel when closed, this branch is
			// reached only when the panel was already open but the entity panel was hidden.
			if(!currentInfoPanel.activeSelf){
				currentInfoPanel.SetActive(true);
				if (DataCache.playerData.mySelfData.level <10){

					// Below level 10, a "Novice.openPanel" message points at button2 for levels 5
					// to 7 and at button1 otherwise.
					if(DataCache.playerData.mySelfData.level == 5 ||DataCache.playerData.mySelfData.level == 6 ||DataCache.playerData.mySelfData.level == 7){
						MessageManager.dispatch("Novice.openPanel",button2,"PanelInfo");
					}else{
						MessageManager.dispatch("Novice.openPanel",button1,"PanelInfo");
					}
				}
			}
		}
		
		//普通信息面板
		public void openInfoMsgPanel(Message msg){
			
			string mstr = Convert.ToString(msg.args[0]);
			// Arguments are message text, clear flag, auto-open flag, and title.
			bool isClear = Convert.ToBoolean(msg.args[1]);
			bool autoOpen = Convert.ToBoolean(msg.args[2]);

			string tstr = Convert.ToString(msg.args[3]);
			if(tstr!=string.Empty){
				titleLabel.text = tstr;
				if(tstr != "战斗中"){
					roomName = tstr;
				}
			}else{
				titleLabel.text = roomName;
			}
			
			if(isClear){
				// A clear starts a fresh log and resets the label to y 18, the same top limit
				// InfoMsgLabelControl allows.
				msgStrList = new List<string>();
				
				//　每次新的label替换时，位置恢复
				Vector3 pos = InfoMsgLabel.gameObject.transform.localPosition;
				pos.y = 18;
				InfoMsgLabel.gameObject.transform.localPosition = pos;
			}
			
			setMsgTextStr(mstr);
			
			Vector3 angles = switchButton.transform.localRotation.eulerAngles;
			
			// Only opens, and only when asked and currently closed; it never closes the panel.
			if(autoOpen&&angles.z<270){
				controlPanelSwitch(true);
			}
		}

		//信息面板中的按钮
		public void onInfoMsgBtnClick(GameObject btn){
			// The button is identified by its child Label text, which infoMsgPanelSetData set to
			// the action key.
			string btnName = btn.transform.FindChild("Label").GetComponent<UILabel>().text;
			
			if(entityInfoMsgData.ContainsKey(btnName)){
				if(entityInfoMsgData[btnName]!=null){
					// The action runs before the panel closes; a key with a null action just
					// closes it.
					entityInfoMsgData[btnName]();
				}
				closeEntityInfoMsgPanel();
			}
		}
		
		//关闭实体面板
		private void closeInfoMsgPanel(){
			// Same steps as closeEntityInfoMsgPanel; this one is the handler for the close
			// message.
			entityInfoMsgPanel.SetActive(false);
			currentInfoPanel = InfoMsgPanel;
			
			Vector3 angles = switchButton.transform.localRotation.eulerAngles;
			
			// The log panel is shown again only if the whole panel is open.
			if(angles.z>=270){
				InfoMsgPanel.SetActive(true);
			}
			titleLabel.text = roomName;
		}
		
		//关闭实体面板按钮事件
		public void closeEntityInfoMsgPanel(){
			
			entityInfoMsgPanel.SetActive(false);
			currentInfoPanel = InfoMsgPanel;
			
			Vector3 angles = switchButton.transform.localRotation.eulerAngles;
			
			if(angles.z>=270){
				InfoMsgPanel.SetActive(true);
			}
			titleLabel.text = roomName;
		}

		//把信息消息加入list，最多保持25条
		private void setMsgTextStr(string mStr){
			msgStrList.Add(mStr);	
			
			int count = msgStrList.Count;

			//最多储存最近25条
			if(count>25){

				// Each call adds one line, so one removal keeps the list at no more than 25.
				msgStrList.RemoveAt(0);
			}
			
			string mstr = string.Empty;
			
			count = msgStrList.Count;
			
			int first = 0;
			
			//最多显示最近15条
			if(count>maxStrCount){
				// Shows the newest 15; e.g. 25 stored gives first = 10, entries 10 to 24.
				first = count-maxStrCount;
			}
			
			for(int i=first;i<count;i++){
				// Each line is prefixed with a newline, so the text starts with an empty line.
				mstr = mstr +"\n" + msgStrList[i];
			}

			InfoMsgLabel.text = mstr;
			
		}

		//设定公共消息label
		private void setPublicMsgText(string mStr){
			
			publicMsgLabel.text = mStr;
			
		}
	}
}
