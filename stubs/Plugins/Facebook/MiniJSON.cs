// Stand-in for the Facebook SDK's MiniJSON (Facebook.MiniJSON.Json): a plain stand-in; objects come back as
// Dictionary<string, object>, arrays as List<object>, integers as long, decimals as double, and bad text as null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					return reader.Read() ? ReadValue(reader) : null;
				}
			}
			catch (JsonException) { return null; }
		}

		static object ReadValue(JsonTextReader reader)
		{
			while (reader.TokenType == JsonToken.Comment) reader.Read();
			switch (reader.TokenType)
			{
				case JsonToken.StartObject:
					Dictionary<string, object> obj = new Dictionary<string, object>();
					while (reader.Read() && reader.TokenType != JsonToken.EndObject)
					{
						if (reader.TokenType == JsonToken.Comment) continue;
						string key = (string)reader.Value;
						reader.Read();
						obj[key] = ReadValue(reader);
					}
					return obj;
				case JsonToken.StartArray:
					List<object> list = new List<object>();
					while (reader.Read() && reader.TokenType != JsonToken.EndArray)
						if (reader.TokenType != JsonToken.Comment) list.Add(ReadValue(reader));
					return list;
				case JsonToken.Integer:
					return reader.Value is long ? reader.Value : Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
				case JsonToken.Float:
					return Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
				default:
					return reader.Value;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder builder = new StringBuilder();
			Write(builder, obj);
			return builder.ToString();
		}

		static void Write(StringBuilder builder, object value)
		{
			if (value == null) builder.Append("null");
			else if (value is string || value is char) WriteString(builder, value.ToString());
			else if (value is bool) builder.Append((bool)value ? "true" : "false");
			else if (value is IDictionary)
			{
				builder.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					if (!first) builder.Append(',');
					first = false;
					WriteString(builder, entry.Key.ToString());
					builder.Append(':');
					Write(builder, entry.Value);
				}
				builder.Append('}');
			}
			else if (value is IList)
			{
				builder.Append('[');
				bool first = true;
				foreach (object item in (IList)value)
				{
					if (!first) builder.Append(',');
					first = false;
					Write(builder, item);
				}
				builder.Append(']');
			}
			else if (value is float) builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is double || value is decimal) builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong)
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			else WriteString(builder, value.ToString());
		}

		static void WriteString(StringBuilder builder, string s)
		{
			builder.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\b': builder.Append("\\b"); break;
					case '\f': builder.Append("\\f"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ' || c > '~') builder.Append("\\u").Append(((int)c).ToString("x4"));
						else builder.Append(c);
						break;
				}
			}
			builder.Append('"');
		}
	}
}
