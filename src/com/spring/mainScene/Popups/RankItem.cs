/*
 * One row of a rank or friend list: setData fills it as a ranked entry, and setFriendData fills it
 * as a friend entry that keeps ids and reports clicks.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using com.spring.mainScene.Popups;
using garnotix.units;
namespace com.spring.mainScene.Popups
{
	public class RankItem : MonoBehaviour
	{
		public int typeId;
		public int ranking;
		public UILabel rankLabel;
		public UILabel nickLabel;
		public UILabel menpaiLabel;
		public UILabel levelLabel;
		public UILabel msgLabel;

		public UISprite avatarSprite;
		public UISprite bg;
		private bool isRank = true;

		public int type;
		public long id;
		public long playerId;
		public string name;

		void Start ()
		{
		}

		public void setData (RankData rd, int rank, string menpai)
		{
			this.name = rd.name;
			isRank = true;
			ranking = rank;
			rankLabel.text = "排名：" + rank;
			
			nickLabel.text = "昵称：" + rd.name;
			menpaiLabel.text = "门派：" + menpai;
			levelLabel.text = "等级：LV" + rd.level;
			msgLabel.text = rd.msg;
			// The avatar sprite name comes from the image id, for example "role12" becomes
			// "avatar12".
			avatarSprite.spriteName = rd.imgId.Replace ("role", "avatar");
		}

		public void setFriendData (FriendData fd, string menpai)
		{
			this.name = fd.name;
			this.type = fd.type;
			this.id = fd.id;
			this.playerId = fd.otherId;
			isRank = false;
			// Friend rows show the name in rankLabel and leave nickLabel blank.
			rankLabel.text = "昵称：" + fd.name;
			
			menpaiLabel.text = "门派：" + menpai;
			levelLabel.text = "等级：LV" + fd.level;
			nickLabel.text = string.Empty;
			
			avatarSprite.spriteName = fd.imgId.Replace ("role", "avatar");
			msgLabel.text = fd.msg;
			bg.color = Color.gray;
		}

		public void showBg (bool isActive)
		{
			if (isActive)
				bg.color = Color.white;
			else
				bg.color = Color.gray;
		}

		/// <summary>
		/// Only friend rows dispatch "FriendItemClick", passing this RankItem.
		/// </summary>
		private void OnClick ()
		{
			if (!isRank) {
				MessageManager.dispatch ("FriendItemClick", new object[]{ GetComponent<RankItem>() });
			}
		}

	}
}
