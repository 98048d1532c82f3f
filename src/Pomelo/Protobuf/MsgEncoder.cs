/*
 * Builds a protobuf body from a JsonObject using the client protos for its route, the counterpart
 * of MsgDecoder. encodeMsg walks the message's own keys, not the proto's, so fields are written in
 * the JsonObject's enumeration order; each known field becomes tag plus value, repeated fields go
 * through toList and encodeArray, and nested messages are encoded into a separate stream first
 * because their byte length must precede them. encode throws ArgumentException when the route has
 * no proto.
 */
namespace Pomelo.Protobuf
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using SimpleJson;

    /// <summary>
    /// Writes a message as pomelo's protobuf: each field of the route's proto that the message
    /// has, as tag (field number and wire type) then value. Keys the proto lacks are left out.
    /// </summary>
    public class MsgEncoder
    {
        private ProtoSet protos;

        public MsgEncoder(JsonObject protos)
        {
            this.protos = new ProtoSet(protos);
        }

        public byte[] encode(string route, JsonObject msg)
        {
            ProtoMessage proto = this.protos.get(route);
            if (proto == null)
            {
                throw new ArgumentException("protobuf: no proto for route " + route);
            }
            MemoryStream buffer = new MemoryStream();
            this.encodeMsg(buffer, proto, msg);
            return buffer.ToArray();
        }

        private void encodeMsg(MemoryStream buffer, ProtoMessage proto, JsonObject msg)
        {
            foreach (KeyValuePair<string, object> pair in msg)
            {
                ProtoMessage.Field field;
                // Keys the proto does not name and null values are skipped, so the decoder simply
                // finds those fields absent.
                if (!proto.fields.TryGetValue(pair.Key, out field) || pair.Value == null)
                {
                    continue;
                }
                if (field.option == "repeated")
                {
                    this.encodeArray(buffer, proto, field, toList(pair.Value));
                }
                else
                {
                    this.encodeTag(buffer, field);
                    this.encodeProp(buffer, proto, field.type, pair.Value);
                }
            }
        }

        private void encodeArray(MemoryStream buffer, ProtoMessage proto, ProtoMessage.Field field, List<object> list)
        {
            // Simple types are packed: one tag, the count, then the values, which is what
            // MsgDecoder.decodeArray reads back. An empty list still writes a tag and a count of
            // 0.
            if (ProtoMessage.isSimple(field.type))
            {
                this.encodeTag(buffer, field);
                write(buffer, Encoder.encodeUInt32((uint) list.Count));
                foreach (object item in list)
                {
                    this.encodeProp(buffer, proto, field.type, item);
                }
            }
            else
            {
                // Other types repeat tag and value per item; an empty list writes nothing.
                foreach (object item in list)
                {
                    this.encodeTag(buffer, field);
                    this.encodeProp(buffer, proto, field.type, item);
                }
            }
        }

        private void encodeTag(MemoryStream buffer, ProtoMessage.Field field)
        {
            // Field number shifted left by 3 with ProtoMessage.wireType's value in the low bits:
            // field 2 with wire type 2 gives 18, one byte 0x12.
            write(buffer, Encoder.encodeUInt32((uint) ((field.tag << 3) | ProtoMessage.wireType(field.type))));
        }

        private void encodeProp(MemoryStream buffer, ProtoMessage proto, string type, object value)
        {
            switch (type)
            {
                case "uint32":
                    // Convert throws when the value does not fit, such as a negative number for
                    // uint32.
                    write(buffer, Encoder.encodeUInt32(Convert.ToUInt32(value)));
                    break;
                case "sint32":
                    // Zigzag keeps small negatives short: -1 becomes 1, one byte.
                    write(buffer, Encoder.encodeSInt32(Convert.ToInt32(value)));
                    break;
                case "float":
                    write(buffer, littleEndian(BitConverter.GetBytes(Convert.ToSingle(value))));
                    break;
                case "double":
                    write(buffer, littleEndian(BitConverter.GetBytes(Convert.ToDouble(value))));
                    break;
                case "string":
                    byte[] bytes = Encoding.UTF8.GetBytes(Convert.ToString(value));
                    write(buffer, Encoder.encodeUInt32((uint) bytes.Length));
                    write(buffer, bytes);
                    break;
                default:
                    MemoryStream inner = new MemoryStream();
                    // The value must be a JsonObject, else the cast throws; writing it to its own
                    // stream gives its length before its bytes are copied.
                    this.encodeMsg(inner, proto.find(type), (JsonObject) value);
                    write(buffer, Encoder.encodeUInt32((uint) inner.Length));
                    write(buffer, inner.ToArray());
                    break;
            }
        }

        /// <summary>
        /// A repeated value may be a JSON array as SimpleJson reads it (a JsonObject keyed "0",
        /// "1", …) or any list.
        /// </summary>
        private static List<object> toList(object value)
        {
            List<object> list = new List<object>();
            JsonObject obj = value as JsonObject;
            if (obj != null)
            {
                // Indices are read from 0 up to the first gap: keys "0", "1" and "3" give two
                // items.
                for (int i = 0; obj.ContainsKey(i.ToString()); i++)
                {
                    list.Add(obj[i.ToString()]);
                }
            }
            else if (value is IEnumerable && !(value is string))
            {
                foreach (object item in (IEnumerable) value)
                {
                    list.Add(item);
                }
            }
            else
            {
                list.Add(value);
            }
            return list;
        }

        private static byte[] littleEndian(byte[] bytes)
        {
            // BitConverter gives host order; the wire wants little-endian, so big-endian hosts
            // reverse the bytes.
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        private static void write(MemoryStream buffer, byte[] bytes)
        {
            buffer.Write(bytes, 0, bytes.Length);
        }
    }
}
