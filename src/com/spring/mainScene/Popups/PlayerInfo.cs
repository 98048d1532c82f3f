/*
 * Shows another player's profile from a PlayerInfoData parsed out of a JSON reply. The add-friend
 * button appears only in chat mode and only when the name is not already in DataCache.friendList.
 * A successful add request parses the returned friend, adds it to that cache and hides the panel;
 * any server message goes to messagePanel.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using garnotix.units;
using UnityEngine;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;

namespace com.spring.mainScene.Popups
{
	public class PlayerInfo : MonoBehaviour
	{
		public UILabel nicknameLabel;
		public UILabel menpaiLabel;
		public UILabel levelLabel;
		public UILabel pkLabel;
		public UILabel sexLabel;
		public UILabel ageLabel;
		public UILabel healthLabel;
		public UILabel marriageLabel;
		public UIButton addFriendBtn;
		public UIButton closeBtn;
		public MessagePanel messagePanel;
		/// <summary>
		/// Name of the shown player, stored by setData for addClick.
		/// </summary>
		private string name;
		private List<MasterData> mdList;
		private void Start ()
		{
			mdList = DataCache.masterList.masterList;
			EventDelegate.Set (addFriendBtn.onClick, addClick);
			EventDelegate.Set (closeBtn.onClick, close);
		}

		public void setData (PlayerInfoData pd, bool isChat)
		{
			name = pd.name;
			nicknameLabel.text = "昵称：" + pd.name;
			menpaiLabel.text = "门派：" + getMenpaiName (pd.menpaiId);
			levelLabel.text = "等级：" + pd.level;
			pkLabel.text = "PK数：" + pd.pkCount;
			// A sex of 1 shows male; any other value shows female.
			sexLabel.text = (pd.sex == 1 ? "性别：男" : "性别：女");
			ageLabel.text = "年龄：" + pd.age;
			// Health text comes from effHp/maxHp; for example 45/50 = 0.9 falls in the band below
			// 1, a light injury.
			healthLabel.text = "健康：" + getHealthStatu ((float)pd.effHp / (float)pd.maxHp);
			marriageLabel.text = "婚姻：尚未婚配";
			if (isChat)
				addFriendBtn.gameObject.SetActive (canAddFriend (pd.name));
			else
				addFriendBtn.gameObject.SetActive (false);
		}

		//判断玩家是否好友
		private bool canAddFriend (string str)
		{
			// Returns true when the player is not already in the friend list; false as well while
			// the list is not loaded.
			List<FriendData> flist = DataCache.friendList.friendList;
			// An unloaded friend list hides the button.
			if (flist == null)
				return false;
			for (int i = 0; i < flist.Count; i++) {
				if (str == flist [i].name)
					return false;
			}
			return true;
		}

		private void addClick ()
		{
			PopupClient.addSocialPlayer (name, 1, addBack);
		}

		//添加好友返回
		private void addBack (int code, JsonObject data)
		{
			LogManager.debug ("添加好友返回：" + code, data);
			if (code == 200) {
				if (data.ContainsKey ("data")) {
					FriendData fd = new FriendData ();
					// The "data" value is turned back into text and parsed as JSON before
					// FriendData reads it.
					JsonObject jo = (JsonObject)SimpleJson.SimpleJson.DeserializeObject (data ["data"].ToString ());
					fd.parse (jo);
					DataCache.friendList.add (fd);
				}
				// The panel closes on code 200 even without "data"; any "msg" is shown in every
				// case.
				gameObject.SetActive (false);
			}
			if (data.ContainsKey ("msg")) {
				messagePanel.open (Convert.ToString (data ["msg"]));
			}
		}

		private void close ()
		{
			this.gameObject.SetActive (false);
		}

		private string getMenpaiName (int id)
		{
			// setData can run before Start, since NewChatPanel activates this panel and calls
			// setData at once, so the master list is loaded here too; an unknown id yields a fixed
			// fallback name.
			if (mdList == null)
				mdList = DataCache.masterList.masterList;
			for (int i = 0; i < mdList.Count; i++) {
				if (id == mdList [i].id) {
					return mdList [i].name;
				}
			}
			return "秘密";
		}

		/// <summary>
		/// The bands are: below 0.7, 0.7 to 0.8, 0.8 to 0.9, 0.9 to 1, and 1 or more for full
		/// health.
		/// </summary>
		private string getHealthStatu (float f)
		{
			if (f < 0.7f) {
				return "受了极重的伤，马上就要挂了。";
			} else if (f < 0.8f) {
				return "看起来受了重伤，恐怕这辈子都废了。";
			} else if (f < 0.9f) {
				return "看起来受伤不轻，正无助地望着你。";
			} else if (f < 1f) {
				return "受了点轻伤，也许你可以帮助疗下伤。";
			} else {
				return "看起来气血充盈。";
			}
		}

	}

	public class PlayerInfoData
	{
		public int id;
		public string name;
		public int menpaiId;
		public int level;
		public int pkCount;
		public int sex;
		public int effHp;
		public int maxHp;
		public int age;

		/// <summary>
		/// Each field is set only when its key is present, so a missing key keeps the current
		/// value; pkCount is read from a nested "data" object.
		/// </summary>
		public void parse (JsonObject data)
		{
			if (data.ContainsKey ("id")) {
				this.id = Convert.ToInt32 (data ["id"]);
			}

			if (data.ContainsKey ("name")) {
				this.name = Convert.ToString (data ["name"]);
			}

			if (data.ContainsKey ("menpaiId")) {
				this.menpaiId = Convert.ToInt32 (data ["menpaiId"]);
			}

			if (data.ContainsKey ("level")) {
				this.level = Convert.ToInt32 (data ["level"]);
			}

			if (data.ContainsKey ("data")) {
				JsonObject jo = (JsonObject)data ["data"];
				if (jo.ContainsKey ("pkCount")) {
					this.pkCount = Convert.ToInt32 (jo ["pkCount"]);
				}
			}

			if (data.ContainsKey ("sex")) {
				this.sex = Convert.ToInt32 (data ["sex"]);
			}

			if (data.ContainsKey ("effHp")) {
				this.effHp = Convert.ToInt32 (data ["effHp"]);
			}

			if (data.ContainsKey ("maxHp")) {
				this.maxHp = Convert.ToInt32 (data ["maxHp"]);
			}
			if (data.ContainsKey ("age")) {
				age = Convert.ToInt32 (data ["age"]);
			}
		}
	}
}
