/*
 * Owns one connection's lifecycle: connect opens the socket and, once it is up, builds a Protocol
 * that handshakes and then feeds decoded messages back through processMessage. request assigns an
 * id and keeps its callback until processMessage sees the matching response. One lock on the
 * instance guards the socket, the protocol, the id counter, the callbacks and the closing flag,
 * since connect's continuation, the caller and the receive thread all touch them. Every way the
 * connection ends funnels into onClose.
 */
namespace Pomelo.DotNetClient
{
    using System;
    using System.Collections.Generic;
    using System.Net.Sockets;
    using System.Threading;
    using garnotix.units;
    using SimpleJson;

    /// <summary>
    /// One connection to a Pomelo server. Answers, pushes and the close are handed on from the
    /// socket's thread; the caller moves them where it wants them. The close handler runs once,
    /// also when the connection could not be made.
    /// </summary>
    public class PomeloClient
    {
        private Socket socket;
        private Protocol protocol;
        /// <summary>
        /// Ids start at 1 and rise by one per request; each id keys both callbacks and
        /// MessageProtocol's route map.
        /// </summary>
        private uint reqId = 1;
        private Dictionary<uint, Action<JsonObject>> callbacks = new Dictionary<uint, Action<JsonObject>>();
        private Action<string, JsonObject> onPush;
        private Action onDisconnect;
        private bool closing;
        /// <summary>
        /// Set to 1 by the first onClose; an int so Interlocked.Exchange can swap it.
        /// </summary>
        private int closed;

        public PomeloClient(Action<string, JsonObject> onPush, Action onDisconnect)
        {
            this.onPush = onPush;
            this.onDisconnect = onDisconnect;
        }

        /// <summary>
        /// Connects without blocking, then handshakes; callback gets the server's handshake answer.
        /// </summary>
        public void connect(string host, int port, Action<JsonObject> callback)
        {
            Socket s = new Socket(SocketType.Stream, ProtocolType.Tcp);
            s.NoDelay = true;
            lock (this)
            {
                // Stored before connecting so disconnect can close the socket while the connect is
                // still pending.
                this.socket = s;
            }
            s.ConnectAsync(host, port).ContinueWith(t =>
            {
                lock (this)
                {
                    // A disconnect during the connect ends here too, without a log line, and still
                    // reports the close.
                    if (t.IsFaulted || t.IsCanceled || this.closing)
                    {
                        if (!this.closing)
                        {
                            LogManager.debug("pomelo: connect failed", host, port, t.Exception == null ? null : t.Exception.GetBaseException().Message);
                        }
                        s.Close();
                        this.onClose();
                        return;
                    }
                    this.protocol = new Protocol(this, s);
                }
                // Outside the lock; the handshake answer reaches callback later, on the receive
                // thread.
                this.protocol.start(null, callback);
            });
        }

        public void request(string route, JsonObject msg, Action<JsonObject> action)
        {
            uint id;
            Protocol p;
            lock (this)
            {
                p = this.protocol;
                if (p == null || this.closing)
                {
                    LogManager.debug("pomelo: not connected, request dropped", route);
                    return;
                }
                id = this.reqId++;
                this.callbacks[id] = action;
            }
            // When Protocol refuses, the callback is dropped so it is not kept for a response that
            // cannot arrive.
            if (!p.send(route, id, msg))
            {
                lock (this)
                {
                    this.callbacks.Remove(id);
                }
            }
        }

        public void disconnect()
        {
            Protocol p;
            lock (this)
            {
                this.closing = true;
                p = this.protocol;
                // No Protocol yet means the connect is pending; with closing set, its continuation
                // takes the failure branch, which calls onClose.
                if (p == null && this.socket != null)
                {
                    this.socket.Close();
                }
            }
            if (p != null)
            {
                p.close();
            }
        }

        internal void processMessage(Message msg)
        {
            if (msg.type == MessageType.MSG_RESPONSE)
            {
                Action<JsonObject> action;
                lock (this)
                {
                    if (this.callbacks.TryGetValue(msg.id, out action))
                    {
                        this.callbacks.Remove(msg.id);
                    }
                }
                // Callbacks run outside the lock; a response with no stored callback, or one
                // stored as null, is ignored.
                if (action != null)
                {
                    action(msg.data);
                }
            }
            else if (msg.type == MessageType.MSG_PUSH && this.onPush != null)
            {
                this.onPush(msg.route, msg.data);
            }
        }

        internal void onClose()
        {
            // Only the first caller gets 0 back, so onDisconnect runs once whether the connect
            // failed or the transport closed.
            if (Interlocked.Exchange(ref this.closed, 1) == 0 && this.onDisconnect != null)
            {
                this.onDisconnect();
            }
        }
    }
}
