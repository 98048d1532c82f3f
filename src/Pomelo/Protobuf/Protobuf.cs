/*
 * Holds one encoder and one decoder, each built from its own proto table, and passes encode and
 * decode calls to them with the route name.
 */
namespace Pomelo.Protobuf
{
    using SimpleJson;

    public class Protobuf
    {
        private MsgDecoder decoder;
        private MsgEncoder encoder;

        public Protobuf(JsonObject encodeProtos, JsonObject decodeProtos)
        {
            this.encoder = new MsgEncoder(encodeProtos);
            this.decoder = new MsgDecoder(decodeProtos);
        }

        public byte[] encode(string route, JsonObject msg)
        {
            return this.encoder.encode(route, msg);
        }

        public JsonObject decode(string route, byte[] buffer)
        {
            return this.decoder.decode(route, buffer);
        }
    }
}
