// Plain stand-in for the game server's fight routes: attacking to kill or to knock out, sparring
// and challenging, the rounds that follow, unique skills, potions, buffs and fleeing.
// Who fights whom, the skills' cooldowns and the buffs are kept per server in memory; both sides'
// life, inner strength (np) and stamina (jp) are those SceneRoutes keeps. Each round's damage is
// computed from the two sides' figures (arm strength, level, bone; a buff's bonus); the moves and
// unique skills come from the game data tables (fightskill, perform, character) and the fight
// settings from data/tables.json. The loser of a kill or a knock-out is put down through
// SceneRoutes.knockOut; a spar or a challenge ends when one side is down to half his life.
using System;
using System.Collections.Generic;
using SimpleJson;
using static Stubs.Servers.LoginRoutes;
using Entity = Stubs.Servers.SceneRoutes.Entity;

namespace Stubs.Servers
{
	/// <summary>
	/// The fight routes of one GameServer: <c>FightRoutes.register(server)</c>, after
	/// SceneRoutes.register, adds them to its handlers, and <c>FightRoutes.of(server)</c> gives
	/// them back. Handlers and rounds run under the server's sync.
	/// </summary>
	public class FightRoutes
	{
		class Fight
		{
			public Entity a, b;
			/// <summary>"kill" or "hit" (until one side is down), "fight" or "challenge" (until one is down to half his life).</summary>
			public string type;
			public bool bStrikes, over;
		}

		class Buff
		{
			public Entity entity;
			public string type;
			public string msg;
			/// <summary>What it adds to the entity's damage, in percent.</summary>
			public long bonus;
		}

		private static readonly Dictionary<GameServer, FightRoutes> registered = new Dictionary<GameServer, FightRoutes>();

		public readonly SceneRoutes scene;
		/// <summary>Seconds between two blows of a fight.</summary>
		public double roundSeconds;
		/// <summary>The stamina (jp) a try to flee costs.</summary>
		public long fleeJp;

		private readonly Dictionary<long, Fight> fights = new Dictionary<long, Fight>();
		private readonly Dictionary<string, DateTime> readyAt = new Dictionary<string, DateTime>();
		private readonly List<Buff> buffs = new List<Buff>();

		/// <summary>Adds the fight routes to server, whose SceneRoutes must be registered already.</summary>
		public static FightRoutes register(GameServer server)
		{
			FightRoutes routes = new FightRoutes(server, SceneRoutes.of(server));
			lock (registered)
				registered[server] = routes;
			return routes;
		}

		/// <summary>The fight routes registered on server; null when none.</summary>
		public static FightRoutes of(GameServer server)
		{
			FightRoutes routes;
			lock (registered)
				return registered.TryGetValue(server, out routes) ? routes : null;
		}

		private FightRoutes(GameServer server, SceneRoutes scene)
		{
			this.scene = scene;
			JsonObject settings = scene.login.data.ContainsKey("fight") ? scene.login.data["fight"] as JsonObject : null;
			roundSeconds = settings != null && settings.ContainsKey("roundSeconds") ? Convert.ToDouble(settings["roundSeconds"]) : 1;
			fleeJp = number(settings, "fleeJp", 10);
			server.handlers["area.fightHandler.attack"] = (session, msg) => {
				string type = text(msg, "type");
				return type == "kill" || type == "hit" ? start(session, msg, type) : answer(17, null);
			};
			server.handlers["area.fightHandler.fight"] = (session, msg) => start(session, msg, "fight");
			server.handlers["area.fightHandler.challenge"] = (session, msg) => start(session, msg, "challenge");
			server.handlers["area.fightHandler.performSkill"] = performSkill;
			server.handlers["area.fightHandler.dose"] = dose;
			server.handlers["area.fightHandler.flee"] = flee;
		}

		// ---- routes ----

		/// <summary>
		/// The player takes on a mob or player of his room (a challenge: a player, or a mob of the
		/// kind mirror); the rounds start, the player striking first. A fainted target is killed
		/// at once on "kill". Code 1; else the ErrorData code that fits (102 not there, 14 no
		/// mirror, 26 fighting it already, 13 busy) or 0, with msg.
		/// </summary>
		JsonObject start(Session session, JsonObject msg, string type)
		{
			Entity me, target;
			JsonObject refused = scene.targetOf(session, msg, "targetId", out me, out target, "mob", "player");
			if (refused != null)
				return refused;
			if (type == "challenge" && target.type == "mob" && text(target.row, "kind") != "mirror")
				return answer(14, null);
			if (target.life == SceneRoutes.Life.fainted && type == "kill" && scene.knockOut(me.id, target.id, true))
				return answer(1, null);
			if (target.life != SceneRoutes.Life.alive)
				return answer(0, text(target.row, "name") + "已经倒下了。");
			Fight busy;
			if (fights.TryGetValue(me.id, out busy))
				return busy.a == target || busy.b == target ? answer(26, null) : answer(0, "你正和别人交手。");
			if (fights.ContainsKey(target.id))
				return answer(13, null);
			Fight f = new Fight();
			f.a = me;
			f.b = target;
			f.type = type;
			fights[me.id] = fights[target.id] = f;
			scene.later(roundSeconds, () => round(f));
			return answer(1, null);
		}

		/// <summary>
		/// The player's unique skill skillId of his skill nextSkillId, in his fight: its np is
		/// spent (onChange) and its cooldown starts; the room gets onPerform {areaId, attackerId,
		/// targetId, skillId, performId, result {result, damage, npUse, msg {perform}}}. A skill
		/// with a buff puts it on him (onAddBuff, onRemoveBuff when its seconds are over), any
		/// other strikes the opponent for twice a blow. Code 1; else code and msg (20 level, 5 np,
		/// 0 not ready or not his).
		/// </summary>
		JsonObject performSkill(Session session, JsonObject msg)
		{
			Entity me = scene.entityOf(session);
			Fight f;
			if (me == null || !fights.TryGetValue(me.id, out f))
				return answer(0, "你没有在战斗中。");
			long id = number(msg, "skillId", 0), skillId = number(msg, "nextSkillId", 0);
			JsonObject perform = scene.rowOf("perform", id);
			if (perform == null || !list(scene.rowOf("fightskill", skillId), "perform").Contains(id) || !list(me.row, "fightSkills").Exists(s => number(s as JsonObject, "skillId", 0) == skillId))
				return answer(0, "你不会这个绝招。");
			if (number(me.row, "level", 1) < number(perform, "requireLevel", 0))
				return answer(20, null);
			long np = number(me.row, "np", 0), npUse = number(perform, "npuse", 0);
			if (np < npUse)
				return answer(5, "你没有足够的内力。");
			string key = me.id + ":" + id;
			if (readyAt.ContainsKey(key) && readyAt[key] > DateTime.UtcNow)
				return answer(0, text(perform, "name") + "还没有准备好。");
			readyAt[key] = DateTime.UtcNow.AddSeconds(number(perform, "cooldown", 0));
			me.row["np"] = np - npUse;
			scene.pushRoom(me.roomId, "onChange", SceneRoutes.change(me.id, "np", np - npUse), 0);
			Entity target = f.a == me ? f.b : f.a;
			bool buff = text(perform, "buff").Length > 0;
			JsonObject result = new JsonObject();
			result["result"] = 1;
			result["damage"] = buff ? 0 : 2 * damageOf(me, target);
			result["npUse"] = npUse;
			JsonObject said = new JsonObject();
			said["perform"] = text(perform, "msg");
			result["msg"] = said;
			long areaId;
			scene.roomAreas.TryGetValue(me.roomId, out areaId);
			JsonObject use = new JsonObject();
			use["areaId"] = areaId;
			use["attackerId"] = me.id;
			use["targetId"] = buff ? me.id : target.id;
			use["skillId"] = skillId;
			use["performId"] = id;
			use["result"] = result;
			scene.pushRoom(me.roomId, "onPerform", use, 0);
			if (buff)
				addBuff(me, perform);
			else
				strike(f, me, target, Convert.ToInt64(result["damage"]), null);
			return answer(1, null);
		}

		/// <summary>
		/// The player, in a room, takes a medicine of his bag that heals type (hp, np): one fewer
		/// (onRemoveItem {indexs}), the value raised by what it heals (percent of the maximum, as an
		/// item used from the bag heals), up to its maximum (onChange
		/// to the room). Code 1 and the new value under type; else 0 (none in the bag), 53 (full)
		/// or 0 and msg.
		/// </summary>
		JsonObject dose(Session session, JsonObject msg)
		{
			Entity me = scene.entityOf(session);
			string why = SceneRoutes.cannotAct(me);
			if (why != null)
				return answer(0, why);
			string type = text(msg, "type");
			JsonObject item = null, row = null;
			foreach (object o in SceneRoutes.bagItems(me.row))
			{
				row = text(o as JsonObject, "type") == "item" ? scene.rowOf("item", number(o as JsonObject, "id", 0)) : null;
				if (text(row, "kind") == "medicine" && type.Length > 0 && number(row, type, 0) > 0)
				{
					item = o as JsonObject;
					break;
				}
			}
			if (item == null)
				return answer(0, null);
			long value = number(me.row, type, 0), max = number(me.row, "max" + char.ToUpper(type[0]) + type.Substring(1), 0);
			if (value >= max)
				return answer(53, null);
			value = Math.Min(max, value + (type == "jp" ? number(row, type, 0) : max * number(row, type, 0) / 100));
			me.row[type] = value;
			scene.pushRoom(me.roomId, "onChange", SceneRoutes.change(me.id, type, value), 0);
			item["count"] = number(item, "count", 1) - 1;
			if (number(item, "count", 0) <= 0)
				SceneRoutes.bagItems(me.row).Remove(item);
			JsonObject removed = new JsonObject();
			removed["indexs"] = new List<object> { number(item, "key", 0) };
			scene.pushPlayer(me.id, "onRemoveItem", removed);
			JsonObject a = answer(1, null);
			a[type] = value;
			return a;
		}

		/// <summary>
		/// The player tries to get away from his fight, for fleeJp of his stamina (onChange): he
		/// does when his agility (sf) is not below his opponent's, and the fight is over. Code 1;
		/// else 16 (no stamina) or 0, with msg.
		/// </summary>
		JsonObject flee(Session session, JsonObject msg)
		{
			Entity me = scene.entityOf(session);
			Fight f;
			if (me == null || !fights.TryGetValue(me.id, out f))
				return answer(0, "你没有在战斗中。");
			long jp = number(me.row, "jp", 0);
			if (jp < fleeJp)
				return answer(16, null);
			me.row["jp"] = jp - fleeJp;
			scene.pushPlayer(me.id, "onChange", SceneRoutes.change(me.id, "jp", jp - fleeJp));
			Entity other = f.a == me ? f.b : f.a;
			if (number(me.row, "sf", 0) < number(other.row, "sf", 0))
				return answer(0, "你被" + text(other.row, "name") + "缠住了，脱不开身。");
			stop(f);
			return answer(1, null);
		}

		// ---- rounds ----

		/// <summary>
		/// One blow, the two sides in turn (onAttack {attackerId, targetId, skillId, result
		/// {result 1, damage}}), while both can fight on in the same room (a player still online).
		/// </summary>
		void round(Fight f)
		{
			if (f.over)
				return;
			Entity s = f.bStrikes ? f.b : f.a, t = f.bStrikes ? f.a : f.b;
			f.bStrikes = !f.bStrikes;
			if (!canFight(s) || !canFight(t) || s.roomId != t.roomId)
			{
				stop(f);
				return;
			}
			long damage = damageOf(s, t);
			JsonObject result = new JsonObject();
			result["result"] = 1;
			result["damage"] = damage;
			strike(f, s, t, damage, attack(s, t, result));
			if (!f.over)
				scene.later(roundSeconds, () => round(f));
		}

		/// <summary>
		/// The target loses damage of his life (onChange, then the blow's onAttack when given), unless
		/// a kill or knock-out brings him down: then the fight ends, s the winner; a spar or a
		/// challenge ends after the blow that brings him to half his life or less (at least 1).
		/// </summary>
		void strike(Fight f, Entity s, Entity t, long damage, JsonObject blow)
		{
			long left = scene.hpOf(t) - damage;
			bool yields = f.type != "kill" && f.type != "hit";
			if (left <= 0 && !yields)
			{
				end(f, s, t);
				return;
			}
			scene.setHp(t, Math.Max(1, left));
			scene.pushRoom(t.roomId, "onChange", SceneRoutes.change(t.id, "hp", scene.hpOf(t)), 0);
			if (blow != null)
				scene.pushRoom(t.roomId, "onAttack", blow, 0);
			if (yields && left <= maxHpOf(t) / 2)
				end(f, s, t);
		}

		/// <summary>
		/// The end of a fight: a killed or knocked-out loser is put down through knockOut (a mob's
		/// experience and silver go to the player who won: onChange, the bonus in the onAttack,
		/// onUpgrade when he reaches the next level from level 10); a spar's or challenge's loser
		/// yields (onAttack result 43), a challenge's end told to everyone (onBattleMsg).
		/// </summary>
		void end(Fight f, Entity winner, Entity loser)
		{
			stop(f);
			if (f.type == "kill" || f.type == "hit")
			{
				scene.knockOut(winner.id, loser.id, f.type == "kill", reward(winner, loser));
				return;
			}
			JsonObject result = new JsonObject();
			result["result"] = 43;
			result["damage"] = 0;
			scene.pushRoom(loser.roomId, "onAttack", attack(winner, loser, result), 0);
			if (f.type != "challenge")
				return;
			JsonObject news = new JsonObject();
			news["msg"] = text(winner.row, "name") + "在挑战中战胜了" + text(loser.row, "name") + "。";
			scene.server.push("onBattleMsg", news);
		}

		JsonObject reward(Entity winner, Entity loser)
		{
			if (winner.type != "player" || loser.type != "mob")
				return null;
			JsonObject bonus = new JsonObject();
			bonus["exp"] = number(loser.row, "experience", 0);
			bonus["silver"] = number(loser.row, "silver", 0);
			scene.give(winner, "exp", number(bonus, "exp", 0));
			scene.give(winner, "silver", number(bonus, "silver", 0));
			long level = number(winner.row, "level", 1), need = number(winner.row, "nextNeedExp", 100);
			if (level >= 10 && number(winner.row, "exp", 0) >= need)
			{
				winner.row["level"] = level + 1;
				winner.row["exp"] = number(winner.row, "exp", 0) - need;
				JsonObject upgrade = new JsonObject();
				upgrade["player"] = copy(winner.row);
				scene.pushPlayer(winner.id, "onUpgrade", upgrade);
			}
			return bonus;
		}

		void stop(Fight f)
		{
			f.over = true;
			foreach (Entity e in new Entity[] { f.a, f.b })
			{
				Fight kept;
				if (fights.TryGetValue(e.id, out kept) && kept == f)
					fights.Remove(e.id);
			}
		}

		/// <summary>The buff of the perform row on e, for its buffSeconds (onAddBuff, then onRemoveBuff {entityId, buffType, msg}).</summary>
		void addBuff(Entity e, JsonObject perform)
		{
			Buff b = new Buff();
			b.entity = e;
			b.type = text(perform, "buff");
			b.msg = text(perform, "desc");
			b.bonus = number(perform, "bonus", 0);
			buffs.Add(b);
			tell(b, "onAddBuff");
			scene.later(number(perform, "buffSeconds", 0), delegate {
				buffs.Remove(b);
				tell(b, "onRemoveBuff");
			});
		}

		/// <summary>To the room the buffed one is in, or to him when in none.</summary>
		void tell(Buff b, string route)
		{
			JsonObject o = new JsonObject();
			o["entityId"] = b.entity.id;
			o["buffType"] = b.type;
			o["msg"] = b.msg;
			if (b.entity.roomId != 0)
				scene.pushRoom(b.entity.roomId, route, o, 0);
			else
				scene.pushPlayer(b.entity.id, route, o);
		}

		// ---- figures ----

		/// <summary>Twice the arm strength (bl) and five times the level, less the target's bone (gg); at least 1; raised by the striker's buffs.</summary>
		long damageOf(Entity s, Entity t)
		{
			long bonus = 0;
			foreach (Buff b in buffs)
				if (b.entity == s)
					bonus += b.bonus;
			long damage = Math.Max(1, 2 * number(s.row, "bl", 0) + 5 * number(s.row, "level", 1) - number(t.row, "gg", 0));
			return damage * (100 + bonus) / 100;
		}

		/// <summary>A player's basic unarmed skill; a mob's first skill of its kind; 0 (a plain blow) when none.</summary>
		long moveOf(Entity e)
		{
			if (e.type == "player")
				return number(child(child(child(e.row, "data"), "basicSkillMap"), "unarmed"), "skillId", 0);
			long id;
			long.TryParse(text(e.row, "fightSkills").Split(',')[0], out id);
			return id;
		}

		static JsonObject child(JsonObject o, string key)
		{
			return o != null && o.ContainsKey(key) ? o[key] as JsonObject : null;
		}

		long maxHpOf(Entity e)
		{
			return e.type == "player" ? number(e.row, "maxHp", 0) : e.maxHp;
		}

		bool canFight(Entity e)
		{
			return e.life == SceneRoutes.Life.alive && e.roomId != 0 && (e.type != "player" || scene.sessionOfPlayer(e.id) != null);
		}

		JsonObject attack(Entity s, Entity t, JsonObject result)
		{
			JsonObject o = new JsonObject();
			o["attackerId"] = s.id;
			o["targetId"] = t.id;
			o["skillId"] = moveOf(s);
			o["result"] = result;
			return o;
		}
	}
}
