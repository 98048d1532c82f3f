// Plain stand-in for the game's Pomelo servers (gateway, connector, area and chat on one port):
// Pomelo package and message framing over TCP, handshake, heartbeat, request → response, push
// and kick. Bodies are JSON (the handshake gives an empty dict and no protos). Requests go to
// the handlers table by route; what the client sent is kept in memory on this server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleJson;

namespace Stubs.Servers
{
	/// <summary>
	/// One client connection.
	/// </summary>
	public class Session
	{
		const int PKG_HANDSHAKE = 1, PKG_HANDSHAKE_ACK = 2, PKG_HEARTBEAT = 3, PKG_DATA = 4, PKG_KICK = 5;
		const int MSG_REQUEST = 0, MSG_NOTIFY = 1, MSG_RESPONSE = 2, MSG_PUSH = 3;

		internal readonly int id;
		private readonly GameServer server;
		private readonly Socket socket;
		private readonly object sendLock = new object();
		private long lastReceive = Environment.TickCount64;
		private int closed;

		internal Session(GameServer server, Socket socket, int id)
		{
			this.server = server;
			this.socket = socket;
			this.id = id;
		}

		internal long idleMs
		{
			get { return Environment.TickCount64 - Interlocked.Read(ref lastReceive); }
		}

		public void push(string route, JsonObject msg)
		{
			MemoryStream m = new MemoryStream();
			m.WriteByte(MSG_PUSH << 1);
			writeRoute(m, route);
			writeBody(m, msg);
			send(PKG_DATA, m.ToArray());
		}

		/// <summary>
		/// Pushes onKick with the reason, sends the kick package and closes.
		/// </summary>
		public void kick(string reason)
		{
			JsonObject msg = new JsonObject();
			msg["reason"] = reason;
			push("onKick", msg);
			send(PKG_KICK, Encoding.UTF8.GetBytes(msg.ToString()));
			close();
		}

		public void close()
		{
			if (Interlocked.Exchange(ref closed, 1) == 1)
				return;
			try
			{
				socket.Shutdown(SocketShutdown.Both);
			}
			catch (Exception)
			{
			}
			socket.Close();
			server.removeSession(this);
		}

		internal void run()
		{
			byte[] head = new byte[4];
			try
			{
				while (closed == 0 && read(head))
				{
					byte[] body = new byte[(head[1] << 16) | (head[2] << 8) | head[3]];
					if (!read(body))
						break;
					Interlocked.Exchange(ref lastReceive, Environment.TickCount64);
					switch (head[0])
					{
						case PKG_HANDSHAKE:
							send(PKG_HANDSHAKE, Encoding.UTF8.GetBytes(server.handshakeAnswer().ToString()));
							break;
						case PKG_HEARTBEAT:
							send(PKG_HEARTBEAT, new byte[0]);
							break;
						case PKG_DATA:
							onMessage(body);
							break;
					}
				}
			}
			catch (Exception)
			{
			}
			close();
		}

		void onMessage(byte[] buffer)
		{
			int offset = 0;
			int flag = buffer[offset++];
			int type = (flag >> 1) & 7;
			uint reqId = 0;
			if (type == MSG_REQUEST)
			{
				int shift = 0;
				byte b;
				do
				{
					b = buffer[offset++];
					reqId |= (uint)(b & 0x7f) << shift;
					shift += 7;
				}
				while (b >= 0x80);
			}
			// The dict is empty, so the client never compresses a route.
			int length = buffer[offset++];
			string route = Encoding.UTF8.GetString(buffer, offset, length);
			offset += length;
			string json = Encoding.UTF8.GetString(buffer, offset, buffer.Length - offset);
			JsonObject msg = json.Trim().Length == 0 ? new JsonObject() : global::SimpleJson.SimpleJson.DeserializeObject(json) as JsonObject;
			JsonObject answer = server.handle(this, route, msg ?? new JsonObject());
			if (type == MSG_REQUEST && answer != null)
			{
				MemoryStream m = new MemoryStream();
				m.WriteByte(MSG_RESPONSE << 1);
				do
				{
					byte b = (byte)(reqId & 0x7f);
					reqId >>= 7;
					m.WriteByte(reqId != 0 ? (byte)(b | 0x80) : b);
				}
				while (reqId != 0);
				writeBody(m, answer);
				send(PKG_DATA, m.ToArray());
			}
		}

		static void writeRoute(MemoryStream m, string route)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(route);
			m.WriteByte((byte)bytes.Length);
			m.Write(bytes, 0, bytes.Length);
		}

		static void writeBody(MemoryStream m, JsonObject msg)
		{
			byte[] bytes = Encoding.UTF8.GetBytes((msg ?? new JsonObject()).ToString());
			m.Write(bytes, 0, bytes.Length);
		}

		void send(int type, byte[] body)
		{
			if (closed != 0)
				return;
			byte[] package = new byte[4 + body.Length];
			package[0] = (byte)type;
			package[1] = (byte)(body.Length >> 16);
			package[2] = (byte)(body.Length >> 8);
			package[3] = (byte)body.Length;
			Array.Copy(body, 0, package, 4, body.Length);
			try
			{
				lock (sendLock)
					socket.Send(package);
			}
			catch (Exception)
			{
				close();
			}
		}

		bool read(byte[] buffer)
		{
			int offset = 0;
			while (offset < buffer.Length)
			{
				int n = socket.Receive(buffer, offset, buffer.Length - offset, SocketFlags.None);
				if (n <= 0)
					return false;
				offset += n;
			}
			return true;
		}
	}

	/// <summary>
	/// The game's Pomelo servers on 127.0.0.1. Add a route with
	/// <c>server.handlers["area.playerHandler.x"] = (session, msg) => answer;</c>: a handler gets the
	/// request's body and returns the answer (null for none). Handlers run one at a time (under
	/// sync), so they can share this server's state without locks of their own.
	/// </summary>
	public class GameServer
	{
		public string serverName;
		/// <summary>Heartbeat interval in seconds given in the handshake.</summary>
		private const int heartbeat = 3;
		public int port;
		public readonly object sync = new object();
		public readonly Dictionary<string, Func<Session, JsonObject, JsonObject>> handlers = new Dictionary<string, Func<Session, JsonObject, JsonObject>>();
		/// <summary>The player name each uid has on this server.</summary>
		public readonly Dictionary<string, string> playerNames = new Dictionary<string, string>();

		private TcpListener listener;
		private readonly List<Session> sessionList = new List<Session>();
		private int nextSessionId;
		private Timer heartbeatTimer;

		public GameServer(string serverName)
		{
			this.serverName = serverName;
			handlers["gateway.gatewayHandler.getServerListByUid"] = getServerListByUid;
		}

		/// <summary>The open sessions, as they are now.</summary>
		public Session[] sessions
		{
			get
			{
				lock (sessionList)
					return sessionList.ToArray();
			}
		}

		/// <summary>
		/// Listens on 127.0.0.1:port (0 picks a free port; port then holds the one taken).
		/// </summary>
		public void start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
			TcpListener l = listener;
			Thread accept = new Thread(() => acceptLoop(l));
			accept.IsBackground = true;
			accept.Name = "game-server-accept";
			accept.Start();
			// A client silent for three intervals is gone.
			heartbeatTimer = new Timer(delegate {
				foreach (Session s in sessions)
					if (s.idleMs > heartbeat * 3000L)
						s.close();
			}, null, heartbeat * 1000, heartbeat * 1000);
		}

		public void stop()
		{
			if (heartbeatTimer != null)
				heartbeatTimer.Dispose();
			heartbeatTimer = null;
			if (listener != null)
				listener.Stop();
			listener = null;
			foreach (Session s in sessions)
				s.close();
		}

		/// <summary>Pushes route to every open session.</summary>
		public void push(string route, JsonObject msg)
		{
			foreach (Session s in sessions)
				s.push(route, msg);
		}

		internal JsonObject handshakeAnswer()
		{
			JsonObject sys = new JsonObject();
			sys["heartbeat"] = heartbeat;
			sys["dict"] = new JsonObject();
			JsonObject answer = new JsonObject();
			answer["code"] = 200;
			answer["sys"] = sys;
			return answer;
		}

		internal JsonObject handle(Session session, string route, JsonObject msg)
		{
			Func<Session, JsonObject, JsonObject> handler;
			lock (sync)
			{
				if (!handlers.TryGetValue(route, out handler))
					return error(500, "no handler for " + route);
				try
				{
					return handler(session, msg);
				}
				catch (Exception e)
				{
					return error(500, e.Message);
				}
			}
		}

		internal void removeSession(Session s)
		{
			lock (sessionList)
				sessionList.Remove(s);
		}

		void acceptLoop(TcpListener l)
		{
			while (true)
			{
				Socket socket;
				try
				{
					socket = l.AcceptSocket();
				}
				catch (Exception)
				{
					return;
				}
				socket.NoDelay = true;
				Session s = new Session(this, socket, Interlocked.Increment(ref nextSessionId));
				lock (sessionList)
					sessionList.Add(s);
				Thread t = new Thread(s.run);
				t.IsBackground = true;
				t.Name = "game-server-session-" + s.id;
				t.Start();
			}
		}

		static JsonObject error(int code, string msg)
		{
			JsonObject answer = new JsonObject();
			answer["code"] = code;
			answer["msg"] = msg;
			return answer;
		}

		JsonObject getServerListByUid(Session session, JsonObject msg)
		{
			string uid = msg.ContainsKey("uid") ? Convert.ToString(msg["uid"]) : string.Empty;
			string name;
			JsonObject server = new JsonObject();
			server["serverName"] = serverName;
			server["busy"] = 0;
			server["host"] = "127.0.0.1";
			server["clientPort"] = port;
			server["playerName"] = playerNames.TryGetValue(uid, out name) ? name : string.Empty;
			JsonObject answer = new JsonObject();
			answer["code"] = 200;
			answer["serverList"] = new List<JsonObject> { server };
			return answer;
		}
	}
}
