/*
 * Carries one message from MessageProtocol.decode to PomeloClient.processMessage: its type,
 * request id (0 when none is sent), route and body.
 */
namespace Pomelo.DotNetClient
{
    using SimpleJson;

    public class Message
    {
        public MessageType type;
        public uint id;
        public string route;
        public JsonObject data;

        public Message(MessageType type, uint id, string route, JsonObject data)
        {
            this.type = type;
            this.id = id;
            this.route = route;
            this.data = data;
        }
    }
}
