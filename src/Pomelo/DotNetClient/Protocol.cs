/*
 * Drives one connection through its states: start sends the handshake, processHandshake switches
 * to working and starts the heartbeat timer, and from then on data packages are decoded by the
 * MessageProtocol built from the handshake answer. Packages arrive on the Transporter's receive
 * thread, heartbeats fire on a timer thread and send runs on the caller's thread, so state is
 * volatile and the switch to working and the switch to closed happen under the same lock. Every
 * close goes through the Transporter, whose close handler marks the state closed, stops the timer
 * and tells PomeloClient.
 */
namespace Pomelo.DotNetClient
{
    using System;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using garnotix.units;
    using SimpleJson;

    /// <summary>
    /// The package level: handshake, heartbeat, data and kick. The heartbeat goes out every
    /// interval the server gave; three intervals without a package from the server close the
    /// connection.
    /// </summary>
    public class Protocol
    {
        private PomeloClient pc;
        private Transporter transporter;
        private MessageProtocol messageProtocol;
        private volatile ProtocolState state;
        private Action<JsonObject> handshakeCallback;
        private Timer heartbeatTimer;
        private long heartbeatInterval;
        /// <summary>
        /// Tick count in milliseconds of the last package of any kind from the server; heartbeat
        /// compares it with the current time.
        /// </summary>
        private long lastReceive;

        public Protocol(PomeloClient pc, Socket socket)
        {
            this.pc = pc;
            this.transporter = new Transporter(socket, this.processPackage, this.onTransportClose);
            this.state = ProtocolState.start;
        }

        public void start(JsonObject user, Action<JsonObject> callback)
        {
            this.handshakeCallback = callback;
            this.state = ProtocolState.handshaking;
            this.lastReceive = Environment.TickCount64;
            // The receive thread starts before the handshake goes out, so the server's answer is
            // read.
            this.transporter.start();
            JsonObject sys = new JsonObject();
            sys["type"] = "unity-socket";
            sys["version"] = "0.3.0";
            JsonObject msg = new JsonObject();
            msg["sys"] = sys;
            // A null user is sent as an empty object.
            msg["user"] = user == null ? new JsonObject() : user;
            this.transporter.send(PackageProtocol.encode(PackageType.PKG_HANDSHAKE, Encoding.UTF8.GetBytes(msg.ToString())));
        }

        /// <summary>
        /// Sends a request; false when the connection is not (or no longer) working.
        /// </summary>
        public bool send(string route, uint id, JsonObject msg)
        {
            if (this.state != ProtocolState.working)
            {
                LogManager.debug("pomelo: not connected, request dropped", route);
                return false;
            }
            this.transporter.send(PackageProtocol.encode(PackageType.PKG_DATA, this.messageProtocol.encode(route, id, msg)));
            return true;
        }

        public void close()
        {
            this.transporter.close();
        }

        private void processPackage(PackageType type, byte[] body)
        {
            // Every package counts as a sign of life, including types the switch does not handle,
            // such as PKG_HEARTBEAT.
            Interlocked.Exchange(ref this.lastReceive, Environment.TickCount64);
            switch (type)
            {
                case PackageType.PKG_HANDSHAKE:
                    // A handshake package outside the handshaking state is ignored, as is a data
                    // package before the handshake completes.
                    if (this.state == ProtocolState.handshaking)
                    {
                        this.processHandshake(body);
                    }
                    break;
                case PackageType.PKG_DATA:
                    if (this.state == ProtocolState.working)
                    {
                        this.pc.processMessage(this.messageProtocol.decode(body));
                    }
                    break;
                // A kick closes the connection; its body is only logged.
                case PackageType.PKG_KICK:
                    LogManager.debug("pomelo: kicked", Encoding.UTF8.GetString(body));
                    this.close();
                    break;
            }
        }

        private void processHandshake(byte[] body)
        {
            JsonObject answer = global::SimpleJson.SimpleJson.DeserializeObject(Encoding.UTF8.GetString(body)) as JsonObject;
            // The answer must be a JSON object whose code is 200; anything else closes the
            // connection before any MessageProtocol exists.
            if (answer == null || !answer.ContainsKey("code") || Convert.ToInt32(answer["code"]) != 200)
            {
                LogManager.debug("pomelo: handshake refused", answer);
                this.close();
                return;
            }
            JsonObject sys = field(answer, "sys");
            JsonObject protos = field(sys, "protos");
            // Missing parts come back as empty objects from field, so a server sending no dict or
            // protos yields full route names and JSON bodies.
            this.messageProtocol = new MessageProtocol(field(sys, "dict"), field(protos, "client"), field(protos, "server"));
            this.transporter.send(PackageProtocol.encode(PackageType.PKG_HANDSHAKE_ACK, null));
            lock (this)
            {
                // If the transport closed while the answer was processed, the state stays closed
                // and no timer starts, since onTransportClose has already run and would never
                // dispose it.
                if (this.state == ProtocolState.closed)
                {
                    return;
                }
                this.state = ProtocolState.working;
                if (sys.ContainsKey("heartbeat") && Convert.ToInt64(sys["heartbeat"]) > 0)
                {
                    // The server gives seconds: heartbeat 10 means a package every 10000 ms and a
                    // close after more than 30000 ms of silence.
                    this.heartbeatInterval = Convert.ToInt64(sys["heartbeat"]) * 1000;
                    this.heartbeatTimer = new Timer(this.heartbeat, null, this.heartbeatInterval, this.heartbeatInterval);
                }
            }
            if (this.handshakeCallback != null)
            {
                // Called on the receive thread after the state is working, so the callback can
                // already send requests.
                this.handshakeCallback(answer);
            }
        }

        private void heartbeat(object state)
        {
            if (this.state != ProtocolState.working)
            {
                return;
            }
            // Interlocked.Read keeps the 64-bit read whole on 32-bit platforms, since
            // processPackage writes it from another thread.
            if (Environment.TickCount64 - Interlocked.Read(ref this.lastReceive) > this.heartbeatInterval * 3)
            {
                LogManager.debug("pomelo: heartbeat timeout");
                this.close();
                return;
            }
            // A heartbeat is a bare header with length 0.
            this.transporter.send(PackageProtocol.encode(PackageType.PKG_HEARTBEAT, null));
        }

        private void onTransportClose()
        {
            lock (this)
            {
                // Set under the lock processHandshake uses, so a timer can't be started after this
                // disposal.
                this.state = ProtocolState.closed;
                if (this.heartbeatTimer != null)
                {
                    this.heartbeatTimer.Dispose();
                }
            }
            this.pc.onClose();
        }

        private static JsonObject field(JsonObject obj, string key)
        {
            object value;
            // Missing keys, a null object and non-object values all give a fresh empty object, so
            // lookups can be chained without null checks.
            if (obj != null && obj.TryGetValue(key, out value) && value is JsonObject)
            {
                return (JsonObject) value;
            }
            return new JsonObject();
        }
    }
}
