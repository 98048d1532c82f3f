/*
 * Numeric codes for a client's protocol and transport states and for package and message types;
 * package types start at 1, message types at 0.
 */
using System.Net.Sockets;

namespace Pomelo.DotNetClient
{
    public enum ProtocolState
    {
        start = 1,
        handshaking = 2,
        working = 3,
        closed = 4,
    };

    public enum TransportState
    {
        readHead = 1,
        readBody = 2,
        closed = 3,
    };

    public enum PackageType
    {
        PKG_HANDSHAKE = 1,
        PKG_HANDSHAKE_ACK = 2,
        PKG_HEARTBEAT = 3,
        PKG_DATA = 4,
        PKG_KICK = 5
    }

    public enum MessageType
    {
        MSG_REQUEST = 0,
        MSG_NOTIFY = 1,
        MSG_RESPONSE = 2,
        MSG_PUSH = 3
    }
}
