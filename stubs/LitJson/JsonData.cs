// Stand-in for LitJson (the served LitJson 0.19.0 differs from the one the code was written for): a JSON value
// whose indexer gives null for a missing key, which has Add(key, value), and whose ToString() gives JSON text
// (a string value gives its text). Parsing and writing are handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean,
        ARRAY = Array,
    }

    public class JsonException : Exception
    {
        public JsonException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class JsonData : IEnumerable<JsonData>
    {
        private JsonType type;
        private object value;
        private List<KeyValuePair<string, JsonData>> members;
        private List<JsonData> items;

        public JsonData() { }

        public JsonData(bool value) { Set(JsonType.Boolean, value); }

        public JsonData(int value) { Set(JsonType.Int, value); }

        public JsonData(long value) { Set(JsonType.Long, value); }

        public JsonData(double value) { Set(JsonType.Double, value); }

        public JsonData(string value) { Set(JsonType.String, value); }

        public JsonData(object value)
        {
            switch (value)
            {
                case null: break;
                case JsonData data: CopyFrom(data); break;
                case bool b: Set(JsonType.Boolean, b); break;
                case int i: Set(JsonType.Int, i); break;
                case long l: Set(JsonType.Long, l); break;
                case float f: Set(JsonType.Double, (double)f); break;
                case double d: Set(JsonType.Double, d); break;
                case string s: Set(JsonType.String, s); break;
                // Any other type is converted through Newtonsoft's JToken in this stub; LitJson's
                // object constructor throws ArgumentException for a type it can't wrap.
                default: CopyFrom(FromToken(JToken.FromObject(value))); break;
            }
        }

        private void Set(JsonType t, object v)
        {
            type = t;
            value = v;
        }

        private void CopyFrom(JsonData other)
        {
            type = other.type;
            value = other.value;
            members = other.members;
            items = other.items;
        }

        public bool IsArray => type == JsonType.Array;

        public bool IsObject => type == JsonType.Object;

        public bool IsString => type == JsonType.String;

        public void SetJsonType(JsonType jsonType)
        {
            if (type == jsonType) return;
            type = jsonType;
            value = null;
            members = jsonType == JsonType.Object ? new List<KeyValuePair<string, JsonData>>() : null;
            items = jsonType == JsonType.Array ? new List<JsonData>() : null;
        }

        private List<KeyValuePair<string, JsonData>> Members
        {
            get
            {
                if (type == JsonType.None) SetJsonType(JsonType.Object);
                if (type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
                return members;
            }
        }

        private List<JsonData> Items
        {
            get
            {
                if (type == JsonType.None) SetJsonType(JsonType.Array);
                if (type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
                return items;
            }
        }

        /// <summary>
        /// A value that is neither object nor array gives 0 here; LitJson's Count throws
        /// InvalidOperationException for it.
        /// </summary>
        public int Count => type == JsonType.Object ? members.Count : type == JsonType.Array ? items.Count : 0;

        public ICollection<string> Keys => Members.Select(m => m.Key).ToList();

        public ICollection<JsonData> Values => type == JsonType.Array ? Items.ToList() : Members.Select(m => m.Value).ToList();

        /// <summary>The member of that name, or null where there is none.</summary>
        public JsonData this[string key]
        {
            // A missing key, or a value that is not an object, gives null in this stub; LitJson's
            // getter throws instead, KeyNotFoundException for a missing key.
            get => type == JsonType.Object ? members.FirstOrDefault(m => m.Key == key).Value : null;
            set
            {
                int i = Members.FindIndex(m => m.Key == key);
                var pair = new KeyValuePair<string, JsonData>(key, value);
                if (i >= 0) members[i] = pair;
                else members.Add(pair);
            }
        }

        public JsonData this[int index]
        {
            get => type == JsonType.Object ? members[index].Value : Items[index];
            set
            {
                if (type == JsonType.Object) members[index] = new KeyValuePair<string, JsonData>(members[index].Key, value);
                else Items[index] = value;
            }
        }

        public bool ContainsKey(string key) => type == JsonType.Object && members.Any(m => m.Key == key);

        public bool TryGetValue(string key, out JsonData data)
        {
            data = this[key];
            return ContainsKey(key);
        }

        public JsonData GetValue(string key) => this[key];

        public int Add(object item)
        {
            Items.Add(item as JsonData ?? new JsonData(item));
            return items.Count - 1;
        }

        public void Add(string key, object item) => this[key] = item as JsonData ?? new JsonData(item);

        public bool Remove(string key) => type == JsonType.Object && members.RemoveAll(m => m.Key == key) > 0;

        public void Clear()
        {
            members?.Clear();
            items?.Clear();
        }

        public IEnumerator<JsonData> GetEnumerator() => Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public static implicit operator JsonData(bool data) => new JsonData(data);

        public static implicit operator JsonData(int data) => new JsonData(data);

        public static implicit operator JsonData(long data) => new JsonData(data);

        public static implicit operator JsonData(double data) => new JsonData(data);

        public static implicit operator JsonData(string data) => new JsonData(data);

        public static explicit operator bool(JsonData data) => data.type == JsonType.Boolean ? (bool)data.value : throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");

        public static explicit operator int(JsonData data) => data.type == JsonType.Int ? (int)data.value : throw new InvalidCastException("Instance of JsonData doesn't hold an int");

        public static explicit operator long(JsonData data) => data.type == JsonType.Long || data.type == JsonType.Int ? Convert.ToInt64(data.value) : throw new InvalidCastException("Instance of JsonData doesn't hold a long");

        public static explicit operator double(JsonData data) => data.type == JsonType.Double ? (double)data.value : throw new InvalidCastException("Instance of JsonData doesn't hold a double");

        public static explicit operator string(JsonData data) => data == null ? null : data.type == JsonType.String ? (string)data.value : throw new InvalidCastException("Instance of JsonData doesn't hold a string");

        public string ToJson() => ToToken().ToString(Formatting.None);

        /// <summary>
        /// Objects and arrays give their JSON text, and an empty value gives "", in this stub;
        /// LitJson returns the fixed texts "JsonData object", "JsonData array" and "Uninitialized
        /// JsonData".
        /// </summary>
        public override string ToString() => type switch
        {
            JsonType.Object or JsonType.Array => ToJson(),
            JsonType.None => "",
            JsonType.Boolean => (bool)value ? "True" : "False",
            _ => Convert.ToString(value, CultureInfo.InvariantCulture),
        };

        internal JToken ToToken() => type switch
        {
            JsonType.Object => new JObject(members.Select(m => new JProperty(m.Key, m.Value?.ToToken() ?? JValue.CreateNull()))),
            JsonType.Array => new JArray(items.Select(i => i?.ToToken() ?? JValue.CreateNull())),
            JsonType.None => JValue.CreateNull(),
            _ => new JValue(value),
        };

        internal static JsonData FromToken(JToken token)
        {
            var data = new JsonData();
            switch (token.Type)
            {
                case JTokenType.Object:
                    data.SetJsonType(JsonType.Object);
                    foreach (JProperty p in ((JObject)token).Properties()) data.members.Add(new KeyValuePair<string, JsonData>(p.Name, p.Value.Type == JTokenType.Null ? null : FromToken(p.Value)));
                    break;
                case JTokenType.Array:
                    data.SetJsonType(JsonType.Array);
                    foreach (JToken item in token) data.items.Add(item.Type == JTokenType.Null ? null : FromToken(item));
                    break;
                case JTokenType.Boolean: data.Set(JsonType.Boolean, (bool)token); break;
                case JTokenType.Integer:
                    long l = (long)token;
                    if (l >= int.MinValue && l <= int.MaxValue) data.Set(JsonType.Int, (int)l);
                    else data.Set(JsonType.Long, l);
                    break;
                case JTokenType.Float: data.Set(JsonType.Double, (double)token); break;
                case JTokenType.Null: break;
                default: data.Set(JsonType.String, token.ToString()); break;
            }
            return data;
        }
    }

    public static class JsonMapper
    {
        /// <summary>Empty text (or white space) gives an empty value, as LitJson's reader does.</summary>
        public static JsonData ToObject(string json)
        {
            if (json.Trim() == "") return new JsonData();
            try
            {
                var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None };
                return JsonData.FromToken(JToken.Load(reader));
            }
            catch (JsonReaderException e)
            {
                throw new JsonException(e.Message, e);
            }
        }

        public static T ToObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        public static string ToJson(object obj) => obj is JsonData data ? data.ToJson() : JsonConvert.SerializeObject(obj);
    }
}
