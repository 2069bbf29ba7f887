/*
 * Serializes this instance to a JSON string with LitJson's JsonMapper, and rebuilds a JsonData
 * tree by parsing that same string.
 */
using LitJson;

namespace Tizen.TV.Service.CommonSearch
{
    class JSONObject
    {
        public JSONObject()
        {
        }

        public string getSerializedJSONString()
        {
            return JsonMapper.ToJson(this);
        }

        public JsonData getJSONDataObject()
        {
            return JsonMapper.ToObject(getSerializedJSONString());
        }
    }
}
