using com.spring.mainScene;
using com.spring.mainScene.Popups;
using com.spring.mainScene.Popups.Shop;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The shop popup (ShopPanel: its buttons under the names it tells them apart by, its grid
		/// in a scroll view, the goods' prefab ShopItem and the exchange and literacy prefab
		/// MoneyItem, touched as buttons); the auction popup (AuctionPanel: its tabs, bid and
		/// buy-out buttons, its lots' prefab AuctionItem and its confirming popup); the recharge popup (RechargePanel with its row prefab
		/// RechargeItem, whose purchase button is touched), PurchaseManager on its own object, and
		/// the UC SDK's receiver (UCSdkManager) that its payment answers come to.
		/// </summary>
		static void trade(GameObject root, MainSceneControl main)
		{
			ShopPanel shop = main.shopPanelFm.AddComponent<ShopPanel>();
			UIButton[] buttons = { shop.allBtn, shop.weaponBtn, shop.defencsBtn, shop.medicineBtn, shop.otherBtn, shop.buyBtn };
			string[] names = { "Btn_All", "Btn_WuQi", "Btn_FangJu", "Btn_YaoPin", "Btn_Other", "Btn_Buy" };
			for (int i = 0; i < buttons.Length; i++)
				place(buttons[i].gameObject, shop.transform, names[i]).AddComponent<BoxCollider>().size = new Vector3(100, 50, 0);
			shop.allBtn.gameObject.AddComponent<UIToggle>();
			label(shop.buyBtn.transform, "Label");
			label(shop.moneyChange.transform, "Label");
			shop.grid.transform.parent = node(shop.transform, "scroll").AddComponent<UIScrollView>().transform;
			prefab(shop.shopItem.gameObject, typeof(UIButton), typeof(BoxCollider));
			prefab(shop.moneyItem.gameObject, typeof(UIButton), typeof(BoxCollider));

			AuctionPanel auction = main.auctionPanel.AddComponent<AuctionPanel>();
			UIButton[] tabs = { auction.allBtn, auction.weaponBtn, auction.defencsBtn, auction.medicineBtn, auction.otherBtn, auction.btn_jp, auction.btn_ykj };
			string[] tabNames = { "Btn_All", "Btn_WuQi", "Btn_FangJu", "Btn_YaoPin", "Btn_Other", "Btn_jp", "Btn_ykj" };
			for (int i = 0; i < tabs.Length; i++)
				place(tabs[i].gameObject, auction.transform, tabNames[i]).AddComponent<BoxCollider>().size = new Vector3(100, 50, 0);
			auction.grid.transform.parent = node(auction.transform, "scroll").AddComponent<UIScrollView>().transform;
			prefab(auction.auctionItem.gameObject, typeof(UIButton), typeof(BoxCollider));
			place(auction.popup.gameObject, auction.transform, "popup").SetActive(false);

			RechargePanel recharge = main.rechargePanel.AddComponent<RechargePanel>();
			recharge.sandglass.SetActive(false);
			prefab(recharge.rechargeItem.gameObject);
			label(recharge.rechargeItem.purchaseButton.transform, "Label").text = "购买";
			recharge.rechargeItem.purchaseButton.gameObject.AddComponent<BoxCollider>();
			new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
			new GameObject("UCSdkManager").AddComponent<com.spring.jsgs.loginScene.UCSdkManager>();
		}
	}
}
