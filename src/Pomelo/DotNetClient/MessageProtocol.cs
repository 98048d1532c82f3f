/*
 * Turns requests into message bytes and message bytes back into Message objects, between
 * Protocol's packages and PomeloClient's callbacks. The server's route dictionary is held both
 * ways, so encode can shorten a route to its code and decode can turn a code back into a name.
 * Each request's route is remembered by id until its response arrives, because a response carries
 * no route of its own and its body format depends on that route. Protocol builds one instance per
 * handshake from the server's dict and protos.
 */
namespace Pomelo.DotNetClient
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Pomelo.Protobuf;
    using Decoder = Pomelo.Protobuf.Decoder;
    using Encoder = Pomelo.Protobuf.Encoder;
    using SimpleJson;

    /// <summary>
    /// A message is a flag byte (type &lt;&lt; 1 | route compressed), the request id as a base-128
    /// varint for a request or response, the route for a request, notify or push (the dict's
    /// 2-byte id, or a length byte and the UTF-8 name), then the body: protobuf when the route
    /// has a proto (client protos going out, server protos coming in), else UTF-8 JSON.
    /// </summary>
    public class MessageProtocol
    {
        /// <summary>
        /// Route name to the 2-byte code the server assigned; abbrs holds the same mapping reversed
        /// for decoding.
        /// </summary>
        private Dictionary<string, ushort> dict = new Dictionary<string, ushort>();
        private Dictionary<ushort, string> abbrs = new Dictionary<ushort, string>();
        private JsonObject encodeProtos;
        private JsonObject decodeProtos;
        private Protobuf protobuf;
        /// <summary>
        /// Request id to route, filled by encode on the caller's thread and emptied by decode on
        /// the receive thread, hence the locks around it.
        /// </summary>
        private Dictionary<uint, string> reqMap = new Dictionary<uint, string>();

        public MessageProtocol(JsonObject dict, JsonObject clientProtos, JsonObject serverProtos)
        {
            if (dict != null)
            {
                foreach (KeyValuePair<string, object> pair in dict)
                {
                    ushort code = Convert.ToUInt16(pair.Value);
                    this.dict[pair.Key] = code;
                    this.abbrs[code] = pair.Key;
                }
            }
            // Missing proto sets become empty objects, so ContainsKey in encode and decode is
            // simply false and bodies go as JSON.
            this.encodeProtos = clientProtos == null ? new JsonObject() : clientProtos;
            this.decodeProtos = serverProtos == null ? new JsonObject() : serverProtos;
            this.protobuf = new Protobuf(this.encodeProtos, this.decodeProtos);
        }

        /// <summary>
        /// Encodes a request; its route is kept by id to read the response's body.
        /// </summary>
        public byte[] encode(string route, uint id, JsonObject msg)
        {
            MemoryStream buffer = new MemoryStream();
            ushort code;
            // compressed tells whether the route is in the server's dictionary; only then is code
            // meaningful.
            bool compressed = this.dict.TryGetValue(route, out code);
            buffer.WriteByte((byte) (((int) MessageType.MSG_REQUEST << 1) | (compressed ? 1 : 0)));
            byte[] idBytes = Encoder.encodeUInt32(id);
            buffer.Write(idBytes, 0, idBytes.Length);
            lock (this.reqMap)
            {
                this.reqMap[id] = route;
            }
            if (compressed)
            {
                // High byte first: code 0x0102 goes out as 0x01 then 0x02, and decode rebuilds it
                // in the same order.
                buffer.WriteByte((byte) (code >> 8));
                buffer.WriteByte((byte) code);
            }
            else
            {
                byte[] routeBytes = Encoding.UTF8.GetBytes(route);
                // The length has to fit in one byte; this exception reaches the caller of
                // PomeloClient.request.
                if (routeBytes.Length > 255)
                {
                    throw new ArgumentException("pomelo: route too long: " + route);
                }
                buffer.WriteByte((byte) routeBytes.Length);
                buffer.Write(routeBytes, 0, routeBytes.Length);
            }
            // Routes with a client proto go as protobuf; otherwise msg.ToString() gives the JSON
            // text.
            byte[] body = this.encodeProtos.ContainsKey(route) ? this.protobuf.encode(route, msg) : Encoding.UTF8.GetBytes(msg.ToString());
            buffer.Write(body, 0, body.Length);
            return buffer.ToArray();
        }

        public Message decode(byte[] buffer)
        {
            int offset = 0;
            byte flag = buffer[offset++];
            // Bits 1 to 3 of the flag hold the type; bit 0 tells whether the route is a dictionary
            // code.
            MessageType type = (MessageType) ((flag >> 1) & 0x07);
            uint id = 0;
            // Only requests and responses carry an id; for any other type id stays 0.
            if (type == MessageType.MSG_REQUEST || type == MessageType.MSG_RESPONSE)
            {
                int length;
                id = Decoder.decodeUInt32(offset, buffer, out length);
                offset += length;
            }
            string route = null;
            // A response has no route on the wire, so the one stored for its id is taken out; an
            // unknown id leaves route null and the body is read as JSON.
            if (type == MessageType.MSG_RESPONSE)
            {
                lock (this.reqMap)
                {
                    if (this.reqMap.TryGetValue(id, out route))
                    {
                        this.reqMap.Remove(id);
                    }
                }
            }
            else if ((flag & 1) == 1)
            {
                // Decode side of the two-byte code; a code missing from abbrs leaves route null.
                ushort code = (ushort) ((buffer[offset] << 8) | buffer[offset + 1]);
                offset += 2;
                this.abbrs.TryGetValue(code, out route);
            }
            else
            {
                int length = buffer[offset++];
                route = Encoding.UTF8.GetString(buffer, offset, length);
                offset += length;
            }
            // Everything after the header is the body, possibly zero bytes.
            byte[] body = new byte[buffer.Length - offset];
            Array.Copy(buffer, offset, body, 0, body.Length);
            JsonObject data;
            if (route != null && this.decodeProtos.ContainsKey(route))
            {
                data = this.protobuf.decode(route, body);
            }
            else
            {
                // An empty body, or JSON that is not an object, gives null here, which the return
                // turns into an empty JsonObject so callers never see a null body.
                data = body.Length == 0 ? null : global::SimpleJson.SimpleJson.DeserializeObject(Encoding.UTF8.GetString(body)) as JsonObject;
            }
            return new Message(type, id, route, data == null ? new JsonObject() : data);
        }
    }
}
