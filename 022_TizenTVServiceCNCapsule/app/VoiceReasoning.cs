using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Guesses the domain of an utterance by term frequency: each domain's key terms are matched against the
    /// utterance by pinyin (so homophones that speech recognition mixes up still count), and the domain with the
    /// most hits wins. A content domain means the utterance is handled as a search.
    /// </summary>
    static class VoiceReasoning
    {
        private static readonly Dictionary<string, string[]> DomainTerms = new Dictionary<string, string[]>()
        {
            { "Search", new[] { "电影", "电视剧", "综艺", "动漫", "纪录片", "节目", "视频", "搜索" } },
            { "Weather", new[] { "天气", "下雨", "气温", "温度" } },
            { "MusicPlayback", new[] { "音乐", "歌曲", "听歌" } },
            { "TVChannel", new[] { "频道", "直播", "卫视" } },
            { "Stock", new[] { "股票", "股价" } },
            { "Setting", new[] { "设置", "音量", "亮度" } },
        };

        private static readonly string[] SearchDomains = { "Search" };

        /// <summary>The domain the last IntentClassify chose, "" when none.</summary>
        public static string strDomainByTF = "";

        public static void Clear()
        {
            strDomainByTF = "";
        }

        /// <summary>
        /// Chooses the domain of asr and adds the utterance to hints["list"] as a hint of that domain. False when no
        /// domain term is heard.
        /// </summary>
        public static bool IntentClassify(string asr, JsonData hints, string sessionId)
        {
            Clear();
            int best = 0;
            foreach (var pair in DomainTerms)
            {
                int hits = 0;
                foreach (string term in pair.Value)
                {
                    if (PinYinConverter.Instance.PartialMatch(term, asr))
                    {
                        hits++;
                    }
                }
                if (hits > best)
                {
                    best = hits;
                    strDomainByTF = pair.Key;
                }
            }
            Logger.Log(asr + " -> " + strDomainByTF);
            if (best == 0)
            {
                return false;
            }
            JsonData hint = new JsonData();
            hint["text"] = asr;
            hint["domain"] = strDomainByTF;
            hint["session_id"] = sessionId ?? "";
            hints["list"] = JsonMapper.ToObject("[" + hint.ToString() + "]");
            return true;
        }

        /// <summary>True when the last classified utterance asks for content, so it is handed to search.</summary>
        public static bool CheckSearchRules()
        {
            return global::System.Array.IndexOf(SearchDomains, strDomainByTF) >= 0;
        }
    }
}
