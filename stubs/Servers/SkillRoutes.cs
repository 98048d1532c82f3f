// Plain stand-in for the game server's routes of the property popup: learning, comprehending and
// giving up a skill, the fight set, the security code and ending a role.
// What the players did (the skills learned and their levels, the fight set, the potential points
// learning took, the talents it raised) is kept in the players of LoginRoutes, the security
// codes beside them by player id (a player's custom.securityCode only says one is set, as the
// client reads it, so no client is sent a code); the skills and their sects come from the
// fightskill table, what learning costs from "skills" in data/tables.json.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SimpleJson;
using static Stubs.Servers.LoginRoutes;

namespace Stubs.Servers
{
	/// <summary>
	/// The skill routes of one GameServer: <c>SkillRoutes.register(server)</c>, after
	/// LoginRoutes.register, adds them to its handlers. Handlers run under the server's sync.
	/// </summary>
	public class SkillRoutes
	{
		public readonly GameServer server;
		public readonly LoginRoutes login;
		/// <summary>Each player's security code, by player id.</summary>
		public readonly Dictionary<long, string> codes = new Dictionary<long, string>();
		private readonly JsonObject settings;

		public static SkillRoutes register(GameServer server)
		{
			return new SkillRoutes(server, LoginRoutes.of(server));
		}

		private SkillRoutes(GameServer server, LoginRoutes login)
		{
			this.server = server;
			this.login = login;
			settings = login.data.ContainsKey("skills") ? login.data["skills"] as JsonObject : null;
			server.handlers["area.playerHandler.learnSkill"] = learnSkill;
			server.handlers["area.playerHandler.lingwuSkill"] = lingwuSkill;
			server.handlers["area.playerHandler.fangqiSkill"] = fangqiSkill;
			server.handlers["area.playerHandler.setSkills"] = setSkills;
			server.handlers["area.playerHandler.setSecurityCode"] = setSecurityCode;
			server.handlers["area.playerHandler.suicide"] = suicide;
		}

		// ---- routes ----

		/// <summary>
		/// A skill of the player's sect he has not learned, from its requireLevel, for learnPoints
		/// potential points (onChange skillPoint): learned at level 1 (onUpgradeSkill). Code 1, status
		/// true, skill and result {msg}; else code 0 and result {msg}.
		/// </summary>
		JsonObject learnSkill(Session session, JsonObject msg)
		{
			JsonObject player = login.playerOf(session);
			if (player == null)
				return answer(500, "角色不存在");
			JsonObject row = skillOf(number(msg, "skillId", 0));
			if (row == null)
				return result(0, "没有这门武功。", null);
			string name = text(row, "name");
			if (text(row, "menpai") != text(login.menpaiOf(number(player, "menpaiId", 0)), "englishName"))
				return result(0, name + "不是你门派的武功。", null);
			if (learned(player, number(row, "id", 0)) != null)
				return result(0, "你已经学会了" + name + "。", null);
			if (number(player, "level", 1) < number(row, "requireLevel", 0))
				return result(0, "你的等级不够，学不了" + name + "。", null);
			long cost = number(settings, "learnPoints", 10);
			if (!pay(session, player, cost))
				return result(0, "你的潜能不够，学习" + name + "需要" + cost + "点潜能。", null);
			JsonObject skill = new JsonObject();
			skill["skillId"] = number(row, "id", 0);
			skill["level"] = 1;
			skill["id"] = number(row, "id", 0);
			kept(player, "fightSkills").Add(skill);
			kept(skillKinds(player), text(row, "kind")).Add(number(row, "id", 0));
			pushSkill(session, skill);
			return result(1, "你学会了" + name + "。", skill);
		}

		/// <summary>
		/// A learned skill no higher than the player's literacy (his literate level) rises a level
		/// for lingwuPoints potential points (onChange skillPoint, onUpgradeSkill); each
		/// talentEvery levels raise the talent of its kind (onUpgradeTalent). Code 1, status true,
		/// skill and result {msg}; else code 0 and result {msg}.
		/// </summary>
		JsonObject lingwuSkill(Session session, JsonObject msg)
		{
			JsonObject player = login.playerOf(session);
			if (player == null)
				return answer(500, "角色不存在");
			JsonObject row = skillOf(number(msg, "skillId", 0));
			JsonObject skill = row != null ? learned(player, number(row, "id", 0)) : null;
			if (skill == null)
				return result(0, "你还没有学会这门武功。", null);
			string name = text(row, "name");
			long level = number(skill, "level", 0);
			JsonObject basic = (player["data"] as JsonObject)["basicSkillMap"] as JsonObject;
			if (number(basic["literate"] as JsonObject, "level", 0) < level)
				return result(0, "你的读书写字不够，领悟不了更深的" + name + "。", null);
			long cost = number(settings, "lingwuPoints", 20);
			if (!pay(session, player, cost))
				return result(0, "你的潜能不够，领悟" + name + "需要" + cost + "点潜能。", null);
			skill["level"] = ++level;
			pushSkill(session, skill);
			if (level % number(settings, "talentEvery", 5) == 0)
				raiseTalent(session, player, text(row, "kind"));
			return result(1, "你对" + name + "的领悟更深了，达到了" + level + "级。", skill);
		}

		/// <summary>
		/// With the player's security code (code), a learned skill is given up: out of his skills,
		/// their kinds and his fight set (onUpgradeSkill at level 0). Code 1 and msg; else 0 and msg.
		/// </summary>
		JsonObject fangqiSkill(Session session, JsonObject msg)
		{
			JsonObject player = login.playerOf(session);
			if (player == null)
				return answer(500, "角色不存在");
			string why = checkCode(player, text(msg, "code"));
			if (why != null)
				return answer(0, why);
			long id = number(msg, "skillId", 0);
			JsonObject skill = learned(player, id);
			if (skill == null)
				return answer(0, "你还没有学会这门武功。");
			kept(player, "fightSkills").Remove(skill);
			JsonObject row = skillOf(id);
			kept(skillKinds(player), text(row, "kind")).Remove(id);
			kept(player["custom"] as JsonObject, "performList").Remove(id);
			skill["level"] = 0;
			pushSkill(session, skill);
			return answer(1, "你放弃了" + text(row, "name") + "。");
		}

		/// <summary>
		/// skillIds, skills the player has learned, become his fight set (custom.performList), which
		/// his next fight uses. Code 1 and msg; else 0 and msg.
		/// </summary>
		JsonObject setSkills(Session session, JsonObject msg)
		{
			JsonObject player = login.playerOf(session);
			if (player == null)
				return answer(500, "角色不存在");
			JsonObject ids = msg.ContainsKey("skillIds") ? msg["skillIds"] as JsonObject : null;
			List<object> set = new List<object>();
			for (int i = 0; ids != null && ids.ContainsKey(Convert.ToString(i)); i++)
			{
				long id = Convert.ToInt64(ids[Convert.ToString(i)]);
				if (learned(player, id) == null)
					return answer(0, "你还没有学会这门武功。");
				set.Add(id);
			}
			(player["custom"] as JsonObject)["performList"] = set;
			return answer(1, "常用技能设置成功。");
		}

		/// <summary>
		/// code (4 to 8 letters or digits) becomes the player's security code; changing one needs
		/// the one there was (originCode). custom.securityCode becomes 1. Code 1; else 0 and msg.
		/// </summary>
		JsonObject setSecurityCode(Session session, JsonObject msg)
		{
			JsonObject player = login.playerOf(session);
			if (player == null)
				return answer(500, "角色不存在");
			string code = text(msg, "code");
			if (!Regex.IsMatch(code, "^[A-Za-z0-9]{4,8}$"))
				return answer(0, "安全码由4~8个字母或数字组成");
			long id = number(player, "id", 0);
			string old;
			if (codes.TryGetValue(id, out old) && text(msg, "originCode") != old)
				return answer(0, "原安全码错误。");
			codes[id] = code;
			(player["custom"] as JsonObject)["securityCode"] = 1;
			return answer(1, null);
		}

		/// <summary>
		/// With the player's security code (code), his role ends: out of the server's players and
		/// out of his room; the account may make a new one. Code 1; else 0 and msg.
		/// </summary>
		JsonObject suicide(Session session, JsonObject msg)
		{
			JsonObject player = login.playerOf(session);
			if (player == null)
				return answer(500, "角色不存在");
			string why = checkCode(player, text(msg, "code"));
			if (why != null)
				return answer(0, why);
			string uid = login.uidOf(session);
			login.players.Remove(uid);
			server.playerNames.Remove(uid);
			codes.Remove(number(player, "id", 0));
			SceneRoutes scene = SceneRoutes.of(server);
			if (scene != null)
				scene.leave(scene.entityOf(number(player, "entityId", 0)), "leave");
			return answer(1, null);
		}

		// ---- helpers ----

		/// <summary>Null when code is the player's security code, else why not.</summary>
		string checkCode(JsonObject player, string code)
		{
			string kept;
			if (!codes.TryGetValue(number(player, "id", 0), out kept))
				return "你还没有设置安全码。";
			return kept == code ? null : "安全码错误。";
		}

		/// <summary>Takes cost potential points (onChange skillPoint); false when he has too few.</summary>
		static bool pay(Session session, JsonObject player, long cost)
		{
			long points = number(player, "skillPoint", 0);
			if (points < cost)
				return false;
			player["skillPoint"] = points - cost;
			change(session, player, "onChange", "skillPoint", points - cost);
			return true;
		}

		/// <summary>One more of the talent a skill of the kind trains, in the player and his data (onUpgradeTalent).</summary>
		static void raiseTalent(Session session, JsonObject player, string kind)
		{
			string key = kind == "force" ? "gg" : kind == "dodge" ? "sf" : kind == "literate" ? "wx" : "bl";
			long value = number(player, key, 0) + 1;
			player[key] = value;
			(player["data"] as JsonObject)[key] = value;
			change(session, player, "onUpgradeTalent", key, value);
		}

		static void change(Session session, JsonObject player, string route, string key, long value)
		{
			JsonObject o = new JsonObject();
			o["entityId"] = number(player, "entityId", number(player, "id", 0));
			o["key"] = key;
			o["value"] = value;
			session.push(route, o);
		}

		static void pushSkill(Session session, JsonObject skill)
		{
			JsonObject o = new JsonObject();
			o["skill"] = copy(skill);
			session.push("onUpgradeSkill", o);
		}

		static JsonObject result(int code, string msg, JsonObject skill)
		{
			JsonObject r = new JsonObject();
			r["msg"] = msg;
			JsonObject a = answer(code, null);
			a["result"] = r;
			if (skill != null)
			{
				a["status"] = true;
				a["skill"] = copy(skill);
			}
			return a;
		}

		/// <summary>The row of the fightskill table with this id; null when none.</summary>
		JsonObject skillOf(long id)
		{
			foreach (object o in list(login.data["tables"] as JsonObject, "fightskill"))
				if (number(o as JsonObject, "id", -1) == id)
					return o as JsonObject;
			return null;
		}

		/// <summary>The player's kept skill with this id; null when he has not learned it.</summary>
		static JsonObject learned(JsonObject player, long id)
		{
			foreach (object o in kept(player, "fightSkills"))
				if (number(o as JsonObject, "skillId", -1) == id)
					return o as JsonObject;
			return null;
		}

		/// <summary>The skills the player has of each kind (data.skillKindMap).</summary>
		static JsonObject skillKinds(JsonObject player)
		{
			JsonObject data = player["data"] as JsonObject;
			return data != null ? data["skillKindMap"] as JsonObject : null;
		}

		/// <summary>The kept list under key (made when missing).</summary>
		static List<object> kept(JsonObject o, string key)
		{
			List<object> l = o.ContainsKey(key) ? o[key] as List<object> : null;
			if (l == null)
				o[key] = l = list(o, key);
			return l;
		}
	}
}
