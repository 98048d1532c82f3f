using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using garnotix.units;
using com.spring.jsgs.domain;
using Pomelo.DotNetClient;
using SimpleJson;

namespace com.spring.jsgs.socket
{
	/// <summary>
	/// The game's one Pomelo connection. Answers, pushes and the close come off the socket's
	/// thread into a queue that is emptied on the frame loop (GlobalManager.update), so every
	/// callback runs on the game's thread. What a closed connection still had queued is dropped,
	/// except its "disconnect" message, which is dispatched once per connection (but for one the
	/// server kicked).
	/// </summary>
	public static class SocketClient
	{
		private static PomeloClient client;
		private static Dictionary<string, List<Action<JsonObject>>> listeners = new Dictionary<string, List<Action<JsonObject>>>();
		private static Queue<Action> queue = new Queue<Action>();
		private static PomeloClient kicked;

		static SocketClient()
		{
			GlobalManager.update.addEvent(update);
		}

		/// <summary>
		/// The address for a server name: the one GAME_HOSTS gives it
		/// ("name=address[:port];…", the port left out), else what DNS gives.
		/// </summary>
		public static string getIp(string name)
		{
			string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS");
			if (!string.IsNullOrEmpty(hosts))
			{
				foreach (string entry in hosts.Split(';'))
				{
					int eq = entry.IndexOf('=');
					if (eq > 0 && string.Equals(entry.Substring(0, eq).Trim(), name, StringComparison.OrdinalIgnoreCase))
					{
						string address = entry.Substring(eq + 1).Trim();
						int colon = address.LastIndexOf(':');
						if (colon > 0 && address.IndexOf(':') == colon)
						{
							address = address.Substring(0, colon);
						}
						return address;
					}
				}
			}
			IPAddress ip;
			if (IPAddress.TryParse(name, out ip))
			{
				return name;
			}
			try
			{
				IPAddress[] addresses = Dns.GetHostAddresses(name);
				foreach (IPAddress a in addresses)
				{
					if (a.AddressFamily == AddressFamily.InterNetwork)
					{
						return a.ToString();
					}
				}
				if (addresses.Length > 0)
				{
					return addresses[0].ToString();
				}
			}
			catch (Exception e)
			{
				LogManager.debug("getIp", name, e.Message);
			}
			return name;
		}

		/// <summary>
		/// Closes the connection there was, connects and handshakes; callback gets the handshake
		/// answer.
		/// </summary>
		public static void connet(string ip, int port, Action<JsonObject> callback)
		{
			disconnect();
			PomeloClient c = null;
			c = new PomeloClient(
				(route, data) => enqueue(() => onPush(c, route, data)),
				() => enqueue(() => onClose(c)));
			client = c;
			LogManager.debug("connect", ip, port);
			c.connect(ip, port, (answer) => enqueue(() => {
				if (c == client && callback != null)
				{
					callback(answer);
				}
			}));
		}

		/// <summary>
		/// Sends route with the message made of the key, value pairs; callback gets the answer's
		/// code (500 when it has none) and the answer.
		/// </summary>
		public static void request(string route, Action<int, JsonObject> callback, params object[] keyValues)
		{
			JsonObject msg = new JsonObject();
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				msg[Convert.ToString(keyValues[i])] = keyValues[i + 1];
			}
			PomeloClient c = client;
			if (c == null)
			{
				LogManager.debug("not connected, request dropped", route);
				return;
			}
			c.request(route, msg, (data) => enqueue(() => {
				if (c != client || callback == null)
				{
					return;
				}
				int code = data.ContainsKey("code") ? Convert.ToInt32(data["code"]) : 500;
				callback(code, data);
			}));
		}

		public static void addEventListener(string route, Action<JsonObject> handler)
		{
			List<Action<JsonObject>> list;
			if (!listeners.TryGetValue(route, out list))
			{
				list = new List<Action<JsonObject>>();
				listeners[route] = list;
			}
			list.Add(handler);
		}

		public static void removerAllListener()
		{
			listeners.Clear();
		}

		public static void disconnect()
		{
			PomeloClient c = client;
			client = null;
			if (c != null)
			{
				c.disconnect();
			}
		}

		private static void onPush(PomeloClient c, string route, JsonObject data)
		{
			if (c != client)
			{
				return;
			}
			if (route == EventsCode.onKick)
			{
				DataCache.isKickOut = true;
				kicked = c;
			}
			List<Action<JsonObject>> list;
			if (listeners.TryGetValue(route, out list))
			{
				foreach (Action<JsonObject> handler in list.ToArray())
				{
					handler(data);
				}
			}
		}

		private static void onClose(PomeloClient c)
		{
			if (c == client)
			{
				client = null;
			}
			LogManager.debug("disconnected");
			// A kicked connection ends through the game's kick path (DataCache.isKickOut).
			if (c != kicked)
			{
				MessageManager.dispatch("disconnect");
			}
		}

		private static void enqueue(Action action)
		{
			lock (queue)
			{
				queue.Enqueue(action);
			}
		}

		private static void update()
		{
			while (true)
			{
				Action action;
				lock (queue)
				{
					if (queue.Count == 0)
					{
						return;
					}
					action = queue.Dequeue();
				}
				action();
			}
		}
	}
}
