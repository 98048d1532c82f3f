namespace Pomelo.Protobuf
{
    using System;
    using System.Collections.Generic;
    using SimpleJson;

    /// <summary>
    /// One message of pomelo's JSON proto format, read once: its fields by name and by tag, and
    /// the messages declared in it. A type name is looked up in the message, then in the ones
    /// around it, then as "message Type" at the top level of the protos.
    /// </summary>
    internal class ProtoMessage
    {
        internal class Field
        {
            public string option;
            public string type;
            public string name;
            public int tag;
        }

        public Dictionary<string, Field> fields = new Dictionary<string, Field>();
        public Dictionary<int, Field> tags = new Dictionary<int, Field>();
        private Dictionary<string, ProtoMessage> messages = new Dictionary<string, ProtoMessage>();
        private ProtoMessage parent;
        private ProtoSet set;

        public ProtoMessage(JsonObject proto, ProtoMessage parent, ProtoSet set)
        {
            this.parent = parent;
            this.set = set;
            foreach (KeyValuePair<string, object> pair in proto)
            {
                string[] words = pair.Key.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 2 && words[0] == "message")
                {
                    this.messages[words[1]] = new ProtoMessage((JsonObject) pair.Value, this, set);
                }
                else if (words.Length == 3)
                {
                    Field field = new Field();
                    field.option = words[0];
                    field.type = words[1];
                    field.name = words[2];
                    field.tag = Convert.ToInt32(pair.Value);
                    this.fields[field.name] = field;
                    this.tags[field.tag] = field;
                }
            }
        }

        public ProtoMessage find(string type)
        {
            for (ProtoMessage m = this; m != null; m = m.parent)
            {
                ProtoMessage found;
                if (m.messages.TryGetValue(type, out found))
                {
                    return found;
                }
            }
            ProtoMessage top = this.set.get("message " + type);
            if (top == null)
            {
                throw new ArgumentException("protobuf: unknown type " + type);
            }
            return top;
        }

        /// <summary>
        /// Wire type: 0 varint, 1 64-bit, 2 length-delimited, 5 32-bit.
        /// </summary>
        public static int wireType(string type)
        {
            switch (type)
            {
                case "uint32":
                case "sint32":
                    return 0;
                case "double":
                    return 1;
                case "float":
                    return 5;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Numbers; pomelo writes a repeated one as one tag, the count, then the values.
        /// </summary>
        public static bool isSimple(string type)
        {
            return type == "uint32" || type == "sint32" || type == "double" || type == "float";
        }
    }

    /// <summary>
    /// The protos of one side (client or server), read by route on first use.
    /// </summary>
    internal class ProtoSet
    {
        private JsonObject protos;
        private Dictionary<string, ProtoMessage> cache = new Dictionary<string, ProtoMessage>();

        public ProtoSet(JsonObject protos)
        {
            this.protos = protos == null ? new JsonObject() : protos;
        }

        public ProtoMessage get(string key)
        {
            lock (this.cache)
            {
                ProtoMessage m;
                if (this.cache.TryGetValue(key, out m))
                {
                    return m;
                }
                object proto;
                if (!this.protos.TryGetValue(key, out proto) || !(proto is JsonObject))
                {
                    return null;
                }
                m = new ProtoMessage((JsonObject) proto, null, this);
                this.cache[key] = m;
                return m;
            }
        }
    }
}
