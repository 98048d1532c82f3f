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

		static void message(string text)
		{
			until(() => LoginTest.text("PanelMessage/label") == text, 15);
		}

		static long countOf(long id)
		{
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
			until(() => me.silver == 40);
			Assert.Equal(3, countOf(5001));
			lock (Host.Servers.game.sync)
				Assert.Equal(3L, ((List<object>)((JsonObject)kept("买药侠")["bag"])["items"]).Cast<JsonObject>().Where(i => System.Convert.ToInt64(i["id"]) == 5001).Sum(i => System.Convert.ToInt64(i["count"])));
			touch("金创药");
			type("numInput", "3");
			click("Btn_Buy");
			message("[ffff00]没有足够银两[-]");
			Assert.Equal(40, me.silver);
			Assert.Equal(3, countOf(5001));
		}
	}
}
