// Plain stand-in for the game server's daily tasks, chat, social and rank routes: starting,
// handing over and giving up a daily task (its progress moving as the player talks, picks up
// and fights in SceneRoutes, its time limit running out, its cool-down), chat in the world, area,
// sect and private scopes, another player's details, friends and enemies, and the ranks.
// What the players did (each player's daily tasks with their state, progress and times in his
// kept player as curDailyTasks, what was said in each scope, each player's friends and enemies)
// is kept per server in memory; the daily tasks (dailyTasks, by level) and the rank types
// (ranks) come from data/tables.json (as LoginRoutes read it).
using System;
using System.Collections.Generic;
using SimpleJson;
using static Stubs.Servers.LoginRoutes;

namespace Stubs.Servers
{
	/// <summary>
	/// The task, chat, social and rank routes of one GameServer: <c>SocialRoutes.register(server)</c>,
	/// after SceneRoutes.register, adds them to its handlers (and wraps the routes that send the
	/// player, so his daily tasks fit his level). Handlers, SceneRoutes' hook and the timers run
	/// under the server's sync, so the state here needs no locks of its own.
	/// </summary>
	public class SocialRoutes
	{
		/// <summary>The chat scopes as the client names them.</summary>
		public const string world = "D41313", area = "F7A900", sect = "540101", whisper = "279106";

		public readonly GameServer server;
		public readonly LoginRoutes login;
		public readonly SceneRoutes scene;
		/// <summary>What was said in each scope (the onChat msg), in order.</summary>
		public readonly Dictionary<string, List<JsonObject>> said = new Dictionary<string, List<JsonObject>>();
		/// <summary>Each player's (by id) friends (type 1) and enemies (type 2): {id, playerId, otherId, type}.</summary>
		public readonly Dictionary<long, List<JsonObject>> social = new Dictionary<long, List<JsonObject>>();
		private long nextSocialId = 1;

		public static SocialRoutes register(GameServer server)
		{
			return new SocialRoutes(server, LoginRoutes.of(server), SceneRoutes.of(server));
		}

		private SocialRoutes(GameServer server, LoginRoutes login, SceneRoutes scene)
		{
			this.server = server;
			this.login = login;
			this.scene = scene;
			scene.did = did;
			withTasks("connector.entryHandler.entry", "player");
			withTasks("connector.roleHandler.createPlayer", "player");
			withTasks("area.playerHandler.enterScene", "curPlayer");
			server.handlers["area.taskHandler.startDailyTask"] = startDailyTask;
			server.handlers["area.taskHandler.handoverDailyTask"] = handoverDailyTask;
			server.handlers["area.taskHandler.giveupDailyTask"] = giveupDailyTask;
			server.handlers["chat.chatHandler.send"] = send;
			server.handlers["area.playerHandler.getDetailPlayer"] = getDetailPlayer;
			server.handlers["area.playerHandler.addSocialPlayer"] = addSocialPlayer;
			server.handlers["area.playerHandler.delSocialPlayer"] = delSocialPlayer;
			server.handlers["area.playerHandler.getMorePlayer"] = getMorePlayer;
			server.handlers["area.playerHandler.getRankPlayer"] = getRankPlayer;
		}

		/// <summary>The route's answer carries the player (under key) with his daily tasks fitted to his level.</summary>
		void withTasks(string route, string key)
		{
			Func<Session, JsonObject, JsonObject> inner = server.handlers[route];
			server.handlers[route] = (session, msg) => {
				JsonObject a = inner(session, msg);
				JsonObject player = login.playerOf(session);
				if (player != null && a.ContainsKey(key))
				{
					fit(player, null);
					((JsonObject)a[key])["curDailyTasks"] = copy(player["curDailyTasks"]);
				}
				return a;
			};
		}

		// ---- daily tasks ----

		static long now
		{
			get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
		}

		static List<object> tasksOf(JsonObject player)
		{
			List<object> tasks = player["curDailyTasks"] as List<object>;
			if (tasks == null)
				player["curDailyTasks"] = tasks = list(player, "curDailyTasks");
			return tasks;
		}

		/// <summary>
		/// The player gets the daily tasks of his level (acceptable: taskState 9) and loses those
		/// beyond it; to an open session this is pushed as onNewDailyTask {tasks} and
		/// onRemoveDailyTask {taskIds}.
		/// </summary>
		void fit(JsonObject player, Session session)
		{
			List<object> tasks = tasksOf(player);
			long level = number(player, "level", 1);
			List<object> added = new List<object>(), removed = new List<object>();
			foreach (object o in list(login.data, "dailyTasks"))
			{
				JsonObject row = (JsonObject)o;
				JsonObject have = taskOf(player, number(row, "id", 0));
				bool fits = number(row, "minLevel", 0) <= level && level <= number(row, "maxLevel", long.MaxValue);
				if (fits && have == null)
				{
					JsonObject task = (JsonObject)copy(row);
					task["taskState"] = 9;
					task["taskData"] = new JsonObject();
					task["completeTime"] = 0;
					tasks.Add(task);
					added.Add(copy(task));
				}
				else if (!fits && have != null)
				{
					tasks.Remove(have);
					removed.Add(number(row, "id", 0));
				}
			}
			JsonObject push = new JsonObject();
			if (session != null && added.Count > 0)
			{
				push["tasks"] = added;
				session.push("onNewDailyTask", push);
			}
			if (session != null && removed.Count > 0)
			{
				push = new JsonObject();
				push["taskIds"] = removed;
				session.push("onRemoveDailyTask", push);
			}
		}

		static JsonObject taskOf(JsonObject player, long id)
		{
			foreach (object o in tasksOf(player))
				if (number(o as JsonObject, "id", -1) == id)
					return (JsonObject)o;
			return null;
		}

		/// <summary>The task's state, a done one acceptable (9) again once its cool-down is over.</summary>
		static long stateOf(JsonObject task)
		{
			long state = number(task, "taskState", 9);
			if (state == 2 && now >= number(task, "completeTime", 0) + number(task, "cooldown", 0) * 1000)
				state = 9;
			return state;
		}

		static JsonObject refused(string msg, long state)
		{
			JsonObject a = answer(500, msg);
			a["state"] = state;
			return a;
		}

		/// <summary>
		/// An acceptable task is started (taskState 0, progress anew, completeTime now): code 200
		/// and taskData {taskData, completeTime, taskState}. With a time limit, when it runs out
		/// before the task is done it is marked timed out (3) and onTaskTimeout {taskId} pushed.
		/// Else code 500, msg and state.
		/// </summary>
		JsonObject startDailyTask(Session session, JsonObject msg)
		{
			JsonObject player = login.playerOf(session);
			JsonObject task = player != null ? taskOf(player, number(msg, "taskId", -1)) : null;
			if (task == null)
				return answer(500, "没有这个任务");
			long state = stateOf(task);
			if (state != 9)
				return refused("现在不能接这个任务", state);
			long started = now;
			task["taskState"] = 0;
			task["taskData"] = new JsonObject();
			task["completeTime"] = started;
			if (number(task, "timeLimit", 0) > 0)
				scene.later((int)number(task, "timeLimit", 0), delegate {
					if (number(task, "taskState", 9) != 0 || number(task, "completeTime", 0) != started)
						return;
					task["taskState"] = 3;
					JsonObject timeout = new JsonObject();
					timeout["taskId"] = number(task, "id", 0);
					Session s = sessionOf(player);
					if (s != null)
						s.push("onTaskTimeout", timeout);
				});
			JsonObject info = new JsonObject();
			info["taskData"] = copy(task["taskData"]);
			info["completeTime"] = started;
			info["taskState"] = 0;
			JsonObject a = answer(200, null);
			a["taskData"] = info;
			return a;
		}

		/// <summary>
		/// A completed task (1) is handed over: its silver and gold are given (onChange), its
		/// experience added, onTaskReward {totalExp, totalSilver, totalGold, totalSkillPoint}
		/// pushed; it is done (2) from now, for its cool-down. Code 200; else 500, msg and state.
		/// </summary>
		JsonObject handoverDailyTask(Session session, JsonObject msg)
		{
			SceneRoutes.Entity me = scene.entityOf(session);
			JsonObject task = me != null ? taskOf(me.row, number(msg, "taskId", -1)) : null;
			if (task == null)
				return answer(500, "没有这个任务");
			if (stateOf(task) != 1)
				return refused("任务还没有完成", stateOf(task));
			done(task);
			scene.give(me, "silver", number(task, "silver", 0));
			scene.give(me, "gold", number(task, "gold", 0));
			me.row["exp"] = number(me.row, "exp", 0) + number(task, "exp", 0);
			JsonObject data = me.row["data"] as JsonObject;
			data["totalDailyTaskCount"] = number(data, "totalDailyTaskCount", 0) + 1;
			JsonObject reward = new JsonObject();
			reward["totalExp"] = number(task, "exp", 0);
			reward["totalSilver"] = number(task, "silver", 0);
			reward["totalGold"] = number(task, "gold", 0);
			reward["totalSkillPoint"] = number(task, "skillPoint", 0);
			session.push("onTaskReward", reward);
			return answer(200, null);
		}

		/// <summary>A started or timed-out task is given up, done (2) from now: code 200 and task; else 500, msg and state.</summary>
		JsonObject giveupDailyTask(Session session, JsonObject msg)
		{
			JsonObject player = login.playerOf(session);
			JsonObject task = player != null ? taskOf(player, number(msg, "taskId", -1)) : null;
			if (task == null)
				return answer(500, "没有这个任务");
			long state = stateOf(task);
			if (state != 0 && state != 3)
				return refused("没有可以放弃的任务", state);
			done(task);
			JsonObject a = answer(200, null);
			a["task"] = copy(task);
			return a;
		}

		static void done(JsonObject task)
		{
			task["taskState"] = 2;
			task["completeTime"] = now;
			task["taskData"] = new JsonObject();
		}

		/// <summary>
		/// SceneRoutes' hook: a level reached fits the player's tasks; what he did counts in each
		/// started task whose completeCondition names it (onUpdateTaskData {taskId: taskData}),
		/// and a task reaching its count is completed (1, onTaskCompleted {taskId}). A player
		/// killed gets his killer as an enemy.
		/// </summary>
		void did(SceneRoutes.Entity me, string what, SceneRoutes.Entity other)
		{
			Session session = sessionOf(me.row);
			if (what == "level")
				fit(me.row, session);
			if (what == "playerKilled" && other != null && find(other.row, me.row) == null)
				befriend(other.row, me.row, 2);
			foreach (object o in tasksOf(me.row))
			{
				JsonObject task = (JsonObject)o;
				JsonObject condition = task["completeCondition"] as JsonObject;
				if (number(task, "taskState", 9) != 0 || condition == null || !condition.ContainsKey(what))
					continue;
				JsonObject data = (JsonObject)task["taskData"];
				data[what] = number(data, what, 0) + 1;
				JsonObject update = new JsonObject();
				update[text(task, "id")] = copy(data);
				JsonObject completed = new JsonObject();
				completed["taskId"] = number(task, "id", 0);
				if (number(data, what, 0) >= number(condition, what, 1))
					task["taskState"] = 1;
				if (session == null)
					continue;
				session.push("onUpdateTaskData", update);
				if (number(task, "taskState", 0) == 1)
					session.push("onTaskCompleted", completed);
			}
		}

		// ---- chat ----

		/// <summary>
		/// A line (content, or an emote emotedId) said in a scope is delivered as onChat {msg} to
		/// the players in it: the world to all, the area to those in the sender's area, the sect
		/// to his sect, a whisper to the player named toName only. Code 200; an unknown name or
		/// scope, or nothing said, code 0 and msg.
		/// </summary>
		JsonObject send(Session session, JsonObject msg)
		{
			JsonObject me = login.playerOf(session);
			if (me == null)
				return answer(500, "角色不存在");
			string scope = text(msg, "scope");
			string toName = text(msg, "toName").Trim();
			if (text(msg, "content").Trim().Length == 0 && number(msg, "emotedId", 0) <= 0)
				return answer(0, "你想说什么？");
			JsonObject to = playerNamed(toName);
			if (scope == whisper && to == null)
				return answer(0, "没有叫" + toName + "的人。");
			if (scope != world && scope != area && scope != sect && scope != whisper)
				return answer(0, "没有这个频道。");
			JsonObject line = new JsonObject();
			line["uid"] = uidOf(me);
			line["from"] = text(me, "name");
			line["fromImgId"] = text(me, "imgId");
			line["menpaiId"] = number(me, "menpaiId", 0);
			line["scope"] = scope;
			line["content"] = text(msg, "content");
			line["emotedId"] = number(msg, "emotedId", 0);
			line["toName"] = toName;
			JsonObject target = to ?? me;
			JsonObject toPlayer = new JsonObject();
			toPlayer["pid"] = number(target, "id", 0);
			foreach (string key in new string[] { "menpaiId", "sex", "age", "imgId" })
				toPlayer[key] = target[key];
			line["toPlayer"] = toPlayer;
			if (!said.ContainsKey(scope))
				said[scope] = new List<JsonObject>();
			said[scope].Add(line);
			JsonObject chat = new JsonObject();
			chat["msg"] = line;
			foreach (KeyValuePair<string, JsonObject> kv in login.players)
			{
				JsonObject p = kv.Value;
				bool hears = scope == world || (scope == area && number(p, "areaId", 0) == number(me, "areaId", 0))
					|| (scope == sect && number(p, "menpaiId", 0) == number(me, "menpaiId", 0)) || (scope == whisper && p == to && p != me);
				Session s = hears ? login.sessionOf(kv.Key) : null;
				if (s != null)
					s.push("onChat", chat);
			}
			return answer(200, null);
		}

		// ---- players, friends and enemies ----

		/// <summary>
		/// The player of uid (or of playerId): code 1 and result {id, name, menpaiId, level, sex,
		/// effHp, maxHp, age, data {pkCount}}; else 0 and msg.
		/// </summary>
		JsonObject getDetailPlayer(Session session, JsonObject msg)
		{
			JsonObject p = null;
			login.players.TryGetValue(text(msg, "uid"), out p);
			foreach (JsonObject o in login.players.Values)
				if (p == null && msg.ContainsKey("playerId") && number(o, "id", 0) == number(msg, "playerId", -1))
					p = o;
			if (p == null)
				return answer(0, "没有这个人。");
			JsonObject result = new JsonObject();
			foreach (string key in new string[] { "id", "name", "menpaiId", "level", "sex", "effHp", "maxHp", "age" })
				result[key] = p[key];
			JsonObject data = new JsonObject();
			data["pkCount"] = number(p["data"] as JsonObject, "pkCount", 0);
			result["data"] = data;
			JsonObject a = answer(1, null);
			a["result"] = result;
			return a;
		}

		/// <summary>
		/// The player named name becomes a friend (type 1) or an enemy (2) of the session's: code
		/// 200, data (the entry as the client's FriendData) and msg; else 0 and msg.
		/// </summary>
		JsonObject addSocialPlayer(Session session, JsonObject msg)
		{
			JsonObject me = login.playerOf(session);
			JsonObject other = playerNamed(text(msg, "name").Trim());
			int type = (int)number(msg, "type", 1);
			if (me == null)
				return answer(500, "角色不存在");
			if (other == null)
				return answer(0, "没有这个人。");
			if (other == me)
				return answer(0, "不能加自己。");
			if (find(me, other) != null)
				return answer(0, text(other, "name") + "已经在你的名单里了。");
			if (type != 1 && type != 2)
				return answer(0, "未知的类型");
			JsonObject a = answer(200, (type == 1 ? "你和" : "你记下了仇人") + text(other, "name") + (type == 1 ? "成了好友。" : "。"));
			a["data"] = view(befriend(me, other, type));
			return a;
		}

		/// <summary>The session's player's friend or enemy entry id is taken off: code 200; else 0 and msg.</summary>
		JsonObject delSocialPlayer(Session session, JsonObject msg)
		{
			JsonObject me = login.playerOf(session);
			List<JsonObject> mine = me != null ? entriesOf(me) : new List<JsonObject>();
			JsonObject entry = mine.Find(e => number(e, "id", 0) == number(msg, "id", -1));
			if (entry == null)
				return answer(0, "你的名单里没有这个人。");
			mine.Remove(entry);
			return answer(200, null);
		}

		/// <summary>The session's player's friends and enemies: code 200 and entities {id: entry}.</summary>
		JsonObject getMorePlayer(Session session, JsonObject msg)
		{
			JsonObject me = login.playerOf(session);
			if (me == null)
				return answer(500, "角色不存在");
			JsonObject entities = new JsonObject();
			foreach (JsonObject e in entriesOf(me))
				entities[text(e, "id")] = view(e);
			JsonObject a = answer(200, null);
			a["entities"] = entities;
			return a;
		}

		List<JsonObject> entriesOf(JsonObject player)
		{
			long id = number(player, "id", 0);
			if (!social.ContainsKey(id))
				social[id] = new List<JsonObject>();
			return social[id];
		}

		JsonObject find(JsonObject player, JsonObject other)
		{
			return entriesOf(player).Find(e => number(e, "otherId", 0) == number(other, "id", -1));
		}

		JsonObject befriend(JsonObject player, JsonObject other, int type)
		{
			JsonObject entry = new JsonObject();
			entry["id"] = nextSocialId++;
			entry["playerId"] = number(player, "id", 0);
			entry["otherId"] = number(other, "id", 0);
			entry["type"] = type;
			entriesOf(player).Add(entry);
			return entry;
		}

		/// <summary>The entry as the client's FriendData, with the other player as he is now.</summary>
		JsonObject view(JsonObject entry)
		{
			JsonObject v = (JsonObject)copy(entry);
			foreach (JsonObject p in login.players.Values)
				if (number(p, "id", 0) == number(entry, "otherId", -1))
					foreach (string key in new string[] { "name", "menpaiId", "level", "imgId" })
						v[key] = p[key];
			return v;
		}

		// ---- ranks ----

		/// <summary>
		/// Each rank type of the data ({type, name, key}: the type asked first) with the players
		/// ordered by key (of the player or his data), highest first: {type: {name, type, list
		/// [{id, name, menpaiId, level, sex, imgId}]}}, no code.
		/// </summary>
		JsonObject getRankPlayer(Session session, JsonObject msg)
		{
			List<object> types = list(login.data, "ranks");
			types.Sort((a, b) => (number(b as JsonObject, "type", 0) == number(msg, "type", 1)).CompareTo(number(a as JsonObject, "type", 0) == number(msg, "type", 1)));
			JsonObject all = new JsonObject();
			foreach (object o in types)
			{
				JsonObject type = (JsonObject)o;
				string key = text(type, "key");
				List<JsonObject> players = new List<JsonObject>(login.players.Values);
				Func<JsonObject, long> value = p => number(p, key, number(p["data"] as JsonObject, key, 0));
				players.Sort((a, b) => value(a) != value(b) ? value(b).CompareTo(value(a)) : number(a, "id", 0).CompareTo(number(b, "id", 0)));
				List<object> rows = new List<object>();
				foreach (JsonObject p in players)
				{
					JsonObject row = new JsonObject();
					foreach (string k in new string[] { "id", "name", "menpaiId", "level", "sex", "imgId" })
						row[k] = p[k];
					rows.Add(row);
				}
				JsonObject rank = new JsonObject();
				rank["name"] = text(type, "name");
				rank["type"] = number(type, "type", 0);
				rank["list"] = rows;
				all[text(type, "type")] = rank;
			}
			return all;
		}

		// ---- helpers ----

		JsonObject playerNamed(string name)
		{
			foreach (JsonObject p in login.players.Values)
				if (name.Length > 0 && text(p, "name") == name)
					return p;
			return null;
		}

		string uidOf(JsonObject player)
		{
			foreach (KeyValuePair<string, JsonObject> kv in login.players)
				if (kv.Value == player)
					return kv.Key;
			return null;
		}

		Session sessionOf(JsonObject player)
		{
			string uid = uidOf(player);
			return uid != null ? login.sessionOf(uid) : null;
		}
	}
}
