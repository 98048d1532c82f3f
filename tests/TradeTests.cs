/*
 * Plays trades through NPC shop popups and checks money and bag in the client's cached player data
 * and, under the server's sync lock, in the stub game server's kept records. Server records are
 * edited under the same lock to give a player an exact amount of gold or silver, or a sold-to
 * entry, before trading. The payment tests listen for the SDK's charge message or the purchase
 * event and unhook in finally, so later tests are not called back.
 */
using System.Collections.Generic;
using System.Linq;
using com.spring.jsgs.domain;
using com.spring.mainScene.Popups.Shop;
using SimpleJson;
using Stubs.Servers;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Trade: an NPC's shop, exchanging gold, literacy and redeeming players, recharge and
	/// payment (unpaid).
	/// </summary>
	public class TradeTests : MainSceneTest
	{
		static PlayerData me
		{
			get { return DataCache.playerData.mySelfData; }
		}

		/// <summary>
		/// Polls the message label for up to 15 seconds until it shows exactly the given text.
		/// </summary>
		static void message(string text)
		{
			until(() => LoginTest.text("PanelMessage/label") == text, 15);
		}

		static long countOf(long id)
		{
			// Adds up the count of every bag stack with the id, so an item split across stacks is
			// counted in full.
			return me.bag.items.Where(i => i.id == id).Sum(i => (long)i.count);
		}

		[Fact]
		public void theDruggistsGoodsAreBoughtIntoTheBagAndTooManyForTheSilverRefused()
		{
			guestIntoGame("买药侠");
			enter("药铺");
			act("npcObj/npc" + idOf("NPC七"), "买卖");
			touch("金创药");
			Assert.Equal("20两", text("shopItem(Clone)/priceLabel"));
			type("numInput", "3");
			click("Btn_Buy");
			message("[00ff00]购买成功，谢谢光临！[-]");
			// Three at 20 cost 60 and leave 40 silver, so the player began with 100.
			until(() => me.silver == 40);
			Assert.Equal(3, countOf(5001));
			lock (Host.Servers.game.sync)
				Assert.Equal(3L, ((List<object>)((JsonObject)kept("买药侠")["bag"])["items"]).Cast<JsonObject>().Where(i => System.Convert.ToInt64(i["id"]) == 5001).Sum(i => System.Convert.ToInt64(i["count"])));
			touch("金创药");
			type("numInput", "3");
			// Another 3 would cost 60 against the 40 left, so the purchase is refused and silver
			// and bag stay the same.
			click("Btn_Buy");
			message("[ffff00]没有足够银两[-]");
			Assert.Equal(40, me.silver);
			Assert.Equal(3, countOf(5001));
		}

		[Fact]
		public void theBankerExchangesGoldForSilverAndRefusesMoreGoldThanThePlayerHas()
		{
			guestIntoGame("换银侠");
			enter("钱庄");
			act("npcObj/npc" + idOf("NPC六"), "兑换");
			touch("5两黄金");
			Assert.Equal("兑换500两银子", text("Panel_Shop/currentItemDesc"));
			// With the server's gold as it stands, exchanging 5 gold fails.
			click("Btn_Buy");
			message("[ff0000]兑换失败[-]");
			lock (Host.Servers.game.sync)
				kept("换银侠")["gold"] = 7L;
			click("Btn_Buy");
			until(() => me.silver == 600);
			message("[00ff00]兑换成功，谢谢光临！[-]");
			lock (Host.Servers.game.sync)
				Assert.Equal(2L, kept("换银侠")["gold"]);
			Assert.Equal(2, me.gold);
		}

		[Fact]
		public void literacyIsLearntForSilverAndABookDearerThanTheSilverRefused()
		{
			intoTheCity("读书侠");
			enter("房间七");
			act("npcObj/npc" + idOf("NPC九"), "学习");
			touch("100两银子");
			click("Btn_Buy");
			message("你花了100两银子读书，读书识字提升到11级。");
			Assert.Equal(11, DataCache.skillUpdate.level);
			// Spending 100 leaves silver at 0, so the 500 lesson below is refused.
			until(() => me.silver == 0);
			touch("500两银子");
			click("Btn_Buy");
			message("你的银两不够，学习需要500两银子。");
		}

		[Fact]
		public void aPlayerSoldToTheNpcIsRedeemedForSilver()
		{
			intoTheCity("救命侠");
			using (OtherPlayer other = new OtherPlayer("待赎侠"))
			{
				lock (Host.Servers.game.sync)
				{
					// Marks the other player as sold to 8 and sets silver to exactly 250, so the
					// 200 redemption leaves 50.
					scene.soldTo[other.entityId] = 8;
					kept("救命侠")["silver"] = 250L;
				}
				enter("房间八");
				act("npcObj/npc" + idOf("NPC八"), "赎人");
				touch("待赎侠");
				Assert.Equal("200两", text("shopItem(Clone)/priceLabel"));
				click("Btn_Buy");
				message("你花了200两银子赎回了待赎侠。");
				until(() => me.silver == 50);
				// Once redeemed, the other player's label leaves the scene and the server drops
				// the soldTo entry.
				until(() => labelled("待赎侠") == null);
				lock (Host.Servers.game.sync)
					Assert.False(scene.soldTo.ContainsKey(other.entityId));
			}
		}

		[Fact]
		public void theRechargePopupListsTheProductsAndAnUnpaidChoiceCreditsNothing()
		{
			guestIntoGame("充值侠");
			List<object> charged = new List<object>();
			// Collects the first argument of every UCChargeOk message.
			System.Action<garnotix.units.Message> ok = m => charged.Add(m.args[0]);
			garnotix.units.MessageManager.addListener("UCChargeOk", ok);
			try
			{
				click("ToggleGrid/Toggle6");
				until(() => main.rechargePanel.GetComponentsInChildren<RechargeItem>().Length == 2);
				RechargeItem first = main.rechargePanel.GetComponentsInChildren<RechargeItem>().First(r => r.descLabel.text == "商品一的说明。");
				Assert.Equal("￥6元", first.amount.text);
				Assert.True(UICamera.click(first.purchaseButton.gameObject));
				// Five frames give a charge time to arrive; none arrives, and gold stays 0 on both
				// sides.
				for (int i = 0; i < 5; i++)
					Engine.frame(0.03f);
				Assert.Empty(charged);
				Assert.Equal(0, me.gold);
				lock (Host.Servers.game.sync)
					Assert.Equal(0L, System.Convert.ToInt64(kept("充值侠")["gold"]));
				// Simulates the SDK's pay callback with code 0. Unity's SendMessage runs the
				// handler before it returns, so the order id is already collected on the next
				// line.
				GameObject.Find("UCSdkManager").SendMessage("OnUCGameSdkCallback", "{\"callbackType\":\"pay\",\"code\":0,\"data\":\"order1\"}");
				Assert.Equal(new object[] { "order1" }, charged);
			}
			finally
			{
				garnotix.units.MessageManager.removeListener("UCChargeOk", ok);
			}
		}

		[Fact]
		public void anAlipayPaymentThroughTheAndroidPlugInComesBackUnpaid()
		{
			guestIntoGame("支付侠");
			int code = 0;
			System.Action<PurchaseTransaction> done = t => code = t.resultCode;
			PurchaseManager.onPurchaseProduct += done;
			try
			{
				// Runs a payment command through the UI host; the test waits only for the purchase
				// event and checks its result code.
				Host.Ui.run("alipay 商品一 商品一的说明。 6 1");
				until(() => code != 0);
				Assert.Equal(6001, code);
			}
			finally
			{
				PurchaseManager.onPurchaseProduct -= done;
			}
		}

		[Fact]
		public void anItemFromTheGiftBoxPutUpAtTheAuctioneerIsOutbidOnlyAboveTheLastBidAndBoughtOut()
		{
			intoTheCity("寄卖侠");
			enter("房间七");
			click("ToggleGrid/Toggle3");
			touch("新手礼包");
			click("Btn_ZhuangBei");
			touch("物品三");
			click("Btn_Auction");
			// The popup opens with 1 in yPriceInput. A cPriceInput of 0 with a yPriceInput of 5 is
			// refused with the label text, and 2 is accepted.
			Assert.Equal("1", Host.Ui.find<UIInput>("auctionPopup/yPriceInput").value);
			type("auctionPopup/cPriceInput", "0");
			type("auctionPopup/yPriceInput", "5");
			click("auctionPopup/btn");
			Assert.Equal("竞拍价格必须大于物品的价值", text("auctionPopup/label"));
			type("auctionPopup/cPriceInput", "2");
			click("auctionPopup/btn");
			message("寄卖成功！");
			until(() => countOf(3) == 0);
			long npc = idOf("NPC十");
			using (OtherPlayer buyer = new OtherPlayer("竞买侠"))
			{
				buyer.request("area.playerHandler.getGiftBox", "code", "GIFT0002");
				// Sends an auction route as the buyer with fixed ids and returns its result field.
				// A bid of 2, equal to the asking price, gives 0, and a bid of 3 gives 1.
				System.Func<string, int, object> bid = (route, gold) => buyer.request("area.playerHandler." + route, "id", 1, "auctionId", 1, "gold", gold, "kindId", 3, "npcId", npc)["result"];
				Assert.Equal(0L, System.Convert.ToInt64(bid("auctionItem", 2)));
				Assert.Equal(1L, System.Convert.ToInt64(bid("auctionItem", 3)));
				click("Panel_Package/Btn_Close");
				act("npcObj/npc" + npc, "寄存");
				// Removing the client's item data for id 3 makes the auction row show an empty
				// description and the sprite name 3.
				DataCache.itemList.itemDataList.RemoveAll(d => d.id == 3);
				touch("物品三");
				Assert.Equal("", text("label_desc"));
				Assert.Equal("3", Host.Ui.find<UISprite>("sprite_item").spriteName);
				Assert.Equal("3两", text("auctionItem(Clone)/labelJPJ"));
				// The bid input starts one above the last bid, so a last bid of 3 gives 4.
				Assert.Equal("4", Host.Ui.find<UIInput>("input_jpj").value);
				click("Btn_jp");
				Assert.Equal("是否花费4两黄金竞拍物品三", text("popup/contentLabel"));
				Engine.frame(0.03f);
				click("popup/ensureBtn");
				message("不能竞拍自己寄卖的物品");
				// The buyer buys the item out for 5. The seller's gold then reaches 5, and the
				// item lands in the buyer's kept bag.
				Assert.Equal(1L, System.Convert.ToInt64(bid("buyItemforAuction", 5)));
				until(() => me.gold == 5);
				lock (Host.Servers.game.sync)
				{
					Assert.Equal(5L, kept("竞买侠")["gold"]);
					Assert.Contains(((List<object>)((JsonObject)kept("竞买侠")["bag"])["items"]).Cast<JsonObject>(), i => System.Convert.ToInt64(i["id"]) == 3);
				}
			}
		}
	}
}
