/*
 * One recharge product row. RechargePanel creates it and calls setData. The first-recharge badge
 * shows while the player's totalCharge is 0; it is hidden by fresh, or through a player-data
 * listener once totalCharge rises above 0. Clicking purchase sends this item's RechargeData as
 * "RechargeItemClick".
 */
using UnityEngine;
using com.spring.jsgs.domain;
using garnotix.units;

namespace com.spring.mainScene.Popups.Shop
{
	public class RechargeItem : MonoBehaviour
	{
		/// <summary>
		/// 图标
		/// </summary>
		public UISprite goodsAvatar;
		/// <summary>
		/// 总额
		/// </summary>
		public UILabel amount;
		/// <summary>
		/// 描述
		/// </summary>
		public UILabel descLabel;
		/// <summary>
		/// 购买按钮
		/// </summary>
		public UIButton purchaseButton;
		/// <summary>
		/// 首充标志
		/// </summary>
		public GameObject firstRecharge;

		private RechargeData rechargeData;


		/// <summary>
		/// 设置数据
		/// </summary>
		public void setData (RechargeData rd, int index)
		{
			// Icons are chosen by position in the list: index 0 uses "recharge_1".
			goodsAvatar.spriteName ="recharge_" + (index+1);
			rechargeData = rd;
			amount.text = "￥"+rd.price+"元";
			descLabel.text = rd.descr;
			firstRecharge.gameObject.SetActive (DataCache.playerData.mySelfData.talentData.totalCharge == 0);

		}
		/// <summary>
		/// 刷新
		/// </summary>
		public void fresh()
		{
			firstRecharge.SetActive (false);
		}

		private void fresh1()
		{
			if (DataCache.playerData.mySelfData.talentData.totalCharge > 0)
			{
				firstRecharge.SetActive (false);
			}
		}

		void Start ()
		{
			DataCache.playerData.addListener (fresh1);
			// EventDelegate.Add appends this handler rather than replacing handlers already on the
			// button.
			EventDelegate.Add(purchaseButton.onClick, onBtnClick);
		}

		private void onBtnClick()
		{ 
			LogManager.debug( new object[]{
				rechargeData.descr,
				rechargeData.name,
				rechargeData.price})	;				
			MessageManager.dispatch ("RechargeItemClick",new object[]{rechargeData});
		}
	}
}
