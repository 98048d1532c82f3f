/*
 * The panel subscribes init to DataCache.friendList in Start and removes that subscription in
 * OnDestroy, so the rows are rebuilt whenever that list calls its listeners. delBack only removes
 * the id from DataCache.friendList and leaves the grid to that listener, so the panel never
 * deletes a row itself.
 */
using System.Collections.Generic;
using com.spring.jsgs.domain;
using com.spring.jsgs.socket;
using garnotix.units;
using SimpleJson;
using UnityEngine;

namespace com.spring.mainScene.Popups
{
	/// <summary>
	/// Friend or enemy list (type 1 or 2, as SocialPanel asks): one RankItem row per entry of
	/// DataCache.friendList of that type. A clicked row is selected; the delete button takes the
	/// selected one off the list.
	/// </summary>
	public class FriendPanel : MonoBehaviour
	{
		public UIGrid grid;
		public RankItem rankItem;
		public UIButton delBtn;
		private int type = 1;
		private RankItem selected;
		/// <summary>
		/// delId is kept from delClick until delBack, because the answer is not read for an id; a
		/// second delete before the first answer overwrites it.
		/// </summary>
		private long delId;

		void Start ()
		{
			EventDelegate.Set (delBtn.onClick, delClick);
			MessageManager.addListener ("FriendItemClick", itemClick);
			DataCache.friendList.addListener (init);
		}

		void OnDestroy ()
		{
			MessageManager.removeListener ("FriendItemClick", itemClick);
			DataCache.friendList.removeListener (init);
		}

		public void showChange (int type)
		{
			this.type = type;
			init ();
		}

		private void init ()
		{
			// The selection is cleared first because the rows it could point at are destroyed
			// below.
			selected = null;
			for (int i = 0; i < grid.transform.childCount; i++) {
				// Unity's Destroy takes effect at the end of the frame, so childCount stays the
				// same during this loop and indexing by i reaches every old row.
				Destroy (grid.transform.GetChild (i).gameObject);
			}
			List<FriendData> list = DataCache.friendList.friendList;
			if (list == null)
				return;
			for (int i = 0; i < list.Count; i++) {
				if (list [i].type != type)
					continue;
				// rankItem is a template: each copy is activated and reset to unit scale and zero
				// position under the grid, and repositionNow then lays the grid out.
				GameObject item = Instantiate (rankItem.gameObject) as GameObject;
				item.SetActive (true);
				item.transform.parent = grid.transform;
				item.transform.localScale = Vector3.one;
				item.transform.localPosition = Vector3.zero;
				item.GetComponent<RankItem> ().setFriendData (list [i], getMasterName (list [i].menpaiId));
			}
			grid.repositionNow = true;
		}

		//选中好友
		private void itemClick (Message msg)
		{
			if (selected != null)
				selected.showBg (false);
			selected = (RankItem)msg.args [0];
			selected.showBg (true);
		}

		private void delClick ()
		{
			if (selected == null)
				return;
			delId = selected.id;
			PopupClient.delSocialPlayer (delId, delBack);
		}

		private void delBack (int code, JsonObject data)
		{
			LogManager.debug ("删除好友返回：" + code, data);
			// Only code 200 changes the list; any other code leaves both the entry and the
			// selection as they are.
			if (code == 200)
				DataCache.friendList.reduce (delId);
		}

		private string getMasterName (long id)
		{
			List<MasterData> masterList = DataCache.masterList.masterList;
			for (int i = 0; i < masterList.Count; i++) {
				if (masterList [i].id == id)
					return masterList [i].name;
			}
			// An unknown menpaiId gives an empty name rather than an error.
			return string.Empty;
		}
	}
}
