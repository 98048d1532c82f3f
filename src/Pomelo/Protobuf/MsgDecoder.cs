/*
 * Turns a protobuf body back into a JsonObject using the server protos for its route. decode sets
 * the shared buffer and offset, then decodeMsg reads tag after tag up to a limit, decodeProp reads
 * one value by its type and recurses into decodeMsg for nested messages with a limit at the nested
 * message's end, and readUInt32 and readFixed advance the offset as they read.
 */
namespace Pomelo.Protobuf
{
    using System;
    using System.Text;
    using SimpleJson;

    /// <summary>
    /// Reads pomelo's protobuf back into a JsonObject shaped as SimpleJson reads JSON: integers
    /// as long, float and double as double, repeated fields as a JsonObject keyed "0", "1", ….
    /// </summary>
    public class MsgDecoder
    {
        private ProtoSet protos;
        private byte[] buffer;
        private int offset;

        public MsgDecoder(JsonObject protos)
        {
            this.protos = new ProtoSet(protos);
        }

        public JsonObject decode(string route, byte[] buffer)
        {
            ProtoMessage proto = this.protos.get(route);
            if (proto == null)
            {
                throw new ArgumentException("protobuf: no proto for route " + route);
            }
            // buffer and offset are instance state for the whole recursive read, so calls on one
            // decoder are serialized.
            lock (this)
            {
                this.buffer = buffer;
                this.offset = 0;
                return this.decodeMsg(proto, buffer.Length);
            }
        }

        private JsonObject decodeMsg(ProtoMessage proto, int limit)
        {
            JsonObject msg = new JsonObject();
            while (this.offset < limit)
            {
                uint head = this.readUInt32();
                ProtoMessage.Field field;
                // The field number is the head without its low 3 bits; the wire type in those bits
                // is not used, the proto's type decides how to read.
                if (!proto.tags.TryGetValue((int) (head >> 3), out field))
                {
                    throw new FormatException("protobuf: unknown tag " + (head >> 3));
                }
                if (field.option == "repeated")
                {
                    object list;
                    // The list is created at the field's first occurrence, and later occurrences
                    // keep appending to it.
                    if (!msg.TryGetValue(field.name, out list))
                    {
                        list = new JsonObject();
                        msg[field.name] = list;
                    }
                    this.decodeArray((JsonObject) list, proto, field.type);
                }
                else
                {
                    msg[field.name] = this.decodeProp(proto, field.type);
                }
            }
            return msg;
        }

        private void decodeArray(JsonObject list, ProtoMessage proto, string type)
        {
            // For types ProtoMessage.isSimple accepts, a count comes first and that many values
            // follow; any other type brings one element per tag.
            int count = ProtoMessage.isSimple(type) ? (int) this.readUInt32() : 1;
            for (int i = 0; i < count; i++)
            {
                // Keys are the current count, so elements get "0", "1", … in arrival order.
                list[list.Count.ToString()] = this.decodeProp(proto, type);
            }
        }

        private object decodeProp(ProtoMessage proto, string type)
        {
            switch (type)
            {
                case "uint32":
                    return (long) this.readUInt32();
                case "sint32":
                    uint n = this.readUInt32();
                    // Undoes zigzag: 3 gives 1 ^ -1 = -2, and 4 gives 2 ^ 0 = 2.
                    return (long) ((int) (n >> 1) ^ -(int) (n & 1));
                case "float":
                    return (double) BitConverter.ToSingle(this.readFixed(4), 0);
                case "double":
                    return BitConverter.ToDouble(this.readFixed(8), 0);
                case "string":
                    int length = (int) this.readUInt32();
                    string s = Encoding.UTF8.GetString(this.buffer, this.offset, length);
                    this.offset += length;
                    return s;
                default:
                    ProtoMessage inner = proto.find(type);
                    int size = (int) this.readUInt32();
                    // The nested message ends size bytes after its length prefix.
                    return this.decodeMsg(inner, this.offset + size);
            }
        }

        private uint readUInt32()
        {
            int length;
            uint n = Decoder.decodeUInt32(this.offset, this.buffer, out length);
            // A length of 0 from Decoder is treated as the buffer running out mid-number.
            if (length == 0)
            {
                throw new FormatException("protobuf: message ends early");
            }
            this.offset += length;
            return n;
        }

        private byte[] readFixed(int length)
        {
            byte[] bytes = new byte[length];
            Array.Copy(this.buffer, this.offset, bytes, 0, length);
            this.offset += length;
            // The wire holds little-endian bytes; on a big-endian host they are reversed before
            // BitConverter reads them.
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }
    }
}
