using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Extension methods to handle the simmilar action regarding the jsonNode. 
    /// System.Text.Json's JsonNode.ToString() return only the string of Value. 
    /// We need the extension method for accoring the type.
    /// </summary>
    public static class AppsJsonNode
    {
        /// <summary>
        /// A JsonValue yields its bare value, for example abc rather than "abc". Objects and arrays
        /// become indented JSON with relaxed escaping, so non-ASCII and HTML characters stay
        /// unescaped.
        /// </summary>
        public static string ToFullString(this JsonNode jsonNode)
        {
            if (jsonNode is JsonValue)
            {
                return jsonNode.ToString();
            }

            return jsonNode.ToJsonString(new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                WriteIndented = true
            });
        }
    }
}
