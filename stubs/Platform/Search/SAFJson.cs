// Stand-in for the SAF app framework's JSON helpers (Tizen.TV.Service.Flux.SAF): SafeJsonElement reads a JSON
// value without throwing (a missing key or index gives an element that equals null, whose own keys are missing
// too, so a chain of keys never throws), SafeJson is the parsed document, JsonHelper converts
// between text and LitJson's JsonData, and DictionaryExtension turns dictionaries and lists into elements.
// Parsing and writing are handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.Flux.SAF
{
    public partial class SafeJsonElement : IEnumerable<SafeJsonElement>
    {
        protected JToken token;

        public SafeJsonElement(JToken token)
        {
            this.token = token ?? JValue.CreateNull();
        }

        /// <summary>The parsed text; where it is empty or no JSON, an element of JSON null (whose keys give null).</summary>
        public static SafeJsonElement Parse(string json)
        {
            return new SafeJsonElement(ParseToken(json));
        }

        protected static JToken ParseToken(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            try
            {
                return JToken.Parse(json);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }

        private static SafeJsonElement Wrap(JToken child) => new SafeJsonElement(child);

        /// <summary>A missing value or JSON null equals null.</summary>
        private bool IsMissing => token.Type == JTokenType.Null || token.Type == JTokenType.Undefined;

        public static bool operator ==(SafeJsonElement a, SafeJsonElement b)
        {
            bool aNull = a is null || a.IsMissing;
            bool bNull = b is null || b.IsMissing;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b) || JToken.DeepEquals(a.token, b.token);
        }

        public static bool operator !=(SafeJsonElement a, SafeJsonElement b) => !(a == b);

        public override bool Equals(object obj) => obj is SafeJsonElement other ? this == other : obj == null && IsMissing;

        public override int GetHashCode() => token.ToString().GetHashCode();

        public SafeJsonElement this[string key]
        {
            get => Wrap(token is JObject obj ? obj[key] : null);
            set
            {
                if (token is JObject obj) obj[key] = value?.token ?? JValue.CreateNull();
            }
        }

        public SafeJsonElement this[int index] => Wrap(token is JArray array && index >= 0 && index < array.Count ? array[index] : null);

        public SafeJsonElement GetValue(string key) => this[key];

        public bool IsArray => token.Type == JTokenType.Array;

        public bool IsObject => token.Type == JTokenType.Object;

        public bool IsString => token.Type == JTokenType.String;

        public int Count => token is JContainer container ? container.Count : 0;

        public IEnumerable<string> Keys => token is JObject obj ? obj.Properties().Select(p => p.Name).ToList() : new List<string>();

        public bool ContainsKey(string key) => token is JObject obj && obj.ContainsKey(key);

        public bool TryGetValue(string key, out SafeJsonElement value)
        {
            value = this[key];
            return !value.IsMissing;
        }

        public string ToJsonString() => token.ToString(Formatting.None);

        public string ToPrettyJsonString() => token.ToString(Formatting.Indented);

        public T ToObject<T>() => token.ToObject<T>();

        /// <summary>A string value as it is; anything else as JSON text.</summary>
        public override string ToString() => token.Type == JTokenType.String ? (string)token : token.Type == JTokenType.Null ? "" : token.ToString(Formatting.None);

        public IEnumerator<SafeJsonElement> GetEnumerator() =>
            (token is JContainer container ? container.Children().Select(c => c is JProperty p ? new SafeJsonElement(p.Value) : new SafeJsonElement(c)) : Enumerable.Empty<SafeJsonElement>()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static T Convert<T>(SafeJsonElement element)
        {
            if (element == null || element.token.Type == JTokenType.Null) return default;
            try
            {
                return element.token.ToObject<T>();
            }
            catch (Exception)
            {
                return default;
            }
        }

        public static explicit operator string(SafeJsonElement element) =>
            element == null || element.token.Type == JTokenType.Null ? null : element.token.Type == JTokenType.String ? (string)element.token : element.token.ToString(Formatting.None);

        public static explicit operator int(SafeJsonElement element) => Convert<int>(element);

        public static explicit operator long(SafeJsonElement element) => Convert<long>(element);

        public static explicit operator double(SafeJsonElement element) => Convert<double>(element);

        public static explicit operator float(SafeJsonElement element) => Convert<float>(element);

        public static explicit operator bool(SafeJsonElement element) => Convert<bool>(element);
    }

    public partial class SafeJson : SafeJsonElement
    {
        public SafeJson(JToken token) : base(token) { }

        public static new SafeJson Parse(string json)
        {
            return new SafeJson(ParseToken(json));
        }

        public static SafeJson Parse(JsonData data) => data == null ? null : Parse(data.ToJson());
    }

    public static partial class JsonHelper
    {
        /// <summary>The text as JsonData, or null where it is no JSON.</summary>
        public static JsonData ParseJson(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            try
            {
                return JsonMapper.ToObject(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string Convert2Json(JsonData data) => data?.ToJson();
    }

    public static partial class DictionaryExtension
    {
        public static SafeJsonElement ToSafeJsonElement<TValue>(this IDictionary<string, TValue> dictionary) =>
            new SafeJsonElement(JToken.FromObject(dictionary));

        public static SafeJsonElement ToSafeJsonElement<T>(this List<T> list) => new SafeJsonElement(JToken.FromObject(list));

        public static string ToJsonString<TValue>(this IDictionary<string, TValue> dictionary) => JsonConvert.SerializeObject(dictionary);

        public static string ToJsonString<T>(this List<T> list) => JsonConvert.SerializeObject(list);
    }
}
