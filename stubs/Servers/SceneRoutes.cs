// Plain stand-in for the game server's scene routes: entering and leaving the rooms of an area,
// what is in each room (NPCs, mobs, players), talking to NPCs and their custom actions, picking
// up a fainted body, healing another player, selling a body, the novice village's tasks, and the
// faint, death (with the players' kill counts), wake-up and revival that the fight (FightRoutes)
// brings about through knockOut.
// What the players did (who is in which room, each entity's life state, the bodies carried, the
// novice task reached) is kept per server in memory; which NPCs and mobs stand in which room,
// what their kinds do, the scene settings, the random events and the novice tasks' rewards come
// from data/tables.json (as LoginRoutes read it).
using System;
using System.Collections.Generic;
using System.Threading;
using SimpleJson;
using static Stubs.Servers.LoginRoutes;

namespace Stubs.Servers
{
	/// <summary>
	/// The scene routes of one GameServer: <c>SceneRoutes.register(server)</c>, after
	/// LoginRoutes.register, adds them to its handlers (and wraps changeArea), and
	/// <c>SceneRoutes.of(server)</c> gives them back. Handlers, knockOut and the timers run under
	/// the server's sync, so the state here needs no locks of its own.
	/// </summary>
	public class SceneRoutes
	{
		public enum Life { alive, fainted, dead }

		/// <summary>An NPC, mob or player of the world, by the entity id the server gave it.</summary>
		public class Entity
		{
			public long id;
			/// <summary>"npc", "mob" or "player".</summary>
			public string type;
			/// <summary>A row of the npc table (npc) or of the character table (mob); a player's own id.</summary>
			public long kindId;
			/// <summary>The room it is in; 0 when in none (carried, or a player on the map).</summary>
			public long roomId;
			/// <summary>The room an NPC or mob was placed in, where it comes back.</summary>
			public long homeRoomId;
			public Life life;
			/// <summary>The entity id of the player carrying it as a body; 0 when none.</summary>
			public long carrier;
			/// <summary>
			/// A player the server took out of his room (picked up, revived): his client may still
			/// show the room, so leaveRoom succeeds until he enters a room or changes area.
			/// </summary>
			public bool takenOut;
			/// <summary>A mob's hp (a player's are in his player object).</summary>
			public long hp, maxHp;
			/// <summary>The table row of its kind; a player's kept player object.</summary>
			public JsonObject row;
			internal Timer timer;
		}

		private static readonly Dictionary<GameServer, SceneRoutes> registered = new Dictionary<GameServer, SceneRoutes>();

		public readonly GameServer server;
		public readonly LoginRoutes login;
		/// <summary>Each room of the world map (a link of an area, or a link of a link) and its area's id.</summary>
		public readonly Dictionary<long, long> roomAreas = new Dictionary<long, long>();
		/// <summary>The chance (0 to 1) that a changeArea answer carries a random event.</summary>
		public double chanceRate;
		/// <summary>Seconds a knocked-out entity stays fainted, and the timeout onFaint tells.</summary>
		public int faintSeconds;
		/// <summary>Seconds before a dead player revives, or a dead mob's body goes away.</summary>
		public int reviveSeconds;
		/// <summary>Seconds before a mob that went away (dead or sold) comes back to its room.</summary>
		public int respawnSeconds;
		/// <summary>How many bodies a player can carry.</summary>
		public int maxBodies;
		/// <summary>
		/// Told what a player did that a task may ask for: (the player, npcTalked, itemFound,
		/// mobKilled, playerKilled or level, the other entity or null).
		/// </summary>
		internal Action<Entity, string, Entity> did;
		/// <summary>Each player sold to an NPC, and the NPC's kind id (TradeRoutes redeems them).</summary>
		public readonly Dictionary<long, long> soldTo = new Dictionary<long, long>();

		private readonly SortedDictionary<long, Entity> entities = new SortedDictionary<long, Entity>();
		private readonly JsonObject settings;
		private readonly Random random = new Random();
		private long nextEntityId = 1000001;

		/// <summary>
		/// Adds the scene routes to server, whose LoginRoutes must be registered already; places
		/// the NPCs and mobs of the world map in their rooms.
		/// </summary>
		public static SceneRoutes register(GameServer server)
		{
			SceneRoutes routes = new SceneRoutes(server, LoginRoutes.of(server));
			lock (registered)
				registered[server] = routes;
			return routes;
		}

		/// <summary>The scene routes registered on server; null when none.</summary>
		public static SceneRoutes of(GameServer server)
		{
			SceneRoutes routes;
			lock (registered)
				return registered.TryGetValue(server, out routes) ? routes : null;
		}

		private SceneRoutes(GameServer server, LoginRoutes login)
		{
			this.server = server;
			this.login = login;
			settings = login.data.ContainsKey("scene") ? login.data["scene"] as JsonObject : null;
			chanceRate = settings != null && settings.ContainsKey("chanceRate") ? Convert.ToDouble(settings["chanceRate"]) : 0;
			faintSeconds = (int)number(settings, "faintSeconds", 30);
			reviveSeconds = (int)number(settings, "reviveSeconds", 30);
			respawnSeconds = (int)number(settings, "respawnSeconds", 60);
			maxBodies = (int)number(settings, "maxBodies", 1);
			foreach (object a in list(login.data, "world"))
			{
				JsonObject area = a as JsonObject;
				foreach (object l in list(area, "link"))
				{
					addRoom(number(area, "id", 0), l as JsonObject);
					foreach (object sub in list(l as JsonObject, "link"))
						addRoom(number(area, "id", 0), sub as JsonObject);
				}
			}
			server.handlers["area.sceneHandler.enterRoom"] = enterRoom;
			server.handlers["area.sceneHandler.leaveRoom"] = leaveRoom;
			server.handlers["area.sceneHandler.npcTalk"] = npcTalk;
			server.handlers["area.sceneHandler.npcAction"] = (session, msg) => act(session, msg, "npc");
			server.handlers["area.sceneHandler.mobAction"] = (session, msg) => act(session, msg, "mob");
			server.handlers["area.sceneHandler.pickItem"] = pickItem;
			server.handlers["area.sceneHandler.lifeHeal"] = lifeHeal;
			server.handlers["area.taskHandler.submitNoviceTask"] = submitNoviceTask;
			server.handlers["area.playerHandler.sellPlayer"] = sellPlayer;
			Func<Session, JsonObject, JsonObject> loginChangeArea = server.handlers["area.sceneHandler.changeArea"];
			server.handlers["area.sceneHandler.changeArea"] = (session, msg) => changeArea(session, msg, loginChangeArea);
		}

		void addRoom(long areaId, JsonObject room)
		{
			long roomId = number(room, "id", 0);
			roomAreas[roomId] = areaId;
			foreach (object kind in list(room, "npc"))
				place("npc", Convert.ToInt64(kind), roomId);
			foreach (object kind in list(room, "mob"))
				place("mob", Convert.ToInt64(kind), roomId);
		}

		/// <summary>A new NPC or mob of that kind, alive in the room.</summary>
		Entity place(string type, long kindId, long roomId)
		{
			Entity e = new Entity();
			e.id = nextEntityId++;
			e.type = type;
			e.kindId = kindId;
			e.roomId = e.homeRoomId = roomId;
			e.row = rowOf(type == "npc" ? "npc" : "character", kindId);
			e.hp = e.maxHp = number(e.row, "maxHp", 100);
			entities[e.id] = e;
			return e;
		}

		// ---- what tests and other routes read ----

		/// <summary>The entity with this id (a player's is his player id); null when none.</summary>
		public Entity entityOf(long id)
		{
			Entity e;
			lock (server.sync)
				return entities.TryGetValue(id, out e) ? e : null;
		}

		/// <summary>The entities in the room (NPCs, mobs and players), by id.</summary>
		public List<Entity> entitiesIn(long roomId)
		{
			List<Entity> l = new List<Entity>();
			lock (server.sync)
				foreach (Entity e in entities.Values)
					if (roomId != 0 && e.roomId == roomId)
						l.Add(e);
			return l;
		}

		/// <summary>The entity of the session's player (made on first need); null before a player.</summary>
		public Entity entityOf(Session session)
		{
			JsonObject player = login.playerOf(session);
			return player != null ? playerEntity(player) : null;
		}

		/// <summary>
		/// The target, in a room, is stunned (kill false: fainted for faintSeconds, then it wakes)
		/// or killed (a player revives in his area's born room after reviveSeconds, a mob's body
		/// goes away and the mob comes back later). The room gets onAttack (its result carrying
		/// bonus as msg, when given: what the attacker won), then onFaint or onDied. False when
		/// the target is not in a room or already dead.
		/// </summary>
		public bool knockOut(long attackerId, long targetId, bool kill, JsonObject bonus = null)
		{
			lock (server.sync)
			{
				Entity t = entityOf(targetId);
				if (t == null || t.type == "npc" || t.roomId == 0 || t.life == Life.dead || (!kill && t.life == Life.fainted))
					return false;
				JsonObject result = new JsonObject();
				result["result"] = kill ? 2 : 10;
				result["damage"] = kill ? hpOf(t) : 0;
				if (bonus != null)
					result["msg"] = bonus;
				JsonObject attack = new JsonObject();
				attack["attackerId"] = attackerId;
				attack["targetId"] = targetId;
				attack["result"] = result;
				pushRoom(t.roomId, "onAttack", attack, 0);
				JsonObject down = new JsonObject();
				down["entityId"] = t.id;
				if (kill)
				{
					setHp(t, 0);
					setLife(t, Life.dead);
					pushRoom(t.roomId, "onDied", down, 0);
					count(entityOf(attackerId), "killCount");
					count(t, "killedCount");
					done(entityOf(attackerId), t.type == "mob" ? "mobKilled" : "playerKilled", t);
					schedule(t, reviveSeconds, afterDeath);
				}
				else
				{
					setLife(t, Life.fainted);
					down["timeout"] = faintSeconds;
					pushRoom(t.roomId, "onFaint", down, 0);
					schedule(t, faintSeconds, wake);
				}
				return true;
			}
		}

		// ---- routes ----

		/// <summary>
		/// roomId, a room of the player's area, becomes his room (he leaves the one before; the
		/// others there get onAddEntities). Code 200, roomId, count (players there) and entities
		/// {mob, npc, player (the others)}; else code -1 and msg.
		/// </summary>
		JsonObject enterRoom(Session session, JsonObject msg)
		{
			JsonObject player = login.playerOf(session);
			if (player == null)
				return answer(-1, "角色不存在");
			long roomId = number(msg, "roomId", -1);
			long areaId;
			if (!roomAreas.TryGetValue(roomId, out areaId) || areaId != number(player, "areaId", 0))
				return answer(-1, "你所在的区域没有这个地方");
			Entity me = playerEntity(player);
			if (me.carrier != 0 || me.life != Life.alive)
				return answer(-1, "你现在动弹不得");
			foreach (Entity e in entitiesIn(roomId))
				if (e.type == "player" && e != me && sessionOfPlayer(e.id) == null)
					leave(e, "disconnect");
			me.takenOut = false;
			if (me.roomId != roomId)
			{
				leave(me, "leave");
				me.roomId = roomId;
				player["roomId"] = roomId;
				pushRoom(roomId, "onAddEntities", added("player", view(me), "enter"), me.id);
			}
			JsonObject a = answer(200, null);
			a["roomId"] = roomId;
			JsonObject all = new JsonObject();
			all["mob"] = new List<JsonObject>();
			all["npc"] = new List<JsonObject>();
			all["player"] = new List<JsonObject>();
			int count = 0;
			foreach (Entity e in entitiesIn(roomId))
			{
				if (e.type == "player")
					count++;
				if (e != me)
					((List<JsonObject>)all[e.type]).Add(view(e));
			}
			a["count"] = count;
			a["entities"] = all;
			return a;
		}

		/// <summary>
		/// The player leaves his room (the others get onRemoveEntities): code 200 and no msg (also
		/// when the server took him out of it already: carried, sold, revived); else msg.
		/// </summary>
		JsonObject leaveRoom(Session session, JsonObject msg)
		{
			Entity me = entityOf(session);
			if (me == null)
				return answer(500, "角色不存在");
			if (me.carrier != 0 || me.takenOut)
				return answer(200, null);
			if (me.roomId == 0)
				return answer(500, "你不在任何房间里");
			if (me.life != Life.alive)
				return answer(500, "你现在动弹不得");
			leave(me, "leave");
			return answer(200, null);
		}

		/// <summary>
		/// LoginRoutes' changeArea, after which the player is in no room; a successful change
		/// carries a random event as chance {type, desc} with the chance chanceRate. Changing to
		/// the area he is in keeps the room he was put in (a sold player's).
		/// </summary>
		JsonObject changeArea(Session session, JsonObject msg, Func<Session, JsonObject, JsonObject> loginChangeArea)
		{
			JsonObject player = login.playerOf(session);
			Entity me = player != null ? playerEntity(player) : null;
			if (me != null && (me.carrier != 0 || me.life != Life.alive))
			{
				JsonObject refused = answer(200, "你现在动弹不得");
				refused["success"] = 0;
				return refused;
			}
			long areaId = player != null ? number(player, "areaId", 0) : 0;
			long roomId = player != null ? number(player, "roomId", 0) : 0;
			JsonObject a = loginChangeArea(session, msg);
			if (number(a, "success", 0) != 1)
				return a;
			leave(me, "leave");
			if (me != null)
				me.takenOut = false;
			long kept;
			if (number(a, "areaId", -1) == areaId && roomAreas.TryGetValue(roomId, out kept) && kept == areaId)
			{
				player["roomId"] = roomId;
				a["roomId"] = roomId;
			}
			List<object> events = list(login.data, "randomEvents");
			if (events.Count > 0 && random.NextDouble() < chanceRate)
				a["chance"] = copy(events[random.Next(events.Count)]);
			return a;
		}

		/// <summary>An NPC of the room that talks pushes onNPCSay {entityId, npcId, kindId}: code 1; else code and msg.</summary>
		JsonObject npcTalk(Session session, JsonObject msg)
		{
			Entity me, npc;
			JsonObject refused = targetOf(session, msg, "targetId", out me, out npc, "npc");
			if (refused != null)
				return refused;
			if (!accepts(npc, "talk"))
				return answer(0, text(npc.row, "name") + "不想理你。");
			JsonObject say = new JsonObject();
			say["entityId"] = npc.id;
			say["npcId"] = npc.kindId;
			say["kindId"] = npc.kindId;
			session.push("onNPCSay", say);
			done(me, "npcTalked", npc);
			return answer(1, null);
		}

		/// <summary>
		/// A custom action of an NPC or an alive mob of the room, as its kind's actions hold it:
		/// what it says (msg) and the silver or gold it gives (a negative amount costs), each
		/// change pushed as onChange. Code 1 and msg; else code and msg.
		/// </summary>
		JsonObject act(Session session, JsonObject msg, string type)
		{
			Entity me, target;
			JsonObject refused = targetOf(session, msg, "targetId", out me, out target, type);
			if (refused != null)
				return refused;
			string action = text(msg, "action");
			JsonObject actions = target.row != null && target.row.ContainsKey("actions") ? target.row["actions"] as JsonObject : null;
			JsonObject what = actions != null && actions.ContainsKey(action) ? actions[action] as JsonObject : null;
			if (what == null || !accepts(target, action) || target.life != Life.alive)
				return answer(0, text(target.row, "name") + "没有理会你。");
			if (number(me.row, "silver", 0) + number(what, "silver", 0) < 0)
				return answer(103, "你没有足够的银两。");
			if (number(me.row, "gold", 0) + number(what, "gold", 0) < 0)
				return answer(104, "你没有足够的黄金。");
			give(me, "silver", number(what, "silver", 0));
			give(me, "gold", number(what, "gold", 0));
			return answer(1, text(what, "say"));
		}

		/// <summary>
		/// A fainted mob or player of the room goes onto the picker's back: out of the room, into
		/// his bag as a body at a free index. The room (the body too) gets onPickItem; a picked-up
		/// player gets onRoomLeaved. Code 1; else the ErrorData code that fits (102 not there, 0
		/// not fainted, 111 carrying enough, 105 bag full).
		/// </summary>
		JsonObject pickItem(Session session, JsonObject msg)
		{
			Entity me, body;
			JsonObject refused = targetOf(session, msg, "targetId", out me, out body, "mob", "player");
			if (refused != null)
				return refused;
			if (body.life != Life.fainted)
				return answer(0, "对方没有昏迷，背不起来。");
			List<object> items = bagItems(me.row);
			int carried = 0;
			foreach (object o in items)
				if (isBody(o as JsonObject))
					carried++;
			if (carried >= maxBodies)
				return answer(111, "你不能背更多人了。");
			if (items.Count >= number(me.row["bag"] as JsonObject, "itemCount", 20))
				return answer(105, "你的背包满了。");
			int index = freeIndex(items);
			JsonObject item = new JsonObject();
			item["key"] = index;
			item["id"] = body.kindId;
			item["type"] = body.type;
			item["count"] = 1;
			item["name"] = text(body.row, "name");
			item["img"] = text(body.row, "imgId");
			item["entityId"] = body.id;
			items.Add(item);
			JsonObject picked = new JsonObject();
			picked["entityId"] = body.id;
			picked["type"] = body.type;
			picked["name"] = text(body.row, "name");
			picked["kindId"] = body.kindId;
			picked["imgId"] = text(body.row, "imgId");
			JsonObject pick = new JsonObject();
			pick["player"] = me.id;
			pick["index"] = index;
			pick["item"] = picked;
			pushRoom(me.roomId, "onPickItem", pick, 0);
			body.roomId = 0;
			body.carrier = me.id;
			if (body.type == "player")
			{
				body.takenOut = true;
				pushPlayer(body.id, "onRoomLeaved", new JsonObject());
			}
			done(me, "itemFound", body);
			return answer(1, null);
		}

		/// <summary>
		/// An alive player of the room whose hp is below maxHp is healed, for the np the scene
		/// settings say, out of the healer's np: the room gets onChange (the healer's np, the
		/// target's hp) and onRoomPush. Code 1 and msg; else code and msg.
		/// </summary>
		JsonObject lifeHeal(Session session, JsonObject msg)
		{
			Entity me, target;
			JsonObject refused = targetOf(session, msg, "targetId", out me, out target, "player");
			if (refused != null)
				return refused;
			if (target.life != Life.alive)
				return answer(0, text(target.row, "name") + "现在没法疗伤。");
			if (hpOf(target) >= number(target.row, "maxHp", 0))
				return answer(0, text(target.row, "name") + "并没有受伤。");
			JsonObject heal = settings != null && settings.ContainsKey("lifeHeal") ? settings["lifeHeal"] as JsonObject : null;
			long cost = number(heal, "np", 20);
			if (number(me.row, "np", 0) < cost)
				return answer(5, "你没有足够的内力。");
			me.row["np"] = number(me.row, "np", 0) - cost;
			setHp(target, Math.Min(number(target.row, "maxHp", 0), hpOf(target) + number(heal, "hp", 50)));
			pushRoom(me.roomId, "onChange", change(me.id, "np", number(me.row, "np", 0)), 0);
			pushRoom(me.roomId, "onChange", change(target.id, "hp", hpOf(target)), 0);
			JsonObject push = new JsonObject();
			push["content"] = text(heal, "content");
			push["attackerId"] = me.id;
			push["targetId"] = target.id;
			pushRoom(me.roomId, "onRoomPush", push, 0);
			return answer(1, text(heal, "msg"));
		}

		/// <summary>
		/// taskId, the player's level (below 10) or 9 (the last step, also to skip the village):
		/// the level rises (to 10 after step 9), the step's reward of noviceTasks is given
		/// (onChange, onAddItem; onSetEquip for equipment), the player gets onUpgrade {player} and
		/// an onSystem line; after the last step everyone gets an onPublic announcement. Code 1
		/// and msg; else 0 and msg.
		/// </summary>
		JsonObject submitNoviceTask(Session session, JsonObject msg)
		{
			Entity me = entityOf(session);
			if (me == null)
				return answer(500, "角色不存在");
			long level = number(me.row, "level", 1);
			long taskId = number(msg, "taskId", -1);
			if (level >= 10)
				return answer(0, "你已经完成了新手任务。");
			if (taskId != level && taskId != 9)
				return answer(0, "还没到这一步。");
			JsonObject task = null;
			foreach (object o in list(login.data, "noviceTasks"))
				if (number(o as JsonObject, "id", 0) == taskId)
					task = o as JsonObject;
			level = taskId == 9 ? 10 : level + 1;
			me.row["level"] = level;
			done(me, "level", null);
			give(me, "silver", number(task, "silver", 0));
			give(me, "gold", number(task, "gold", 0));
			foreach (object id in list(task, "items"))
				addItem(me, Convert.ToInt64(id));
			foreach (object id in list(task, "equipments"))
				BagRoutes.of(server).addEquip(me, Convert.ToInt64(id));
			JsonObject upgrade = new JsonObject();
			upgrade["player"] = copy(me.row);
			session.push("onUpgrade", upgrade);
			JsonObject line = new JsonObject();
			line["msg"] = "你的等级提升到了" + level + "级。";
			session.push("onSystem", line);
			if (taskId == 9)
			{
				JsonObject news = new JsonObject();
				news["msg"] = "【公告】" + text(me.row, "name") + "完成了新手任务，踏入了江湖。";
				server.push("onPublic", news);
			}
			return answer(1, task != null ? text(task, "msg") : null);
		}

		/// <summary>
		/// The body at bag index (index 0 holding none: the first body carried) is sold to the
		/// NPC entityId of the room, which accepts sellPlayer: out of the bag (onRemoveItem), the
		/// silver given (onChange; a mob is worth its kind's silver, a player what the NPC's
		/// sellPlayer says). A sold mob is gone (it comes back to its room later); a sold player
		/// wakes up in the room the NPC's sellPlayer names (onMatchMes, then onAreaChanged).
		/// Code 1 and msg; else code and msg.
		/// </summary>
		JsonObject sellPlayer(Session session, JsonObject msg)
		{
			Entity me, npc;
			JsonObject refused = targetOf(session, msg, "entityId", out me, out npc, "npc");
			if (refused != null)
				return refused;
			JsonObject deal = npc.row != null && npc.row.ContainsKey("sellPlayer") ? npc.row["sellPlayer"] as JsonObject : null;
			if (!accepts(npc, "sellPlayer") || deal == null)
				return answer(0, text(npc.row, "name") + "不做这个买卖。");
			long index = number(msg, "index", 0);
			JsonObject item = null;
			foreach (object o in bagItems(me.row))
				if (isBody(o as JsonObject) && (item == null || number(o as JsonObject, "key", -1) == index))
					item = o as JsonObject;
			if (item == null || (index != 0 && number(item, "key", -1) != index))
				return answer(0, "你背上没有可卖的人。");
			removeItem(me, item);
			Entity body = entityOf(number(item, "entityId", 0));
			long price = text(item, "type") == "mob" ? number(rowOf("character", number(item, "id", 0)), "silver", 0) : number(deal, "silver", 0);
			give(me, "silver", price);
			if (body != null && body.type == "mob")
			{
				gone(body);
			}
			else if (body != null)
			{
				body.carrier = 0;
				soldTo[body.id] = npc.kindId;
				body.row["areaId"] = number(deal, "areaId", 0);
				body.row["roomId"] = number(deal, "roomId", 0);
				wake(body);
				JsonObject popup = new JsonObject();
				popup["msg"] = text(deal, "msg");
				pushPlayer(body.id, "onMatchMes", popup);
				JsonObject moved = new JsonObject();
				moved["target"] = number(deal, "areaId", 0);
				moved["success"] = true;
				moved["roomId"] = number(deal, "roomId", 0);
				pushPlayer(body.id, "onAreaChanged", moved);
			}
			return answer(1, "你把" + text(item, "name") + "卖给了" + text(npc.row, "name") + "，得到" + price + "两银子。");
		}

		// ---- life and death ----

		/// <summary>
		/// A fainted entity comes to: in a room, the room gets onFaintWakeup {entityId, hp}; a
		/// carried one is dropped (out of the carrier's bag: onRemoveItem), a mob into the
		/// carrier's room (or its own) with onAddEntities, a player on the map he is on.
		/// </summary>
		void wake(Entity e)
		{
			if (e.timer != null)
				e.timer.Dispose();
			e.timer = null;
			setLife(e, Life.alive);
			setHp(e, Math.Max(1, hpOf(e)));
			if (e.carrier != 0)
			{
				Entity carrier = entityOf(e.carrier);
				e.carrier = 0;
				if (carrier != null)
					foreach (object o in bagItems(carrier.row))
						if (isBody(o as JsonObject) && number(o as JsonObject, "entityId", 0) == e.id)
						{
							removeItem(carrier, o as JsonObject);
							break;
						}
				if (e.type == "mob")
				{
					e.roomId = carrier != null && carrier.roomId != 0 ? carrier.roomId : e.homeRoomId;
					pushRoom(e.roomId, "onAddEntities", added("mob", view(e), "wakeupdrop"), 0);
					return;
				}
			}
			JsonObject woke = new JsonObject();
			woke["entityId"] = e.id;
			woke["hp"] = hpOf(e);
			if (e.roomId != 0)
				pushRoom(e.roomId, "onFaintWakeup", woke, 0);
			else
				pushPlayer(e.id, "onFaintWakeup", woke);
		}

		/// <summary>
		/// After death: a mob's body goes away (onRemoveEntities, reason died); a player revives
		/// with full hp (onRevive to the room, onChange to him), leaves it, and is sent to his area's
		/// born room (onRoomChanged {target, success}).
		/// </summary>
		void afterDeath(Entity e)
		{
			if (e.type == "mob")
			{
				pushRoom(e.roomId, "onRemoveEntities", removed(e.id, "died"), 0);
				gone(e);
				return;
			}
			setHp(e, number(e.row, "maxHp", 100));
			setLife(e, Life.alive);
			JsonObject revive = new JsonObject();
			revive["entityId"] = e.id;
			revive["hp"] = hpOf(e);
			pushRoom(e.roomId, "onRevive", revive, 0);
			pushPlayer(e.id, "onChange", change(e.id, "hp", hpOf(e)));
			leave(e, "revive");
			e.takenOut = true;
			JsonObject area = login.areaOf(number(e.row, "areaId", 0));
			List<object> born = list(area, "bornRooms");
			if (born.Count > 0)
				e.row["roomId"] = Convert.ToInt64(born[0]);
			JsonObject moved = new JsonObject();
			moved["target"] = number(e.row, "roomId", 0);
			moved["success"] = true;
			pushPlayer(e.id, "onRoomChanged", moved);
		}

		/// <summary>A mob leaves the world; a new one of its kind comes to its room after respawnSeconds.</summary>
		void gone(Entity e)
		{
			if (e.timer != null)
				e.timer.Dispose();
			entities.Remove(e.id);
			later(respawnSeconds, delegate {
				Entity back = place("mob", e.kindId, e.homeRoomId);
				JsonObject add = new JsonObject();
				JsonObject mobs = new JsonObject();
				mobs["mob"] = new List<JsonObject> { view(back) };
				add["entities"] = mobs;
				pushRoom(back.roomId, "onAddEntities", add, 0);
			});
		}

		/// <summary>Runs then(e) after seconds, unless something else is scheduled for e before.</summary>
		void schedule(Entity e, int seconds, Action<Entity> then)
		{
			if (e.timer != null)
				e.timer.Dispose();
			Timer t = null;
			t = later(seconds, delegate {
				if (e.timer != t)
					return;
				e.timer = null;
				then(e);
			});
			e.timer = t;
		}

		/// <summary>Runs then once after seconds, under the server's sync.</summary>
		internal Timer later(double seconds, Action then)
		{
			Timer t = null;
			t = new Timer(delegate {
				lock (server.sync)
				{
					t.Dispose();
					then();
				}
			}, null, Timeout.Infinite, Timeout.Infinite);
			t.Change((long)(Math.Max(0, seconds) * 1000), Timeout.Infinite);
			return t;
		}

		// ---- helpers ----

		void done(Entity me, string what, Entity other)
		{
			if (did != null && me != null && me.type == "player")
				did(me, what, other);
		}

		/// <summary>The player's entity (made on first need), with his id as entity id.</summary>
		Entity playerEntity(JsonObject player)
		{
			long id = number(player, "entityId", number(player, "id", 0));
			Entity e = entityOf(id);
			if (e == null)
			{
				e = new Entity();
				e.id = id;
				e.type = "player";
				e.kindId = id;
				e.life = number(player, "died", 0) == 1 ? Life.dead : number(player, "faint", 0) == 1 ? Life.fainted : Life.alive;
				entities[id] = e;
			}
			e.row = player;
			return e;
		}

		/// <summary>
		/// The session's player, when he can act, and the other entity of his room that msg's key
		/// names, of one of the types; null, else the answer saying why not.
		/// </summary>
		internal JsonObject targetOf(Session session, JsonObject msg, string key, out Entity me, out Entity target, params string[] types)
		{
			me = entityOf(session);
			target = null;
			string why = cannotAct(me);
			if (why != null)
				return answer(0, why);
			target = entityOf(number(msg, key, 0));
			if (target == null || Array.IndexOf(types, target.type) < 0 || target == me || target.roomId != me.roomId)
				return answer(102, "这里没有这个目标。");
			return null;
		}

		/// <summary>Null when the player can act in a room, else why not.</summary>
		internal static string cannotAct(Entity me)
		{
			if (me == null)
				return "角色不存在";
			if (me.roomId == 0)
				return "你不在任何房间里";
			if (me.life != Life.alive)
				return "你现在动弹不得";
			return null;
		}

		/// <summary>Whether the kind's acceptAction holds the action.</summary>
		static bool accepts(Entity e, string action)
		{
			foreach (object a in list(e.row, "acceptAction"))
				if (Convert.ToString(a) == action)
					return true;
			return false;
		}

		/// <summary>The row of a data table with this id; null when none.</summary>
		internal JsonObject rowOf(string table, long id)
		{
			foreach (object o in list(login.data["tables"] as JsonObject, table))
				if (number(o as JsonObject, "id", -1) == id)
					return o as JsonObject;
			return null;
		}

		/// <summary>The entity as the client parses it in a room (Monster, GameNPC, PlayerData).</summary>
		internal JsonObject view(Entity e)
		{
			if (e.type == "player")
				return (JsonObject)copy(e.row);
			JsonObject v = new JsonObject();
			v["entityId"] = e.id;
			v["kindId"] = e.kindId;
			v["roomId"] = e.roomId;
			v["name"] = text(e.row, "name");
			v["type"] = e.type;
			if (e.row != null && e.row.ContainsKey("acceptAction"))
				v["acceptAction"] = copy(e.row["acceptAction"]);
			if (e.type == "mob")
			{
				long areaId;
				roomAreas.TryGetValue(e.roomId, out areaId);
				v["areaId"] = areaId;
				v["englishName"] = text(e.row, "englishName");
				v["kind"] = text(e.row, "kind");
				v["level"] = number(e.row, "level", 1);
				v["hp"] = e.hp;
				v["maxHp"] = e.maxHp;
				v["faint"] = e.life == Life.fainted ? 1 : 0;
				v["died"] = e.life == Life.dead ? 1 : 0;
			}
			return v;
		}

		internal long hpOf(Entity e)
		{
			return e.type == "player" ? number(e.row, "hp", 0) : e.hp;
		}

		internal void setHp(Entity e, long hp)
		{
			if (e.type == "player")
				e.row["hp"] = hp;
			else
				e.hp = hp;
		}

		void setLife(Entity e, Life life)
		{
			e.life = life;
			if (e.type == "player")
			{
				e.row["faint"] = life == Life.fainted ? 1 : 0;
				e.row["died"] = life == Life.dead ? 1 : 0;
			}
		}

		/// <summary>Out of its room; the others there get onRemoveEntities with the reason.</summary>
		internal void leave(Entity e, string action)
		{
			if (e == null || e.roomId == 0)
				return;
			long roomId = e.roomId;
			e.roomId = 0;
			pushRoom(roomId, "onRemoveEntities", removed(e.id, action), 0);
		}

		internal static JsonObject added(string type, JsonObject entity, string action)
		{
			JsonObject all = new JsonObject();
			all[type] = new List<JsonObject> { entity };
			JsonObject reason = new JsonObject();
			reason["action"] = action;
			JsonObject o = new JsonObject();
			o["entities"] = all;
			o["reason"] = reason;
			return o;
		}

		static JsonObject removed(long id, string action)
		{
			JsonObject reason = new JsonObject();
			reason["action"] = action;
			JsonObject o = new JsonObject();
			o["entities"] = new List<object> { id };
			o["reason"] = reason;
			return o;
		}

		internal static JsonObject change(long entityId, string key, long value)
		{
			JsonObject o = new JsonObject();
			o["entityId"] = entityId;
			o["key"] = key;
			o["value"] = value;
			return o;
		}

		/// <summary>Adds n (may be negative) to the player's silver, gold or exp and pushes onChange to him.</summary>
		internal void give(Entity me, string key, long n)
		{
			if (n == 0)
				return;
			me.row[key] = number(me.row, key, 0) + n;
			pushPlayer(me.id, "onChange", change(me.id, key, number(me.row, key, 0)));
		}

		/// <summary>One of the item into the player's bag (onto its stack, else at a free index) and onAddItem to him.</summary>
		internal void addItem(Entity me, long id)
		{
			List<object> items = bagItems(me.row);
			JsonObject item = null;
			foreach (object o in items)
				if (text(o as JsonObject, "type") == "item" && number(o as JsonObject, "id", -1) == id)
					item = o as JsonObject;
			if (item != null)
			{
				item["count"] = number(item, "count", 0) + 1;
			}
			else
			{
				if (items.Count >= number(me.row["bag"] as JsonObject, "itemCount", 20))
					return;
				item = new JsonObject();
				item["key"] = freeIndex(items);
				item["id"] = id;
				item["type"] = "item";
				item["count"] = 1;
				item["img"] = Convert.ToString(id);
				items.Add(item);
			}
			JsonObject what = new JsonObject();
			what["kindId"] = id;
			what["type"] = "item";
			JsonObject add = new JsonObject();
			add["index"] = number(item, "key", 0);
			add["item"] = what;
			pushPlayer(me.id, "onAddItem", add);
		}

		/// <summary>Takes the bag entry out of the player's bag and pushes onRemoveItem {indexs} to him.</summary>
		void removeItem(Entity me, JsonObject item)
		{
			bagItems(me.row).Remove(item);
			JsonObject o = new JsonObject();
			o["indexs"] = new List<object> { number(item, "key", 0) };
			pushPlayer(me.id, "onRemoveItem", o);
		}

		/// <summary>The kept list of the player's bag items (made when missing).</summary>
		internal static List<object> bagItems(JsonObject player)
		{
			JsonObject bag = player.ContainsKey("bag") ? player["bag"] as JsonObject : null;
			if (bag == null)
			{
				bag = new JsonObject();
				bag["itemCount"] = 20;
				player["bag"] = bag;
			}
			List<object> items = bag.ContainsKey("items") ? bag["items"] as List<object> : null;
			if (items == null)
				bag["items"] = items = list(bag, "items");
			return items;
		}

		internal static bool isBody(JsonObject item)
		{
			string type = text(item, "type");
			return type == "mob" || type == "player";
		}

		/// <summary>The lowest bag key not used, from 1 (the client takes an index of 0 or less for no bag cell).</summary>
		internal static int freeIndex(List<object> items)
		{
			HashSet<long> used = new HashSet<long>();
			foreach (object o in items)
				used.Add(number(o as JsonObject, "key", -1));
			int index = 1;
			while (used.Contains(index))
				index++;
			return index;
		}

		internal Session sessionOfPlayer(long id)
		{
			foreach (KeyValuePair<string, JsonObject> kv in login.players)
				if (number(kv.Value, "entityId", number(kv.Value, "id", 0)) == id)
					return login.sessionOf(kv.Key);
			return null;
		}

		internal void pushPlayer(long id, string route, JsonObject msg)
		{
			Session s = sessionOfPlayer(id);
			if (s != null)
				s.push(route, msg);
		}

		/// <summary>
		/// One more of a player's counts kept in his data (killCount, killedCount), pushed to him
		/// as onDataChange {result:[{key, value}]}.
		/// </summary>
		void count(Entity e, string key)
		{
			if (e == null || e.type != "player")
				return;
			JsonObject data = e.row["data"] as JsonObject;
			long value = number(data, key, 0) + 1;
			data[key] = value;
			JsonObject change = new JsonObject();
			change["key"] = key;
			change["value"] = value;
			JsonObject msg = new JsonObject();
			msg["result"] = new List<JsonObject> { change };
			pushPlayer(e.id, "onDataChange", msg);
		}

		/// <summary>Pushes route to each player in the room but except.</summary>
		internal void pushRoom(long roomId, string route, JsonObject msg, long except)
		{
			foreach (Entity e in entitiesIn(roomId))
				if (e.type == "player" && e.id != except)
					pushPlayer(e.id, route, msg);
		}
	}
}
