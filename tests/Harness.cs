using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// What every test starts from: the server stand-ins on 127.0.0.1 (through GAME_HOSTS), a
	/// fresh data folder, and no objects left from the test before.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected GameTest()
		{
			Host.Servers.start();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
			Engine.reset();
		}

		public virtual void Dispose()
		{
			com.spring.jsgs.socket.SocketClient.disconnect();
			Engine.runUntil(() => false, 0.1f);
			Engine.reset();
		}

		/// <summary>
		/// Runs frames until done() holds; fails the test when the time is up.
		/// </summary>
		protected static void until(Func<bool> done, float seconds = 10f)
		{
			Assert.True(Engine.runUntil(done, seconds), "timed out");
		}
	}
}

namespace Tests
{
	using com.spring.jsgs.loginScene;

	/// <summary>
	/// A start of the game as the host makes it, on the spring channel, up to the login panel.
	/// </summary>
	public abstract class LoginTest : GameTest
	{
		protected LoginTest()
		{
			UCSdkManager.currentChannel = UCSdkManager.Channel.spring;
			Host.Scenes.register();
			restart();
		}

		/// <summary>
		/// The login scene loaded anew, up to its login panel.
		/// </summary>
		protected static void restart()
		{
			Engine.reset();
			Application.LoadLevel("loginScenes");
			until(() => shown("loginPanel/loginBtn"));
			Engine.frame(0.03f);
		}

		protected static string text(string path)
		{
			return Host.Ui.find<UILabel>(path).text;
		}

		protected static void type(string path, string value)
		{
			Host.Ui.find<UIInput>(path).value = value;
		}

		protected static void click(string path)
		{
			Assert.True(Host.Ui.click(path), "cannot touch " + path);
		}

		protected static bool shown(string path)
		{
			return GameObject.Find(path) != null;
		}

		/// <summary>
		/// Logs in with what the login panel holds (a guest when it is empty) and enters the
		/// server the server panel offers.
		/// </summary>
		protected static void enterTheServer()
		{
			click("loginPanel/loginBtn");
			until(() => shown("serverPanel/currentServerLabel") && text("serverPanel/currentServerLabel") != string.Empty);
			click("serverPanel/enterBtn");
		}

		/// <summary>The player this test plays, as the game server keeps it.</summary>
		protected static SimpleJson.JsonObject kept(string name)
		{
			foreach (SimpleJson.JsonObject p in Stubs.Servers.LoginRoutes.of(Host.Servers.game).players.Values)
				if (Convert.ToString(p["name"]) == name)
					return p;
			return null;
		}

		/// <summary>
		/// A new guest's role made level 10 in the novice village by the server: entering the game
		/// again sends it back to the login scene, to the account safety panel.
		/// </summary>
		protected static void backFromTheVillage(string name)
		{
			guestIntoGame(name);
			lock (Host.Servers.game.sync)
				kept(name)["level"] = 10;
			Application.LoadLevel("loginScenes");
			until(() => shown("loginPanel/loginBtn"));
			Engine.frame(0.03f);
			enterTheServer();
			until(() => shown("accountSafe/btn_next"));
			Engine.frame(0.03f);
		}

		/// <summary>
		/// A new guest (a new device) enters the server, names a role and reaches the main scene.
		/// </summary>
		protected static void guestIntoGame(string name)
		{
			Environment.SetEnvironmentVariable("GAME_DEVICE_ID", Guid.NewGuid().ToString());
			intoGame(name);
		}

		/// <summary>
		/// Logs in with what the login panel holds, enters, names a new role and reaches the
		/// main scene.
		/// </summary>
		protected static void intoGame(string name)
		{
			enterTheServer();
			until(() => shown("nicknamePanel/nicknameInput") && Host.Ui.find<UIInput>("nicknamePanel/nicknameInput").value != string.Empty);
			type("nicknamePanel/nicknameInput", name);
			until(() => text("nicknamePanel/alterLabel") == "恭喜您！该昵称可以使用。");
			click("nicknamePanel/enterBtn");
			until(() => Engine.loadedScene == "mainScene");
		}
	}
}

namespace Tests
{
	using System.Collections.Generic;
	using System.Threading;
	using Pomelo.DotNetClient;
	using SimpleJson;

	/// <summary>
	/// A second player, talking to the game server stand-in through the Pomelo client: signed in
	/// with a token of the account service, a new account's role in the novice village. It keeps
	/// the pushes it gets.
	/// </summary>
	public class OtherPlayer : IDisposable
	{
		private readonly PomeloClient client;
		public readonly List<KeyValuePair<string, JsonObject>> pushes = new List<KeyValuePair<string, JsonObject>>();
		public JsonObject player;

		/// <summary>Signs in as uid (a new one when null); a new account makes a role named name.</summary>
		public OtherPlayer(string name, string uid = null)
		{
			client = new PomeloClient((route, data) => {
				lock (pushes)
					pushes.Add(new KeyValuePair<string, JsonObject>(route, data));
			}, () => { });
			ManualResetEvent connected = new ManualResetEvent(false);
			client.connect("127.0.0.1", Host.Servers.gamePort, data => connected.Set());
			Assert.True(connected.WaitOne(5000), "not connected");
			player = (JsonObject)request("connector.entryHandler.entry", "token", Stubs.Servers.Tokens.issue(uid ?? Guid.NewGuid().ToString("N"))).GetValueOrDefault("player");
			if (player == null)
				player = (JsonObject)request("connector.roleHandler.createPlayer", "name", name, "sex", 1, "menpaiId", 1200)["player"];
			request("area.playerHandler.enterScene");
		}

		/// <summary>Sends route with the key, value pairs; gives the answer.</summary>
		public JsonObject request(string route, params object[] keyValues)
		{
			JsonObject msg = new JsonObject();
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
				msg[Convert.ToString(keyValues[i])] = keyValues[i + 1];
			JsonObject answer = null;
			ManualResetEvent done = new ManualResetEvent(false);
			client.request(route, msg, data => {
				answer = data;
				done.Set();
			});
			Assert.True(done.WaitOne(5000), "no answer to " + route);
			return answer;
		}

		public long entityId
		{
			get { return Convert.ToInt64(player["entityId"]); }
		}

		public void Dispose()
		{
			client.disconnect();
		}
	}
}

namespace Tests
{
	using System.Collections.Generic;
	using com.spring.jsgs.domain;
	using com.spring.mainScene;
	using com.spring.mainScene.Popups;
	using SimpleJson;
	using Stubs.Servers;

	/// <summary>
	/// A start into the main scene: what the player touches there (map, room, entity and action
	/// buttons by their labels) and what the game server keeps.
	/// </summary>
	public abstract class MainSceneTest : LoginTest
	{
		/// <summary>The active button whose label says text.</summary>
		protected static GameObject labelled(string text)
		{
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			{
				UILabel l = (UILabel)o;
				if (l.text.Contains(text) && l.transform.parent.GetComponent<UIButton>() != null)
					return l.transform.parent.gameObject;
			}
			return null;
		}


		protected static SceneRoutes scene
		{
			get { return SceneRoutes.of(Host.Servers.game); }
		}

		protected static MainSceneControl main
		{
			get { return (MainSceneControl)UnityEngine.Object.FindObjectOfType(typeof(MainSceneControl)); }
		}

		protected static InfoPanelManager info
		{
			get { return (InfoPanelManager)UnityEngine.Object.FindObjectOfType(typeof(InfoPanelManager)); }
		}

		/// <summary>Touches the active button whose label says text.</summary>
		protected static void touch(string text)
		{
			until(() => labelled(text) != null);
			Engine.frame(0.03f);
			Assert.True(UICamera.click(labelled(text)), "cannot touch " + text);
		}

		/// <summary>Touches the map button of a room and waits until the player is in it.</summary>
		protected static void enter(string room)
		{
			touch(room);
			until(() => shown("ComeBack") && info.titleLabel.text == room);
			Engine.frame(0.03f);
		}

		/// <summary>Touches what is in the room, then the action button that says action.</summary>
		protected static void act(string entity, string action)
		{
			until(() => shown(entity));
			click(entity);
			touch(action);
		}

		/// <summary>The entity id of one of that kind in the player's room, an alive one when there is one.</summary>
		protected static long idOf(string kind)
		{
			lock (Host.Servers.game.sync)
			{
				List<SceneRoutes.Entity> all = scene.entitiesIn(DataCache.roomData.roomId).FindAll(e => e.row != null && Convert.ToString(e.row["name"]) == kind);
				return (all.Find(e => e.life == SceneRoutes.Life.alive) ?? all[0]).id;
			}
		}

		/// <summary>A new role, made level 10 (or level) in area 1100 by the server, enters the game again.</summary>
		protected static void intoTheCity(string name, int level = 10)
		{
			guestIntoGame(name);
			until(() => labelled("村长家") != null);
			lock (Host.Servers.game.sync)
			{
				kept(name)["level"] = level;
				kept(name)["areaId"] = 1100;
			}
			Application.LoadLevel("loginScenes");
			until(() => shown("serverPanel/enterBtn") || shown("loginPanel/loginBtn"));
			Engine.frame(0.03f);
			enterTheServer();
			until(() => Engine.loadedScene == "mainScene");
		}
	}
}
