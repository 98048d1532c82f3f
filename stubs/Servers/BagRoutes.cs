// Plain stand-in for the game server's bag and equipment routes: using, dropping, selling and
// arranging what is in the bag, unlocking its cells, putting equipment on and taking it off,
// strengthening, forging and recasting a piece, setting gems in its holes and combining gems.
// What each player has is kept in his player object (as LoginRoutes keeps it): the bag's cells,
// how many are unlocked and what is in them (bag), the pieces he owns with their strengthen
// level, quality, holes and gems (equip), the pieces worn (equipments), their totals (equipProp),
// silver and gold. Prices come from the item and equipment tables, rates and costs from the bag
// settings of data/tables.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJson;
using static Stubs.Servers.LoginRoutes;

namespace Stubs.Servers
{
	/// <summary>
	/// The bag and equipment routes of one GameServer: <c>BagRoutes.register(server)</c>, after
	/// SceneRoutes.register, adds them to its handlers, and <c>BagRoutes.of(server)</c> gives them
	/// back. Handlers run under the server's sync.
	/// </summary>
	public class BagRoutes
	{
		/// <summary>The qualities, lowest first: forging raises a piece one step.</summary>
		static readonly string[] colors = { "white", "green", "blue", "purple", "orange" };
		static readonly string[] restores = { "hp", "np", "jp" };
		static readonly string[] restoreNames = { "气血", "内力", "体力" };

		private static readonly Dictionary<GameServer, BagRoutes> registered = new Dictionary<GameServer, BagRoutes>();

		public readonly GameServer server;
		public readonly LoginRoutes login;
		public readonly SceneRoutes scene;
		/// <summary>The bag settings of tables.json (strengthRate and the costs); tests may change them under the server's sync.</summary>
		public readonly JsonObject settings;
		private readonly Random random = new Random();
		private long nextEquipId = 100001;

		public static BagRoutes register(GameServer server)
		{
			BagRoutes routes = new BagRoutes(server, SceneRoutes.of(server));
			lock (registered)
				registered[server] = routes;
			return routes;
		}

		public static BagRoutes of(GameServer server)
		{
			BagRoutes routes;
			lock (registered)
				return registered.TryGetValue(server, out routes) ? routes : null;
		}

		private BagRoutes(GameServer server, SceneRoutes scene)
		{
			this.server = server;
			this.scene = scene;
			login = scene.login;
			settings = login.data.ContainsKey("bag") ? (JsonObject)login.data["bag"] : new JsonObject();
			server.handlers["area.playerHandler.useItem"] = (s, m) => acting(s, m, useItem);
			server.handlers["area.playerHandler.dropItem"] = (s, m) => acting(s, m, dropItem);
			server.handlers["area.playerHandler.sellItem"] = (s, m) => acting(s, m, sellItem);
			server.handlers["area.playerHandler.arrangeBag"] = (s, m) => acting(s, m, arrangeBag);
			server.handlers["area.playerHandler.unlockBag"] = (s, m) => acting(s, m, unlockBag);
			server.handlers["area.playerHandler.getAreaKeyValue"] = getAreaKeyValue;
			server.handlers["area.equipHandler.equip"] = (s, m) => acting(s, m, equip);
			server.handlers["area.equipHandler.unEquip"] = (s, m) => acting(s, m, unEquip);
			server.handlers["area.equipHandler.getData"] = (s, m) => onPiece(s, m, getData);
			server.handlers["area.equipHandler.strengthenEquip"] = (s, m) => onPiece(s, m, strengthenEquip);
			server.handlers["area.equipHandler.forgeEquip"] = (s, m) => onPiece(s, m, forgeEquip);
			server.handlers["area.equipHandler.recastEquip"] = (s, m) => onPiece(s, m, recastEquip);
			server.handlers["area.equipHandler.setEquipHole"] = (s, m) => onPiece(s, m, setEquipHole);
			server.handlers["area.equipHandler.convertGem"] = (s, m) => acting(s, m, convertGem);
		}

		/// <summary>
		/// A new piece of the equipment kind into the player's bag, white pieces with one empty
		/// hole and more for a better quality (the holes setting): onSetEquip {result:{newIndex,
		/// item}}. Nothing when the kind is unknown or the bag is full.
		/// </summary>
		internal void addEquip(SceneRoutes.Entity me, long kindId)
		{
			JsonObject row = scene.rowOf("equipment", kindId);
			List<object> items = SceneRoutes.bagItems(me.row);
			if (row == null || items.Count >= number((JsonObject)me.row["bag"], "itemCount", 20))
				return;
			JsonObject piece = new JsonObject();
			piece["id"] = nextEquipId++;
			piece["playerId"] = me.id;
			piece["kindId"] = kindId;
			piece["color"] = text(row, "color");
			piece["level"] = 0;
			piece["propValue"] = 0;
			piece["propType"] = props(text(row, "property")).Keys.FirstOrDefault() ?? string.Empty;
			addHoles(piece);
			pieces(me.row).Add(piece);
			JsonObject item = new JsonObject();
			item["key"] = SceneRoutes.freeIndex(items);
			item["id"] = piece["id"];
			item["type"] = "equipment";
			item["count"] = 1;
			items.Add(item);
			JsonObject result = new JsonObject();
			result["newIndex"] = item["key"];
			result["item"] = copy(piece);
			JsonObject set = new JsonObject();
			set["result"] = result;
			scene.pushPlayer(me.id, "onSetEquip", set);
		}

		// ---- the bag ----

		/// <summary>
		/// The item at bag index is used: a medicine restores hp and np (percent of the maximum)
		/// and jp (points) as its row says (onChange); a box gives what its row holds (items:
		/// onAddItem, equipments: onSetEquip). One is taken out (the client takes it itself). Code
		/// 1 and msg; else a code and msg.
		/// </summary>
		JsonObject useItem(SceneRoutes.Entity me, JsonObject msg)
		{
			JsonObject item = bagItem(me.row, number(msg, "index", -1));
			JsonObject row = item != null && text(item, "type") == "item" ? scene.rowOf("item", number(item, "id", 0)) : null;
			if (row == null)
				return answer(102, "你的背包里没有这件物品。");
			string name = text(row, "name");
			if (text(row, "kind") == "box")
			{
				foreach (object id in list(row, "items"))
					scene.addItem(me, Convert.ToInt64(id));
				foreach (object id in list(row, "equipments"))
					addEquip(me, Convert.ToInt64(id));
				take(me.row, item, 1);
				return answer(1, "你打开了" + name + "。");
			}
			if (text(row, "kind") != "medicine")
				return answer(0, name + "不能直接使用。");
			List<string> said = new List<string>();
			for (int i = 0; i < restores.Length; i++)
			{
				string key = restores[i];
				long max = number(me.row, "max" + char.ToUpper(key[0]) + key.Substring(1), 0);
				long gain = key == "jp" ? number(row, key, 0) : max * number(row, key, 0) / 100;
				gain = Math.Min(gain, max - number(me.row, key, 0));
				if (gain <= 0)
					continue;
				scene.give(me, key, gain);
				said.Add(restoreNames[i] + gain + "点");
			}
			take(me.row, item, 1);
			return answer(1, "你服用了" + name + (said.Count > 0 ? "，恢复了" + string.Join("、", said) : string.Empty) + "。");
		}

		/// <summary>
		/// The body at bag index is put down in the player's room (a mob with no room back in its
		/// own): the room gets onAddEntities {reason:{action:"drop", attackerId}}; it wakes when
		/// its time is up. The client takes it out of the bag itself. Code 1 and msg; else 102.
		/// </summary>
		JsonObject dropItem(SceneRoutes.Entity me, JsonObject msg)
		{
			JsonObject item = bagItem(me.row, number(msg, "index", -1));
			if (item == null || !SceneRoutes.isBody(item))
				return answer(102, "你背上没有这个人。");
			SceneRoutes.bagItems(me.row).Remove(item);
			SceneRoutes.Entity body = scene.entityOf(number(item, "entityId", 0));
			if (body != null)
			{
				body.carrier = 0;
				body.roomId = me.roomId != 0 ? me.roomId : body.homeRoomId;
				JsonObject add = SceneRoutes.added(body.type, scene.view(body), "drop");
				((JsonObject)add["reason"])["attackerId"] = me.id;
				scene.pushRoom(body.roomId, "onAddEntities", add, 0);
			}
			return answer(1, "你把" + text(item, "name") + "从背上放了下来。");
		}

		/// <summary>
		/// nums of what is at bag index are sold: a gold-priced thing for fifty silver a gold, any
		/// other for half its silver (onChange). The client takes them out itself. Code 1 and msg;
		/// else a code and msg.
		/// </summary>
		JsonObject sellItem(SceneRoutes.Entity me, JsonObject msg)
		{
			JsonObject item = bagItem(me.row, number(msg, "index", -1));
			if (item == null)
				return answer(102, "你的背包里没有这件物品。");
			long nums = number(msg, "nums", 1);
			JsonObject row = rowOf(me.row, item);
			long gold = number(row, "gold", 0), silver = number(row, "silver", 0);
			if (row == null || (gold <= 0 && silver <= 0))
				return answer(0, "这件东西卖不出去。");
			if (nums < 1 || nums > number(item, "count", 0))
				return answer(0, "你的物品数不够。");
			long price = gold > 0 ? gold * 50 * nums : silver * nums / 2;
			take(me.row, item, nums);
			scene.give(me, "silver", price);
			return answer(1, "你卖出了" + text(row, "name") + "，得到" + price + "两银子。");
		}

		/// <summary>
		/// The bag's stacks of one item merged, equipment first, then items, then bodies, each by
		/// id, keyed anew from 1. Code 1 and items (the bag).
		/// </summary>
		JsonObject arrangeBag(SceneRoutes.Entity me, JsonObject msg)
		{
			List<object> items = SceneRoutes.bagItems(me.row);
			List<JsonObject> merged = new List<JsonObject>();
			foreach (JsonObject item in items)
			{
				JsonObject stack = text(item, "type") != "item" ? null : merged.Find(o => text(o, "type") == "item" && number(o, "id", 0) == number(item, "id", 0));
				if (stack != null)
					stack["count"] = number(stack, "count", 0) + number(item, "count", 0);
				else
					merged.Add(item);
			}
			string[] order = { "equipment", "item" };
			items.Clear();
			foreach (JsonObject item in merged.OrderBy(o => (uint)Array.IndexOf(order, text(o, "type"))).ThenBy(o => number(o, "id", 0)))
			{
				item["key"] = items.Count + 1;
				items.Add(item);
			}
			JsonObject a = answer(1, null);
			a["items"] = copy(me.row["bag"]);
			return a;
		}

		/// <summary>
		/// One more bag cell, up to totalBagCount: the n-th past the first twenty costs n times
		/// unlockCost silver (as the client tells the player), too little is refused. Code 1 and
		/// result, saying 成功 when unlocked.
		/// </summary>
		JsonObject unlockBag(SceneRoutes.Entity me, JsonObject msg)
		{
			JsonObject bag = (JsonObject)me.row["bag"];
			long count = number(bag, "itemCount", 20);
			long cost = (count - 19) * number(settings, "unlockCost", 1000);
			JsonObject a = answer(1, null);
			if (count >= number(login.data, "totalBagCount", 30))
				a["result"] = "背包的格子已经全部解锁了。";
			else if (number(me.row, "silver", 0) < cost)
				a["result"] = "你的银两不够，解锁这一格需要" + cost + "两银子。";
			else
			{
				scene.give(me, "silver", -cost);
				bag["itemCount"] = count + 1;
				a["result"] = "解锁成功，花去" + cost + "两银子。";
			}
			return a;
		}

		/// <summary>The bag setting named key (strengthRate) as value.</summary>
		JsonObject getAreaKeyValue(Session session, JsonObject msg)
		{
			JsonObject a = answer(1, null);
			a["value"] = number(settings, text(msg, "key"), 0);
			return a;
		}

		// ---- equipment ----

		/// <summary>
		/// The piece at bag index is put on in its kind's place; the one worn there goes to that
		/// bag index. onSetTotalAttackAndDefence; code 1, status true and bagIndex (the client
		/// moves them itself); else status false.
		/// </summary>
		JsonObject equip(SceneRoutes.Entity me, JsonObject msg)
		{
			long index = number(msg, "index", -1);
			JsonObject item = bagItem(me.row, index);
			JsonObject piece = item != null && text(item, "type") == "equipment" ? pieceOf(me.row, number(item, "id", 0)) : null;
			if (piece == null)
				return status(106, false);
			string kind = text(scene.rowOf("equipment", number(piece, "kindId", 0)), "kind");
			JsonObject worn = (JsonObject)me.row["equipments"];
			long old = number(worn, kind, 0);
			worn[kind] = piece["id"];
			if (old != 0)
				item["id"] = old;
			else
				SceneRoutes.bagItems(me.row).Remove(item);
			totals(me);
			JsonObject a = status(1, true);
			a["bagIndex"] = index;
			return a;
		}

		/// <summary>
		/// The piece worn in kind's place goes into the bag at a free index.
		/// onSetTotalAttackAndDefence; code 1, status true and bagIndex; else status false.
		/// </summary>
		JsonObject unEquip(SceneRoutes.Entity me, JsonObject msg)
		{
			JsonObject worn = (JsonObject)me.row["equipments"];
			string kind = text(msg, "kind");
			List<object> items = SceneRoutes.bagItems(me.row);
			if (number(worn, kind, 0) == 0)
				return status(106, false);
			if (items.Count >= number((JsonObject)me.row["bag"], "itemCount", 20))
				return status(105, false);
			JsonObject item = new JsonObject();
			item["key"] = SceneRoutes.freeIndex(items);
			item["id"] = worn[kind];
			item["type"] = "equipment";
			item["count"] = 1;
			items.Add(item);
			worn[kind] = 0;
			totals(me);
			JsonObject a = status(1, true);
			a["bagIndex"] = item["key"];
			return a;
		}

		/// <summary>
		/// type 4: the silver the next strengthen costs; 6: what forging takes ({id: the
		/// picture, item: {id, count}: the element}); 3: the gold a recast costs with lockedNums
		/// holes locked. Code 1 and result.
		/// </summary>
		JsonObject getData(SceneRoutes.Entity me, JsonObject piece, JsonObject msg)
		{
			JsonObject a = answer(1, null);
			long type = number(msg, "type", 0);
			if (type == 4)
				a["result"] = strengthenCost(piece);
			else if (type == 3)
				a["result"] = number(settings, "recastCost", 1) * (number(msg, "lockedNums", 0) + 1);
			else if (type == 6)
			{
				JsonObject forge = (JsonObject)settings["forge"];
				JsonObject element = new JsonObject();
				element["id"] = forge["element"];
				element["count"] = forge["count"];
				JsonObject result = new JsonObject();
				result["id"] = forge["picture"];
				result["item"] = element;
				a["result"] = result;
			}
			return a;
		}

		/// <summary>
		/// The silver getData says is taken (too little: 103); the piece's level rises by one and
		/// its value by strengthenProp as often as strengthRate (percent) says, else result 0.
		/// onChange, onSetEquip; result 1, 0, 103, or 107 past maxLevel.
		/// </summary>
		JsonObject strengthenEquip(SceneRoutes.Entity me, JsonObject piece, JsonObject msg)
		{
			long cost = strengthenCost(piece);
			if (number(piece, "level", 0) >= number(settings, "maxLevel", 10))
				return result(107);
			if (number(me.row, "silver", 0) < cost)
				return result(103);
			scene.give(me, "silver", -cost);
			if (random.Next(100) >= number(settings, "strengthRate", 100))
				return result(0);
			piece["level"] = number(piece, "level", 0) + 1;
			piece["propValue"] = number(piece, "propValue", 0) + number(settings, "strengthenProp", 1);
			changed(me, piece);
			return result(1);
		}

		/// <summary>
		/// The picture and the elements getData names are taken (onRemoveItem; too few: 101) and
		/// the piece goes one quality up, its value up by the forge's prop, with the holes of its
		/// new quality. onSetEquip; result 1, 101, or 53 for an orange piece.
		/// </summary>
		JsonObject forgeEquip(SceneRoutes.Entity me, JsonObject piece, JsonObject msg)
		{
			JsonObject forge = (JsonObject)settings["forge"];
			int quality = Array.IndexOf(colors, text(piece, "color"));
			if (quality >= colors.Length - 1)
				return result(53);
			long picture = number(forge, "picture", 0), element = number(forge, "element", 0), count = number(forge, "count", 1);
			if (countOf(me.row, picture) < 1 || countOf(me.row, element) < count)
				return result(101);
			takeItems(me, picture, 1);
			takeItems(me, element, count);
			piece["color"] = colors[quality + 1];
			piece["propValue"] = number(piece, "propValue", 0) + number(forge, "prop", 0);
			addHoles(piece);
			changed(me, piece);
			return result(1);
		}

		/// <summary>
		/// Each hole holding a gem and not in locked gets a new prop: one of recastProps, up to
		/// the gem's value. The gold getData says is taken (too little: 104). onChange, onSetEquip;
		/// result 1, 104, or 0 when no gem is left to recast.
		/// </summary>
		JsonObject recastEquip(SceneRoutes.Entity me, JsonObject piece, JsonObject msg)
		{
			List<long> locked = new List<long>();
			if (msg.ContainsKey("locked") && msg["locked"] is IEnumerable)
				foreach (object o in msg["locked"] is JsonObject ? ((JsonObject)msg["locked"]).Values : (IEnumerable)msg["locked"])
					locked.Add(Convert.ToInt64(o));
			long cost = number(settings, "recastCost", 1) * (locked.Count + 1);
			List<JsonObject> holes = new List<JsonObject>();
			for (int i = 1; i <= 4; i++)
				if (!locked.Contains(i) && piece.ContainsKey("hole" + i) && text((JsonObject)piece["hole" + i], "color").Length > 0)
					holes.Add((JsonObject)piece["hole" + i]);
			if (holes.Count == 0)
				return result(0);
			if (number(me.row, "gold", 0) < cost)
				return result(104);
			scene.give(me, "gold", -cost);
			List<object> keys = list(settings, "recastProps");
			foreach (JsonObject hole in holes)
				hole["prop"] = prop(Convert.ToString(keys[random.Next(keys.Count)]), 1 + random.Next((int)gemValue(text(hole, "color"))));
			changed(me, piece);
			return result(1);
		}

		/// <summary>
		/// The gem at bag index bagIndex goes into the piece's hole locIndex (one it has), over
		/// what was there: the hole takes the gem's colour and adds its value (the gems setting)
		/// to the piece's own prop. onRemoveItem, onSetEquip; result 1, 102 (no such gem) or 0 (no
		/// such hole).
		/// </summary>
		JsonObject setEquipHole(SceneRoutes.Entity me, JsonObject piece, JsonObject msg)
		{
			JsonObject gem = bagItem(me.row, number(msg, "bagIndex", -1));
			JsonObject row = gem != null && text(gem, "type") == "item" ? scene.rowOf("item", number(gem, "id", 0)) : null;
			if (row == null || text(row, "kind") != "gem")
				return result(102);
			string hole = "hole" + number(msg, "locIndex", 0);
			if (!piece.ContainsKey(hole) || piece[hole] == null)
				return result(0);
			takeItems(me, number(gem, "id", 0), 1);
			JsonObject set = new JsonObject();
			set["color"] = text(row, "color");
			set["locked"] = false;
			set["prop"] = prop(text(piece, "propType"), gemValue(text(row, "color")));
			piece[hole] = set;
			changed(me, piece);
			return result(1);
		}

		/// <summary>
		/// nums gems of id become one gem of the next quality (id + 1): onRemoveItem, onAddItem.
		/// Code 1 and result {result}: 1, 102 (too few) or 0 (no better gem).
		/// </summary>
		JsonObject convertGem(SceneRoutes.Entity me, JsonObject msg)
		{
			long id = number(msg, "id", 0), nums = number(msg, "nums", 5);
			JsonObject next = scene.rowOf("item", id + 1);
			int r = 1;
			if (countOf(me.row, id) < nums || nums < 1)
				r = 102;
			else if (next == null || text(next, "kind") != "gem")
				r = 0;
			else
			{
				takeItems(me, id, nums);
				scene.addItem(me, id + 1);
			}
			JsonObject a = answer(1, null);
			a["result"] = result(r);
			return a;
		}

		// ---- helpers ----

		/// <summary>Runs route for the session's player; 500 before he has one.</summary>
		JsonObject acting(Session session, JsonObject msg, Func<SceneRoutes.Entity, JsonObject, JsonObject> route)
		{
			SceneRoutes.Entity me = scene.entityOf(session);
			return me == null ? answer(500, "角色不存在") : route(me, msg);
		}

		/// <summary>
		/// Runs route on the piece msg names: the one worn in kind's place, else the one at bag
		/// index; result 106 when there is none.
		/// </summary>
		JsonObject onPiece(Session session, JsonObject msg, Func<SceneRoutes.Entity, JsonObject, JsonObject, JsonObject> route)
		{
			return acting(session, msg, (me, m) => {
				long id;
				if (text(m, "kind").Length > 0)
					id = number((JsonObject)me.row["equipments"], text(m, "kind"), 0);
				else
				{
					JsonObject item = bagItem(me.row, number(m, "index", -1));
					id = item != null && text(item, "type") == "equipment" ? number(item, "id", 0) : 0;
				}
				JsonObject piece = pieceOf(me.row, id);
				return piece == null ? result(106) : route(me, piece, m);
			});
		}

		static JsonObject result(int r)
		{
			JsonObject a = answer(1, null);
			a["result"] = r;
			return a;
		}

		static JsonObject status(int code, bool ok)
		{
			JsonObject a = answer(code, null);
			a["status"] = ok;
			return a;
		}

		long strengthenCost(JsonObject piece)
		{
			return number(settings, "strengthenCost", 100) * (number(piece, "level", 0) + 1);
		}

		long gemValue(string color)
		{
			return number((JsonObject)settings["gems"], color, 1);
		}

		/// <summary>The piece gets the empty holes its quality has (the holes setting) and keeps those it has.</summary>
		void addHoles(JsonObject piece)
		{
			for (int i = 1; i <= number((JsonObject)settings["holes"], text(piece, "color"), 1); i++)
			{
				if (piece.ContainsKey("hole" + i))
					continue;
				JsonObject hole = new JsonObject();
				hole["color"] = string.Empty;
				hole["locked"] = false;
				hole["prop"] = string.Empty;
				piece["hole" + i] = hole;
			}
		}

		/// <summary>
		/// The piece's new figures to its owner: onSetEquip {result:{kind, item}} for a piece
		/// worn (and its totals), {result:{oldIndex, item}} for one in the bag.
		/// </summary>
		void changed(SceneRoutes.Entity me, JsonObject piece)
		{
			JsonObject result = new JsonObject();
			result["item"] = copy(piece);
			string kind = ((JsonObject)me.row["equipments"]).FirstOrDefault(kv => Convert.ToInt64(kv.Value) == number(piece, "id", 0)).Key;
			if (kind != null)
				result["kind"] = kind;
			else
				foreach (JsonObject item in SceneRoutes.bagItems(me.row))
					if (text(item, "type") == "equipment" && number(item, "id", 0) == number(piece, "id", 0))
						result["oldIndex"] = item["key"];
			JsonObject set = new JsonObject();
			set["result"] = result;
			scene.pushPlayer(me.id, "onSetEquip", set);
			if (kind != null)
				totals(me);
		}

		/// <summary>
		/// The player's equipProp anew from what he wears (each piece's row property, its own
		/// value and its gems), pushed as onSetTotalAttackAndDefence {equipProp}.
		/// </summary>
		void totals(SceneRoutes.Entity me)
		{
			JsonObject total = (JsonObject)me.row["equipProp"];
			foreach (string key in total.Keys.ToList())
				total[key] = 0L;
			foreach (KeyValuePair<string, object> worn in (JsonObject)me.row["equipments"])
			{
				JsonObject piece = pieceOf(me.row, Convert.ToInt64(worn.Value));
				if (piece == null)
					continue;
				List<JsonObject> parts = new List<JsonObject> { props(text(scene.rowOf("equipment", number(piece, "kindId", 0)), "property")), props(prop(text(piece, "propType"), number(piece, "propValue", 0))) };
				for (int i = 1; i <= 4; i++)
					if (piece.ContainsKey("hole" + i) && piece["hole" + i] != null)
						parts.Add(props(text((JsonObject)piece["hole" + i], "prop")));
				foreach (JsonObject part in parts)
					foreach (KeyValuePair<string, object> kv in part)
						total[kv.Key] = number(total, kv.Key, 0) + Convert.ToInt64(kv.Value);
			}
			JsonObject push = new JsonObject();
			push["equipProp"] = copy(total);
			scene.pushPlayer(me.id, "onSetTotalAttackAndDefence", push);
		}

		/// <summary>A prop as the client reads it: {"key":value}.</summary>
		static string prop(string key, long value)
		{
			return key.Length == 0 ? string.Empty : "{\"" + key + "\":" + value + "}";
		}

		static JsonObject props(string text)
		{
			return text.Trim().StartsWith("{") ? (JsonObject)global::SimpleJson.SimpleJson.DeserializeObject(text) : new JsonObject();
		}

		static JsonObject bagItem(JsonObject player, long key)
		{
			foreach (JsonObject item in SceneRoutes.bagItems(player))
				if (number(item, "key", 0) == key)
					return item;
			return null;
		}

		/// <summary>The player's own pieces (equip), made when missing.</summary>
		static List<object> pieces(JsonObject player)
		{
			if (!(player.ContainsKey("equip") && player["equip"] is List<object>))
				player["equip"] = list(player, "equip");
			return (List<object>)player["equip"];
		}

		static JsonObject pieceOf(JsonObject player, long id)
		{
			foreach (JsonObject piece in pieces(player))
				if (number(piece, "id", 0) == id && id != 0)
					return piece;
			return null;
		}

		/// <summary>The row of the item table, or for equipment of the equipment table, of a bag entry.</summary>
		JsonObject rowOf(JsonObject player, JsonObject item)
		{
			if (text(item, "type") == "equipment")
				return scene.rowOf("equipment", number(pieceOf(player, number(item, "id", 0)), "kindId", 0));
			return text(item, "type") == "item" ? scene.rowOf("item", number(item, "id", 0)) : null;
		}

		static long countOf(JsonObject player, long id)
		{
			long n = 0;
			foreach (JsonObject item in SceneRoutes.bagItems(player))
				if (text(item, "type") == "item" && number(item, "id", 0) == id)
					n += number(item, "count", 0);
			return n;
		}

		/// <summary>n out of the bag entry, which goes when none is left (a piece sold with it).</summary>
		static void take(JsonObject player, JsonObject item, long n)
		{
			item["count"] = number(item, "count", 0) - n;
			if (number(item, "count", 0) > 0)
				return;
			SceneRoutes.bagItems(player).Remove(item);
			if (text(item, "type") == "equipment")
				pieces(player).Remove(pieceOf(player, number(item, "id", 0)));
		}

		/// <summary>n of the item out of the player's stacks, pushed as onRemoveItem {removed:[{index, removedCount}]}.</summary>
		void takeItems(SceneRoutes.Entity me, long id, long n)
		{
			List<object> removed = new List<object>();
			foreach (JsonObject item in SceneRoutes.bagItems(me.row).ToList())
			{
				if (n == 0 || text(item, "type") != "item" || number(item, "id", 0) != id)
					continue;
				long some = Math.Min(n, number(item, "count", 0));
				JsonObject r = new JsonObject();
				r["index"] = item["key"];
				r["removedCount"] = some;
				removed.Add(r);
				take(me.row, item, some);
				n -= some;
			}
			JsonObject push = new JsonObject();
			push["removed"] = removed;
			scene.pushPlayer(me.id, "onRemoveItem", push);
		}
	}
}
