// Stand-in for the JsonFx plug-in (JsonFx.Json): JsonReader, JsonWriter, their settings and [JsonName], handing on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	// Renames a field or property in the JSON text; on a class it only names the type (for type hints), which changes nothing here.
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class JsonNameAttribute : Attribute
	{
		public JsonNameAttribute(string jsonName) { Name = jsonName; }
		public string Name { get; set; }
	}

	public class JsonReaderSettings
	{
		public string TypeHintName { get; set; }
		public bool AllowNullValueTypes { get; set; } = true;
	}

	public class JsonWriterSettings
	{
	}

	public class JsonReader
	{
		readonly string input;
		readonly JsonReaderSettings settings;

		public JsonReader(string input) : this(input, new JsonReaderSettings()) { }
		public JsonReader(string input, JsonReaderSettings settings) { this.input = input; this.settings = settings; }

		public object Deserialize() { return JsonFxBridge.Read(input, typeof(object)); }
		public T Deserialize<T>() { return (T)JsonFxBridge.Read(input, typeof(T)); }

		public static object Deserialize(string value) { return JsonFxBridge.Read(value, typeof(object)); }
		public static object Deserialize(string value, Type type) { return JsonFxBridge.Read(value, type); }
		public static T Deserialize<T>(string value) { return (T)JsonFxBridge.Read(value, typeof(T)); }
	}

	public class JsonWriter
	{
		readonly StringBuilder output;
		readonly JsonWriterSettings settings;

		public JsonWriter(StringBuilder output, JsonWriterSettings settings) { this.output = output; this.settings = settings; }

		public void Write(object value) { output.Append(Serialize(value)); }

		public static string Serialize(object value) { return JsonConvert.SerializeObject(value, JsonFxBridge.Settings); }
	}

	// JsonFx's rules on top of Newtonsoft: public instance fields and read-write properties only, [JsonName] renames,
	// enums by name, lists and nested objects replaced rather than filled, JSON null leaves a value-typed member alone,
	// and anything read untyped (object) comes back as Dictionary<string,object> / object[] / int, long, double, string, bool.
	static class JsonFxBridge
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None,
			Converters = { new StringEnumConverter(), new FloatWriter() },
		};
		static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

		internal static object Read(string text, Type type)
		{
			if (text == null || text.Trim().Length == 0)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
				return Serializer.Deserialize(reader, type);
		}

		internal static object Untyped(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var dict = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = Untyped(p.Value);
					return dict;
				case JTokenType.Array:
					return token.Select(Untyped).ToArray();
				case JTokenType.Integer:
					object v = ((JValue)token).Value;
					if (v is long) { long l = (long)v; return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l; }
					return Convert.ToDouble(v, CultureInfo.InvariantCulture);
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)token).Value;
			}
		}

		class UntypedConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return objectType == typeof(object); }
			public override bool CanWrite { get { return false; } }
			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return Untyped(JToken.ReadFrom(reader));
			}
			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
		}

		// JsonFx writes 1f as 1 (round-trip format), and non-finite numbers as null.
		class FloatWriter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return objectType == typeof(float) || objectType == typeof(double); }
			public override bool CanRead { get { return false; } }
			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) { throw new NotSupportedException(); }
			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (double.IsNaN(d) || double.IsInfinity(d)) writer.WriteNull();
				else if (value is float) writer.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture));
				else writer.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture));
			}
		}

		class Resolver : DefaultContractResolver
		{
			static readonly JsonConverter untyped = new UntypedConverter();

			public Resolver() { IgnoreShouldSerializeMembers = true; IgnoreIsSpecifiedMembers = true; }

			protected override JsonContract CreateContract(Type objectType)
			{
				JsonContract contract = base.CreateContract(objectType);
				if (objectType == typeof(object)) contract.Converter = untyped;
				return contract;
			}

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				members.AddRange(objectType.GetFields(BindingFlags.Public | BindingFlags.Instance));
				members.AddRange(objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0));
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Ignored = false;
				property.Readable = true;
				property.Writable = !(member is FieldInfo) || !((FieldInfo)member).IsInitOnly;
				JsonNameAttribute name = member.GetCustomAttribute<JsonNameAttribute>();
				if (name != null && !string.IsNullOrEmpty(name.Name)) property.PropertyName = name.Name;
				Type type = property.PropertyType;
				if (type.IsValueType && Nullable.GetUnderlyingType(type) == null) property.NullValueHandling = NullValueHandling.Ignore;
				return property;
			}
		}
	}
}
