// Plain stand-in for the game server's login path: the gateway's third-party token check, the
// connector's entry and role routes, the time sync, and the area routes the login scene calls
// (role update, scene entry, area change, the game data tables, binding a guest to an account
// name, gift codes). What the client sent (players, names, activation and gift codes, which
// session is whose) is kept per server in memory; the data tables, the sect list, a new player,
// the world map and the codes come from data/tables.json beside the server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using SimpleJson;

namespace Stubs.Servers
{
	/// <summary>
	/// The login routes of one GameServer: <c>LoginRoutes.register(server, account)</c> adds them to
	/// its handlers, and <c>LoginRoutes.of(server)</c> gives them back (other routes can read the
	/// players from there). The account server is the one whose tokens the client brings; without
	/// one, bindUser refuses. Handlers run under the server's sync, so the state here needs no locks.
	/// </summary>
	public class LoginRoutes
	{
		/// <summary>The tables loadResource sends, in the order the client reads them.</summary>
		public static readonly string[] tableNames = { "emoted", "item", "equipment", "character", "npc", "perform", "fightskill", "say", "kungfu", "product" };

		private static readonly Dictionary<GameServer, LoginRoutes> registered = new Dictionary<GameServer, LoginRoutes>();

		public readonly GameServer server;
		/// <summary>The account service bindUser adds names to; null when none was given.</summary>
		public readonly AccountServer account;
		/// <summary>The contents of tables.json: versions, tables, menpai, player, world, activateCodes, names.</summary>
		public readonly JsonObject data;
		/// <summary>Each uid's player, shaped as the client reads "player".</summary>
		public readonly Dictionary<string, JsonObject> players = new Dictionary<string, JsonObject>();
		/// <summary>The third-party tokens verifyThirdToken accepted, and the uid each became.</summary>
		public readonly Dictionary<string, string> thirdTokens = new Dictionary<string, string>();
		/// <summary>Activation codes not used yet.</summary>
		public readonly HashSet<string> activateCodes = new HashSet<string>();
		/// <summary>Used activation codes and the uid that used each.</summary>
		public readonly Dictionary<string, string> usedCodes = new Dictionary<string, string>();
		/// <summary>The gift codes of tables.json by code: what each gives (silver, gold).</summary>
		public readonly Dictionary<string, JsonObject> giftCodes = new Dictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
		/// <summary>Each gift code taken and the ids of the players that took it.</summary>
		public readonly Dictionary<string, HashSet<long>> usedGifts = new Dictionary<string, HashSet<long>>(StringComparer.OrdinalIgnoreCase);
		/// <summary>When set, an account needs an activation code before it may create a player (entry answers 1004).</summary>
		public bool requireActivation;

		private readonly Dictionary<Session, string> sessionUids = new Dictionary<Session, string>();
		private readonly Random random = new Random();
		private int nextPlayerId = 10001;

		/// <summary>
		/// Adds the login routes to server, with account as the account service whose tokens the
		/// client brings (bindUser adds names there), and the data of tables.json.
		/// </summary>
		public static LoginRoutes register(GameServer server, AccountServer account)
		{
			LoginRoutes routes = new LoginRoutes(server, account, load(Path.Combine(AppContext.BaseDirectory, "Servers", "data", "tables.json")));
			lock (registered)
				registered[server] = routes;
			return routes;
		}

		/// <summary>The login routes registered on server; null when none.</summary>
		public static LoginRoutes of(GameServer server)
		{
			LoginRoutes routes;
			lock (registered)
				return registered.TryGetValue(server, out routes) ? routes : null;
		}

		private LoginRoutes(GameServer server, AccountServer account, JsonObject data)
		{
			this.server = server;
			this.account = account;
			this.data = data;
			foreach (object code in list(data, "activateCodes"))
				activateCodes.Add(Convert.ToString(code));
			foreach (object o in list(data, "giftCodes"))
			{
				JsonObject gift = o as JsonObject;
				if (gift != null && text(gift, "code").Length > 0)
					giftCodes[text(gift, "code")] = gift;
			}
			server.handlers["gateway.gatewayHandler.verifyThirdToken"] = verifyThirdToken;
			server.handlers["connector.entryHandler.entry"] = entry;
			server.handlers["connector.roleHandler.checkPlayerName"] = checkPlayerName;
			server.handlers["connector.roleHandler.createPlayerName"] = createPlayerName;
			server.handlers["connector.roleHandler.createPlayer"] = createPlayer;
			server.handlers["connector.roleHandler.activateCode"] = activateCode;
			server.handlers["connector.timeSyncHandler.timeSync"] = timeSync;
			server.handlers["area.playerHandler.updateRole"] = updateRole;
			server.handlers["area.playerHandler.enterScene"] = enterScene;
			server.handlers["area.playerHandler.bindUser"] = bindUser;
			server.handlers["area.playerHandler.getGiftBox"] = getGiftBox;
			server.handlers["area.sceneHandler.changeArea"] = changeArea;
			server.handlers["area.resourceHandler.loadResource"] = loadResource;
		}

		/// <summary>The uid the session entered with; null before entry.</summary>
		public string uidOf(Session session)
		{
			string uid;
			return session != null && sessionUids.TryGetValue(session, out uid) ? uid : null;
		}

		/// <summary>The open session bound to uid; null when none.</summary>
		public Session sessionOf(string uid)
		{
			HashSet<Session> open = new HashSet<Session>(server.sessions);
			foreach (KeyValuePair<Session, string> kv in sessionUids)
				if (kv.Value == uid && open.Contains(kv.Key))
					return kv.Key;
			return null;
		}

		/// <summary>The player of the session's uid (the kept object itself); null when none.</summary>
		public JsonObject playerOf(Session session)
		{
			string uid = uidOf(session);
			JsonObject player;
			return uid != null && players.TryGetValue(uid, out player) ? player : null;
		}

		/// <summary>The world map's area with this id; null when none.</summary>
		public JsonObject areaOf(long id)
		{
			foreach (object o in list(data, "world"))
			{
				JsonObject area = o as JsonObject;
				if (area != null && number(area, "id", -1) == id)
					return area;
			}
			return null;
		}

		/// <summary>The sect with this id; null when none.</summary>
		public JsonObject menpaiOf(long id)
		{
			foreach (object o in list(data, "menpai"))
			{
				JsonObject m = o as JsonObject;
				if (m != null && number(m, "id", -1) == id)
					return m;
			}
			return null;
		}

		/// <summary>Whether a player of this server has the name.</summary>
		public bool nameTaken(string name)
		{
			foreach (JsonObject p in players.Values)
				if (text(p, "name") == name)
					return true;
			return false;
		}

		// ---- gateway ----

		/// <summary>
		/// A channel's token (UC, PP) stands for a user of that channel: the uid is the channel and
		/// the token. Answers code 1 and uid, else msg.
		/// </summary>
		JsonObject verifyThirdToken(Session session, JsonObject msg)
		{
			string token = text(msg, "token");
			if (token.Length == 0)
				return answer(0, "无效的登录凭证");
			string channel = text(msg, "qudao");
			int dot = channel.IndexOf('.');
			if (dot >= 0)
				channel = channel.Substring(0, dot);
			string uid;
			if (!thirdTokens.TryGetValue(token, out uid))
			{
				uid = (channel.Length > 0 ? channel : "uc") + "_" + token;
				thirdTokens[token] = uid;
			}
			JsonObject a = answer(1, null);
			a["uid"] = uid;
			return a;
		}

		// ---- connector ----

		/// <summary>
		/// Binds the session to the token's uid (an earlier session of that uid is kicked). A new
		/// account gets the sect list; a known one its player, the bag size and the sect list.
		/// </summary>
		JsonObject entry(Session session, JsonObject msg)
		{
			string token = text(msg, "token");
			string uid = Tokens.uidOf(token);
			if (uid == null)
				thirdTokens.TryGetValue(token, out uid);
			if (uid == null)
				return answer(500, "登录已失效，请重新登录");
			bind(session, uid);
			JsonObject a = answer(200, null);
			a["menpai"] = copy(data["menpai"]);
			JsonObject player;
			if (players.TryGetValue(uid, out player))
			{
				a["player"] = copy(player);
				a["totalBagCount"] = number(data, "totalBagCount", 30);
			}
			else if (requireActivation && !usedCodes.ContainsValue(uid))
			{
				a["code"] = 1004;
			}
			return a;
		}

		/// <summary>200 when the name is free, else 0 and msg.</summary>
		JsonObject checkPlayerName(Session session, JsonObject msg)
		{
			string name = text(msg, "name").Trim();
			if (name.Length == 0)
				return answer(0, "昵称不能为空");
			if (nameTaken(name))
				return answer(0, "该昵称已被使用");
			return answer(200, null);
		}

		/// <summary>A free placeholder name: the prefix and two digits (2 to 4 characters, as the client wants).</summary>
		JsonObject createPlayerName(Session session, JsonObject msg)
		{
			JsonObject names = data.ContainsKey("names") ? data["names"] as JsonObject : null;
			string prefix = names != null ? text(names, "prefix") : "玩家";
			string digits = names != null ? text(names, "digits") : "零一二三四五六七八九";
			string name = null;
			for (int length = 2; name == null; length++)
			{
				for (int tries = 0; tries < 50 && name == null; tries++)
				{
					string candidate = prefix;
					for (int i = 0; i < length; i++)
						candidate += digits[random.Next(digits.Length)];
					if (!nameTaken(candidate))
						name = candidate;
				}
			}
			JsonObject a = answer(200, null);
			a["name"] = name;
			return a;
		}

		/// <summary>
		/// Creates the session's player (name, sex, avator, menpaiId) from the new player in the
		/// data; answers code 200 and player.
		/// </summary>
		JsonObject createPlayer(Session session, JsonObject msg)
		{
			string uid = uidOf(session);
			if (uid == null)
				return answer(500, "请先登录");
			if (players.ContainsKey(uid))
				return answer(0, "该账号已有角色");
			if (requireActivation && !usedCodes.ContainsValue(uid))
				return answer(0, "请先输入激活码");
			string name = text(msg, "name").Trim();
			if (name.Length == 0)
				return answer(0, "昵称不能为空");
			if (nameTaken(name))
				return answer(0, "该昵称已被使用");
			int sex = (int)number(msg, "sex", 1);
			long menpaiId = number(msg, "menpaiId", -1);
			string check = checkRole(sex, menpaiId);
			if (check != null)
				return answer(0, check);
			string avator = text(msg, "avator");
			if (avator.Length == 0)
				avator = sex == 0 ? "role_0" : "role_10";

			int id = nextPlayerId++;
			JsonObject player = (JsonObject)copy(data["player"]);
			player["id"] = id;
			player["entityId"] = id;
			player["name"] = name;
			player["sex"] = sex;
			player["imgId"] = avator;
			player["menpaiId"] = menpaiId;
			JsonObject bag = player.ContainsKey("bag") ? player["bag"] as JsonObject : null;
			if (bag != null)
				bag["id"] = id;
			JsonObject equipments = player.ContainsKey("equipments") ? player["equipments"] as JsonObject : null;
			if (equipments != null)
			{
				equipments["id"] = id;
				equipments["playerId"] = id;
			}
			JsonObject area = areaOf(number(player, "areaId", 0));
			if (area != null)
			{
				List<object> born = list(area, "bornRooms");
				if (born.Count > 0)
					player["roomId"] = Convert.ToInt64(born[0]);
			}
			players[uid] = player;
			server.playerNames[uid] = name;

			JsonObject a = answer(200, null);
			a["player"] = copy(player);
			return a;
		}

		/// <summary>
		/// A valid, unused code activates the session's account: code 1; else 0 and msg. Each code
		/// works once.
		/// </summary>
		JsonObject activateCode(Session session, JsonObject msg)
		{
			string uid = uidOf(session);
			if (uid == null)
				return answer(500, "请先登录");
			string code = text(msg, "code").Trim();
			if (usedCodes.ContainsKey(code))
				return answer(0, "该激活码已被使用");
			if (!activateCodes.Remove(code))
				return answer(0, "激活码无效");
			usedCodes[code] = uid;
			return answer(1, null);
		}

		/// <summary>The server's time in milliseconds since 1970 (UTC).</summary>
		JsonObject timeSync(Session session, JsonObject msg)
		{
			JsonObject a = answer(200, null);
			a["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			return a;
		}

		// ---- area ----

		/// <summary>
		/// Changes the session's player's sex, avatar, sect (and name, when a free one is sent);
		/// answers code 200 and player.
		/// </summary>
		JsonObject updateRole(Session session, JsonObject msg)
		{
			JsonObject player = playerOf(session);
			if (player == null)
				return answer(500, "角色不存在");
			int sex = (int)number(msg, "sex", number(player, "sex", 1));
			long menpaiId = number(msg, "menpaiId", number(player, "menpaiId", -1));
			string check = checkRole(sex, menpaiId);
			if (check != null)
				return answer(0, check);
			string name = text(msg, "name").Trim();
			if (name.Length > 0 && name != text(player, "name"))
			{
				if (nameTaken(name))
					return answer(0, "该昵称已被使用");
				player["name"] = name;
				server.playerNames[uidOf(session)] = name;
			}
			string avator = text(msg, "avator");
			if (avator.Length > 0)
				player["imgId"] = avator;
			player["sex"] = sex;
			player["menpaiId"] = menpaiId;
			JsonObject a = answer(200, null);
			a["player"] = copy(player);
			return a;
		}

		/// <summary>
		/// The session's player as curPlayer, the world map's areas as world, and the area the
		/// player is in as map.
		/// </summary>
		JsonObject enterScene(Session session, JsonObject msg)
		{
			JsonObject player = playerOf(session);
			if (player == null)
				return answer(500, "角色不存在");
			JsonObject area = areaOf(number(player, "areaId", 0));
			if (area == null)
			{
				List<object> world = list(data, "world");
				area = world.Count > 0 ? world[0] as JsonObject : null;
			}
			JsonObject a = answer(200, null);
			a["curPlayer"] = copy(player);
			a["world"] = copy(data["world"]);
			if (area != null)
				a["map"] = copy(area);
			return a;
		}

		/// <summary>
		/// Binds the session's account (a guest's) to a name of the account service. btn "create":
		/// userId and password become a new account that signs in to the session's uid, so the
		/// next login with that name reaches the same player. btn "bind": userId and password are
		/// an existing account with no player here; the session's player moves to that account's
		/// uid, and the session goes on as that uid. Code 1, else 0 (500 before entry) and msg.
		/// </summary>
		JsonObject bindUser(Session session, JsonObject msg)
		{
			string uid = uidOf(session);
			if (uid == null)
			{
				string token = text(msg, "token");
				uid = Tokens.uidOf(token);
				if (uid == null)
					thirdTokens.TryGetValue(token, out uid);
			}
			if (uid == null)
				return answer(500, "请先登录");
			string name = text(msg, "userId").Trim();
			string password = text(msg, "password");
			string btn = text(msg, "btn");
			if (name.Length == 0)
				return answer(0, "请输入账号");
			if (password.Length == 0)
				return answer(0, "请输入密码");
			if (btn == "create")
			{
				if (account.addAccount(name, password, uid) == null)
					return answer(0, "该账号已存在");
				return answer(1, null);
			}
			if (btn != "bind")
				return answer(0, "未知的绑定方式");
			AccountServer.Account target = account.find(name);
			if (target == null)
				return answer(0, "您输入的账号不存在。");
			if (target.password != password)
				return answer(0, "密码错误");
			JsonObject player;
			if (!players.TryGetValue(uid, out player))
				return answer(0, "没有可绑定的角色");
			if (players.ContainsKey(target.uid))
				return answer(0, "该账号已有角色，不能绑定");
			players.Remove(uid);
			players[target.uid] = player;
			string playerName;
			if (server.playerNames.TryGetValue(uid, out playerName))
			{
				server.playerNames.Remove(uid);
				server.playerNames[target.uid] = playerName;
			}
			if (session != null)
				bind(session, target.uid);
			return answer(1, null);
		}

		/// <summary>
		/// A gift code of tables.json the session's player has not taken yet adds its silver and
		/// gold to the player (each change is pushed as onChange): code 1 and msg saying what was
		/// given; a used or unknown code answers 0 and msg.
		/// </summary>
		JsonObject getGiftBox(Session session, JsonObject msg)
		{
			JsonObject player = playerOf(session);
			if (player == null)
				return answer(500, "角色不存在");
			string code = text(msg, "code").Trim();
			JsonObject gift;
			if (!giftCodes.TryGetValue(code, out gift))
				return answer(0, "礼包码无效");
			long id = number(player, "id", 0);
			HashSet<long> takers;
			if (!usedGifts.TryGetValue(code, out takers))
				usedGifts[code] = takers = new HashSet<long>();
			if (takers.Contains(id))
				return answer(0, "您已领取过该礼包");
			takers.Add(id);
			List<string> given = new List<string>();
			string[] keys = { "silver", "gold" };
			string[] names = { "银钱", "金块" };
			for (int i = 0; i < keys.Length; i++)
			{
				long n = number(gift, keys[i], 0);
				if (n == 0)
					continue;
				long value = number(player, keys[i], 0) + n;
				player[keys[i]] = value;
				given.Add(names[i] + "+" + n);
				JsonObject change = new JsonObject();
				change["entityId"] = number(player, "entityId", id);
				change["key"] = keys[i];
				change["value"] = value;
				session.push("onChange", change);
			}
			JsonObject a = answer(1, given.Count > 0 ? "领取成功：" + string.Join("，", given) : "领取成功");
			a["player"] = copy(player);
			return a;
		}

		/// <summary>
		/// Moves the session's player to the world map's area areaId (and into its first born
		/// room): code 200, success 1, areaId and roomId. An area not in the world map answers
		/// success 0 and msg.
		/// </summary>
		JsonObject changeArea(Session session, JsonObject msg)
		{
			JsonObject player = playerOf(session);
			if (player == null)
				return failedChange(500, "角色不存在");
			long areaId = number(msg, "areaId", -1);
			JsonObject area = areaOf(areaId);
			if (area == null)
				return failedChange(200, "该区域不存在");
			player["areaId"] = areaId;
			List<object> born = list(area, "bornRooms");
			if (born.Count > 0)
				player["roomId"] = Convert.ToInt64(born[0]);
			JsonObject a = answer(200, null);
			a["success"] = 1;
			a["areaId"] = areaId;
			a["roomId"] = number(player, "roomId", 0);
			return a;
		}

		static JsonObject failedChange(int code, string msg)
		{
			JsonObject a = answer(code, msg);
			a["success"] = 0;
			return a;
		}

		/// <summary>
		/// version holds the client's table versions; data gets each table the client has an
		/// older version of (or none), and version the server's versions of all tables.
		/// </summary>
		JsonObject loadResource(Session session, JsonObject msg)
		{
			JsonObject client = null;
			if (msg.ContainsKey("version"))
			{
				client = msg["version"] as JsonObject;
				string s = msg["version"] as string;
				if (client == null && !string.IsNullOrEmpty(s) && s.Trim().StartsWith("{"))
					client = global::SimpleJson.SimpleJson.DeserializeObject(s) as JsonObject;
			}
			if (client == null)
				client = new JsonObject();
			JsonObject versions = (JsonObject)data["versions"];
			JsonObject tables = (JsonObject)data["tables"];
			JsonObject sent = new JsonObject();
			foreach (string table in tableNames)
			{
				if (!tables.ContainsKey(table))
					continue;
				if (number(client, table, 0) < number(versions, table, 0))
					sent[table] = tables[table];
			}
			JsonObject a = answer(200, null);
			a["data"] = sent;
			a["version"] = copy(versions);
			return a;
		}

		// ---- helpers ----

		/// <summary>Null when sex and sect go together, else why not.</summary>
		string checkRole(int sex, long menpaiId)
		{
			if (sex != 0 && sex != 1)
				return "性别错误";
			JsonObject menpai = menpaiOf(menpaiId);
			if (menpai == null)
				return "门派不存在";
			long only = number(menpai, "sex", 2);
			if (only <= 1 && only != sex)
				return "该门派不收此性别的弟子";
			return null;
		}

		void bind(Session session, string uid)
		{
			List<Session> others = new List<Session>();
			HashSet<Session> open = new HashSet<Session>(server.sessions);
			foreach (KeyValuePair<Session, string> kv in sessionUids)
			{
				if (kv.Key != session && (kv.Value == uid || !open.Contains(kv.Key)))
					others.Add(kv.Key);
			}
			foreach (Session s in others)
			{
				bool stillOpen = open.Contains(s);
				sessionUids.Remove(s);
				if (stillOpen)
					s.kick("您的账号在另一地点登陆");
			}
			sessionUids[session] = uid;
		}

		internal static JsonObject answer(int code, string msg)
		{
			JsonObject a = new JsonObject();
			a["code"] = code;
			if (msg != null)
				a["msg"] = msg;
			return a;
		}

		internal static string text(JsonObject o, string key)
		{
			if (o == null || !o.ContainsKey(key) || o[key] == null)
				return string.Empty;
			return Convert.ToString(o[key]);
		}

		internal static long number(JsonObject o, string key, long otherwise)
		{
			if (o == null || !o.ContainsKey(key) || o[key] == null)
				return otherwise;
			try
			{
				return Convert.ToInt64(o[key]);
			}
			catch (Exception)
			{
				return otherwise;
			}
		}

		internal static List<object> list(JsonObject o, string key)
		{
			List<object> l = new List<object>();
			if (o == null || !o.ContainsKey(key))
				return l;
			IEnumerable e = o[key] as IEnumerable;
			if (e == null || o[key] is string || o[key] is IDictionary)
				return l;
			foreach (object v in e)
				l.Add(v);
			return l;
		}

		/// <summary>A deep copy of a JSON value (objects, lists and plain values).</summary>
		public static object copy(object v)
		{
			JsonObject o = v as JsonObject;
			if (o != null)
			{
				JsonObject c = new JsonObject();
				foreach (KeyValuePair<string, object> kv in o)
					c[kv.Key] = copy(kv.Value);
				return c;
			}
			IList l = v as IList;
			if (l != null)
			{
				List<object> c = new List<object>();
				foreach (object item in l)
					c.Add(copy(item));
				return c;
			}
			return v;
		}

		/// <summary>
		/// The data file, with its arrays as lists (answers send them as JSON arrays).
		/// </summary>
		static JsonObject load(string path)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				return (JsonObject)read(doc.RootElement);
		}

		static object read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject o = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
						o[p.Name] = read(p.Value);
					return o;
				case JsonValueKind.Array:
					List<object> a = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						a.Add(read(item));
					return a;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
