/*
 * Renders a JsonNode as text: a single JsonValue through ToString, objects and arrays as indented
 * JSON with relaxed escaping so non-ASCII text stays readable.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.CommonStore
{
	static public class AppsJsonNode
	{
		static public string ToFullString(this JsonNode jsonNodeForStore)
		{
			if (jsonNodeForStore is JsonValue)
			{
				return jsonNodeForStore.ToString();
			}
			else
			{
				return jsonNodeForStore.ToJsonString(new JsonSerializerOptions
				{
					Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
					WriteIndented = true
				});
			}
		}
	}
}
