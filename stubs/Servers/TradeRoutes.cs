// Plain stand-in for the game server's trade routes: an NPC's goods and buying them, exchanging
// gold for silver, learning literacy for silver, the players sold to an NPC and redeeming one,
// the auction (items a player puts up at an NPC, bids, buying one out) and the recharge products. Goods and prices come from the npc and item tables, the exchange
// rate, the literacy costs and what redeeming costs from the trade settings of data/tables.json,
// the products from the product table; what each player has is kept in his player object (as
// LoginRoutes keeps it), the players sold in SceneRoutes, the auction lots here.
using System;
using System.Collections.Generic;
using SimpleJson;
using static Stubs.Servers.LoginRoutes;

namespace Stubs.Servers
{
	/// <summary>
	/// The trade routes of one GameServer: <c>TradeRoutes.register(server)</c>, after
	/// SceneRoutes.register, adds them to its handlers. Handlers run under the server's sync.
	/// </summary>
	public class TradeRoutes
	{
		public readonly GameServer server;
		public readonly SceneRoutes scene;
		/// <summary>The trade settings of tables.json (goldToSilver, literate costs, redeem).</summary>
		public readonly JsonObject settings;
		/// <summary>The lots put up at each auctioning NPC kind, each as the client reads it plus npc and bidder.</summary>
		public readonly List<JsonObject> lots = new List<JsonObject>();
		private long nextLot = 1;

		public static TradeRoutes register(GameServer server)
		{
			return new TradeRoutes(server, SceneRoutes.of(server));
		}

		private TradeRoutes(GameServer server, SceneRoutes scene)
		{
			this.server = server;
			this.scene = scene;
			settings = scene.login.data.ContainsKey("trade") ? (JsonObject)scene.login.data["trade"] : new JsonObject();
			server.handlers["area.playerHandler.getItemList"] = getItemList;
			server.handlers["area.playerHandler.buyItem"] = buyItem;
			server.handlers["area.playerHandler.convertGoldToSilver"] = convertGoldToSilver;
			server.handlers["area.playerHandler.learnLiterate"] = learnLiterate;
			server.handlers["area.playerHandler.getSellPlayer"] = getSellPlayer;
			server.handlers["area.playerHandler.redeemPlayer"] = redeemPlayer;
			server.handlers["area.playerHandler.auctionToNpc"] = auctionToNpc;
			server.handlers["area.playerHandler.auctionItem"] = auctionItem;
			server.handlers["area.playerHandler.buyItemforAuction"] = buyItemforAuction;
			server.handlers["area.payHandler.getProducts"] = getProducts;
		}

		/// <summary>
		/// The NPC entityId of the player's room: its goods as list [{id, cooldown, silver, gold,
		/// count}]; an auctioning NPC's (entrust) lots as list [{id, playerId, kindId, kindName,
		/// minGold, maxGold, curGold, type, kindType}].
		/// </summary>
		JsonObject getItemList(Session session, JsonObject msg)
		{
			SceneRoutes.Entity me, npc;
			JsonObject refused = scene.targetOf(session, msg, "entityId", out me, out npc, "npc");
			if (refused != null)
				return refused;
			List<object> goods = new List<object>();
			foreach (object o in goodsOf(npc.row))
				goods.Add(copy(o));
			if (auctions(npc))
				foreach (JsonObject lot in lots)
					if (number(lot, "npc", 0) == npc.kindId)
						goods.Add(copy(lot));
			JsonObject a = answer(200, null);
			a["list"] = goods;
			return a;
		}

		static List<object> goodsOf(JsonObject npcRow)
		{
			return npcRow != null && npcRow.ContainsKey("sellItem") && npcRow["sellItem"] is List<object> ? (List<object>)npcRow["sellItem"] : new List<object>();
		}

		/// <summary>
		/// nums of the item kindId from an NPC of the room of kind npcType that sells it, at the
		/// item table's price (gold when it has one, else silver): the money taken (onChange) and
		/// the items put on the bag's stack or a free cell. Answers result {result, index}: 1, else
		/// the error code (102 not sold here, 103 too little silver, 104 too little gold, 105 bag full).
		/// </summary>
		JsonObject buyItem(Session session, JsonObject msg)
		{
			SceneRoutes.Entity me = scene.entityOf(session);
			string why = SceneRoutes.cannotAct(me);
			if (why != null)
				return answer(0, why);
			long kindId = number(msg, "kindId", 0), nums = number(msg, "nums", 1);
			JsonObject row = scene.rowOf("item", kindId);
			if (row == null || nums <= 0 || !sold(me.roomId, number(msg, "npcType", 0), kindId))
				return bought(102, 0);
			long gold = number(row, "gold", 0) * nums, silver = gold > 0 ? 0 : number(row, "silver", 0) * nums;
			if (number(me.row, "silver", 0) < silver)
				return bought(103, 0);
			if (number(me.row, "gold", 0) < gold)
				return bought(104, 0);
			List<object> items = SceneRoutes.bagItems(me.row);
			JsonObject item = items.Find(o => text(o as JsonObject, "type") == "item" && number(o as JsonObject, "id", 0) == kindId) as JsonObject;
			if (item == null)
			{
				if (items.Count >= number((JsonObject)me.row["bag"], "itemCount", 20))
					return bought(105, 0);
				item = new JsonObject { { "key", SceneRoutes.freeIndex(items) }, { "id", kindId }, { "type", "item" }, { "count", 0L }, { "img", Convert.ToString(kindId) } };
				items.Add(item);
			}
			item["count"] = number(item, "count", 0) + nums;
			scene.give(me, "silver", -silver);
			scene.give(me, "gold", -gold);
			return bought(1, number(item, "key", 0));
		}

		bool sold(long roomId, long npcType, long kindId)
		{
			foreach (SceneRoutes.Entity e in scene.entitiesIn(roomId))
				if (e.type == "npc" && number(e.row, "kindType", -1) == npcType)
					foreach (object o in goodsOf(e.row))
						if (number(o as JsonObject, "id", 0) == kindId)
							return true;
			return false;
		}

		static JsonObject bought(int result, long index)
		{
			JsonObject a = answer(1, null);
			a["result"] = new JsonObject { { "result", result }, { "index", index } };
			return a;
		}

		/// <summary>gold for silver at the goldToSilver rate (onChange both): result 1, else 104 (too little gold).</summary>
		JsonObject convertGoldToSilver(Session session, JsonObject msg)
		{
			SceneRoutes.Entity me = scene.entityOf(session);
			if (me == null)
				return answer(500, "角色不存在");
			long gold = number(msg, "gold", 0);
			JsonObject a = answer(1, null);
			if (gold <= 0 || number(me.row, "gold", 0) < gold)
			{
				a["result"] = 104;
				return a;
			}
			scene.give(me, "gold", -gold);
			scene.give(me, "silver", gold * number(settings, "goldToSilver", 100));
			a["result"] = 1;
			return a;
		}

		/// <summary>
		/// One of the literate costs in silver raises the player's literate skill by the levels
		/// that cost gives: result {msg, skill}; too little silver: result {msg}.
		/// </summary>
		JsonObject learnLiterate(Session session, JsonObject msg)
		{
			SceneRoutes.Entity me = scene.entityOf(session);
			if (me == null)
				return answer(500, "角色不存在");
			long cost = number(msg, "cost", 0);
			JsonObject levels = settings.ContainsKey("literate") ? (JsonObject)settings["literate"] : new JsonObject();
			JsonObject result = new JsonObject();
			JsonObject a = answer(1, null);
			a["result"] = result;
			if (!levels.ContainsKey(Convert.ToString(cost)))
			{
				result["msg"] = "先生不教这个。";
				return a;
			}
			if (number(me.row, "silver", 0) < cost)
			{
				result["msg"] = "你的银两不够，学习需要" + cost + "两银子。";
				return a;
			}
			scene.give(me, "silver", -cost);
			JsonObject skill = (JsonObject)((JsonObject)((JsonObject)me.row["data"])["basicSkillMap"])["literate"];
			skill["level"] = number(skill, "level", 0) + number(levels, Convert.ToString(cost), 1);
			result["msg"] = "你花了" + cost + "两银子读书，读书识字提升到" + number(skill, "level", 0) + "级。";
			JsonObject learnt = (JsonObject)copy(skill);
			learnt["type"] = "literate";
			result["skill"] = learnt;
			return a;
		}

		/// <summary>The players sold to the NPC entityId's kind: result [{playerId, name, price, imgId}].</summary>
		JsonObject getSellPlayer(Session session, JsonObject msg)
		{
			SceneRoutes.Entity me, npc;
			JsonObject refused = scene.targetOf(session, msg, "entityId", out me, out npc, "npc");
			if (refused != null)
				return refused;
			List<object> result = new List<object>();
			foreach (KeyValuePair<long, long> kv in scene.soldTo)
			{
				JsonObject p = playerOf(kv.Key);
				if (kv.Value == npc.kindId && p != null)
					result.Add(new JsonObject { { "playerId", kv.Key }, { "name", text(p, "name") }, { "price", number(settings, "redeem", 0) }, { "imgId", text(p, "imgId") } });
			}
			JsonObject a = answer(200, null);
			a["result"] = result;
			return a;
		}

		/// <summary>The kept player with this entity id; null when none.</summary>
		JsonObject playerOf(long id)
		{
			foreach (JsonObject p in scene.login.players.Values)
				if (number(p, "entityId", 0) == id)
					return p;
			return null;
		}

		/// <summary>
		/// A player sold to the NPC's kind is redeemed for the redeem silver (onChange): code 1 and
		/// msg, the player told (onMatchMes); else 0 and msg.
		/// </summary>
		JsonObject redeemPlayer(Session session, JsonObject msg)
		{
			SceneRoutes.Entity me, npc;
			JsonObject refused = scene.targetOf(session, msg, "entityId", out me, out npc, "npc");
			if (refused != null)
				return refused;
			long id = number(msg, "playerId", 0), soldTo, price = number(settings, "redeem", 0);
			JsonObject p = playerOf(id);
			if (p == null || !scene.soldTo.TryGetValue(id, out soldTo) || soldTo != npc.kindId)
				return answer(0, "这里没有这个人。");
			if (number(me.row, "silver", 0) < price)
				return answer(0, "你的银两不够，赎人需要" + price + "两银子。");
			scene.give(me, "silver", -price);
			scene.soldTo.Remove(id);
			scene.pushPlayer(id, "onMatchMes", new JsonObject { { "msg", text(me.row, "name") + "花了" + price + "两银子把你赎了出来。" } });
			return answer(1, "你花了" + price + "两银子赎回了" + text(p, "name") + "。");
		}

		// ---- the auction ----

		static bool auctions(SceneRoutes.Entity npc)
		{
			return npc != null && npc.type == "npc" && list(npc.row, "acceptAction").Contains("entrust");
		}

		/// <summary>
		/// One of the item at bag index is put up at the auctioning NPC of the player's room, bids
		/// from minGold (at least the item's gold) and bought out at maxGold (not below minGold):
		/// taken from the bag (the client takes it itself), result 1; else msg.
		/// </summary>
		JsonObject auctionToNpc(Session session, JsonObject msg)
		{
			SceneRoutes.Entity me = scene.entityOf(session);
			string why = SceneRoutes.cannotAct(me);
			if (why != null)
				return answer(0, why);
			SceneRoutes.Entity npc = scene.entitiesIn(me.roomId).Find(auctions);
			if (npc == null)
				return answer(0, "这里没有寄卖行。");
			long index = number(msg, "index", 0), minGold = number(msg, "minGold", 0), maxGold = number(msg, "maxGold", 0);
			JsonObject item = SceneRoutes.bagItems(me.row).Find(o => number(o as JsonObject, "key", -1) == index) as JsonObject;
			JsonObject row = item != null && text(item, "type") == "item" ? scene.rowOf("item", number(item, "id", 0)) : null;
			if (row == null || number(row, "gold", 0) <= 0)
				return answer(0, "这件东西不能寄卖。");
			if (minGold < number(row, "gold", 0) || maxGold < minGold)
				return answer(0, "竞拍价格必须大于物品的价值，一口价不能低于竞拍价。");
			item["count"] = number(item, "count", 0) - 1;
			if (number(item, "count", 0) <= 0)
				SceneRoutes.bagItems(me.row).Remove(item);
			lots.Add(new JsonObject { { "id", nextLot++ }, { "playerId", me.id }, { "kindId", number(row, "id", 0) }, { "kindName", text(row, "name") }, { "minGold", minGold }, { "maxGold", maxGold }, { "curGold", minGold }, { "type", "item" }, { "kindType", text(row, "kind") }, { "npc", npc.kindId }, { "bidder", 0L } });
			JsonObject a = answer(1, null);
			a["result"] = 1;
			return a;
		}

		/// <summary>
		/// A bid of gold on lot id at the NPC npcId: it must beat the last bid (result 0), not be
		/// the seller's own lot (100) nor his who holds the top bid (99), and be paid (104). The
		/// gold is held (onChange) and the last bidder's given back. Result 1.
		/// </summary>
		JsonObject auctionItem(Session session, JsonObject msg)
		{
			SceneRoutes.Entity me;
			JsonObject lot;
			JsonObject refused = lotOf(session, msg, "id", out me, out lot);
			if (refused != null)
				return refused;
			long gold = number(msg, "gold", 0);
			if (number(lot, "bidder", 0) == me.id)
				return result(99);
			if (gold <= number(lot, "curGold", 0))
				return result(0);
			if (number(me.row, "gold", 0) < gold)
				return result(104);
			refund(lot);
			scene.give(me, "gold", -gold);
			lot["curGold"] = gold;
			lot["bidder"] = me.id;
			return result(1);
		}

		/// <summary>
		/// Lot auctionId bought out at its maxGold (104 without the gold): the last bidder's gold
		/// given back, the item into the buyer's bag (onAddItem), the gold less the 5% fee to the
		/// seller (onChange). Result 1.
		/// </summary>
		JsonObject buyItemforAuction(Session session, JsonObject msg)
		{
			SceneRoutes.Entity me;
			JsonObject lot;
			JsonObject refused = lotOf(session, msg, "auctionId", out me, out lot);
			if (refused != null)
				return refused;
			long price = number(lot, "maxGold", 0);
			if (number(me.row, "gold", 0) + (number(lot, "bidder", 0) == me.id ? number(lot, "curGold", 0) : 0) < price)
				return result(104);
			refund(lot);
			scene.give(me, "gold", -price);
			scene.addItem(me, number(lot, "kindId", 0));
			credit(number(lot, "playerId", 0), price - price * number(settings, "auctionFee", 5) / 100);
			lots.Remove(lot);
			return result(1);
		}

		/// <summary>The session's player and the lot msg's key names at the NPC npcId; null, else the answer (102 when gone, 100 his own).</summary>
		JsonObject lotOf(Session session, JsonObject msg, string key, out SceneRoutes.Entity me, out JsonObject lot)
		{
			me = scene.entityOf(session);
			long id = number(msg, key, 0);
			SceneRoutes.Entity npc = scene.entityOf(number(msg, "npcId", 0));
			lot = lots.Find(l => number(l, "id", 0) == id && npc != null && number(l, "npc", 0) == npc.kindId);
			if (me == null)
				return answer(500, "角色不存在");
			if (lot == null)
				return result(102);
			if (number(lot, "playerId", 0) == me.id)
				return result(100);
			return null;
		}

		/// <summary>The lot's top bidder gets his gold back.</summary>
		void refund(JsonObject lot)
		{
			if (number(lot, "bidder", 0) != 0)
				credit(number(lot, "bidder", 0), number(lot, "curGold", 0));
		}

		/// <summary>gold to the kept player with this entity id, pushed to him (onChange).</summary>
		void credit(long id, long gold)
		{
			JsonObject p = playerOf(id);
			if (p == null)
				return;
			p["gold"] = number(p, "gold", 0) + gold;
			scene.pushPlayer(id, "onChange", SceneRoutes.change(id, "gold", number(p, "gold", 0)));
		}

		static JsonObject result(int r)
		{
			JsonObject a = answer(1, null);
			a["result"] = r;
			return a;
		}

		/// <summary>The product table's products.</summary>
		JsonObject getProducts(Session session, JsonObject msg)
		{
			JsonObject a = answer(200, null);
			a["products"] = copy(((JsonObject)((JsonObject)scene.login.data["tables"])["product"])["products"]);
			return a;
		}
	}
}
