// Replacement for the SimpleJson library (not to be had here): JsonObject is a string-keyed
// dictionary whose ToString() is its JSON; (de)serialising hands on to System.Text.Json.
// Arrays are read as JsonObject keyed "0", "1", … as the game's JsonTransform.josnToArray expects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJson
{
	public class JsonObject : Dictionary<string, object>
	{
		public JsonObject() : base() { }

		/// <summary>
		/// The value at a position, in the order the keys were added.
		/// </summary>
		public object this[int index]
		{
			get { return System.Linq.Enumerable.ElementAt(Values, index); }
		}

		public override string ToString()
		{
			return SimpleJson.SerializeObject(this);
		}
	}

	public static class SimpleJson
	{
		public static object DeserializeObject(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return read(doc.RootElement);
		}

		static object read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject o = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
						o[p.Name] = read(p.Value);
					return o;
				case JsonValueKind.Array:
					JsonObject a = new JsonObject();
					int i = 0;
					foreach (JsonElement item in e.EnumerateArray())
						a[(i++).ToString(CultureInfo.InvariantCulture)] = read(item);
					return a;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string SerializeObject(object obj)
		{
			StringBuilder sb = new StringBuilder();
			write(sb, obj);
			return sb.ToString();
		}

		static void write(StringBuilder sb, object v)
		{
			if (v == null)
				sb.Append("null");
			else if (v is string || v is char || v is Enum)
				sb.Append(JsonSerializer.Serialize(v.ToString()));
			else if (v is bool)
				sb.Append((bool)v ? "true" : "false");
			else if (v is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry d in (IDictionary)v)
				{
					if (!first) sb.Append(',');
					first = false;
					sb.Append(JsonSerializer.Serialize(Convert.ToString(d.Key, CultureInfo.InvariantCulture)));
					sb.Append(':');
					write(sb, d.Value);
				}
				sb.Append('}');
			}
			else if (v is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)v)
				{
					if (!first) sb.Append(',');
					first = false;
					write(sb, item);
				}
				sb.Append(']');
			}
			else if (v is IConvertible)
				sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
			else
			{
				// Any other object: its public fields and properties, as SimpleJson does.
				JsonObject o = new JsonObject();
				foreach (System.Reflection.FieldInfo f in v.GetType().GetFields())
					if (!f.IsStatic)
						o[f.Name] = f.GetValue(v);
				foreach (System.Reflection.PropertyInfo p in v.GetType().GetProperties())
					if (p.CanRead && p.GetIndexParameters().Length == 0)
						o[p.Name] = p.GetValue(v);
				write(sb, o);
			}
		}
	}
}
