using LitJson;
using Tizen.TV.Service.CNCapsule;

namespace CNCapsule
{
    /// <summary>
    /// The data of the page on screen that a spoken command acts on: sType names the page, JData holds the page's
    /// JSON (its entries under listData).
    /// </summary>
    public abstract class VoiceClickUiData
    {
        public string sType;
        public JsonData JData;

        public virtual void SetUiData(string strData)
        {
            JData = JsonMapper.ToObject(strData);
            ParseData();
        }

        /// <summary>Logs the page and how many entries a spoken ordinal can pick from.</summary>
        public void ParseData()
        {
            int count = JData != null && JData.ContainsKey("listData") && JData["listData"] != null ? JData["listData"].Count : 0;
            Logger.Log(sType + " page, entries: " + count);
        }

        public virtual void ClearData()
        {
            Logger.Log(sType);
            JData = null;
        }
    }
}

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Singleton for the home page data.
    /// </summary>
    class HomeUiData : global::CNCapsule.VoiceClickUiData
    {
        public static readonly HomeUiData Instance = new HomeUiData();

        private HomeUiData()
        {
            sType = "Home";
        }
    }
}
