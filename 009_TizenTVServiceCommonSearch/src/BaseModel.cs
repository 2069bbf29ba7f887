using System;
using System.Collections.Generic;
using System.Text;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// One search item from the server's JSON: its type, id, title, poster and the texts its tile and voice
    /// guide show. The subclasses read the fields of their own type; itemViewType picks the tile view.
    /// </summary>
    public class BaseModel
    {
        /// <summary>
        /// The tile view of an item (the values of CommonDefine.ItemViewType).
        /// </summary>
        public enum ItemViewType
        {
            WEB = 0,
            APPS = 1,
            PROGRAM = 2,
            CHANNEL = 3,
            VIDEO = 4,
            ACTIVE_TUNER = 5,
            ACTIVE_TUNER_PROGRAM = 6,
            YOUTUBE = 7,
            UG_MOVIE = 8,
            UG_MEDIA = 9,
            ART = 10,
            AMBIENT = 11,
            USB = 12,
            GAME = 13,
            RECENT_CHANNEL = 10000,
            RECENT_APPS = 10001,
            // Recently viewed art and ambient items (RECENT_THUMB_ART_VIEW), which DataBridge gives the recent tile
            // under the name RECENT_YOUTUBE.
            RECENT_LIFESTYLE = 10002,
            RECENT_YOUTUBE = RECENT_LIFESTYLE,
            RECENT_GAME = 10004,
            RECENT_PROGRAM = 10005,
        }

        public SafeJsonElement rawData;
        public string type = "";
        public string search_id = "";
        public string title = "";
        public string imagePath = "";
        public int itemViewType = (int)ItemViewType.WEB;
        public Types.ImageRatio thumbnailRatioType = Types.ImageRatio.TYPE_16_9;
        public string[] addtext = new string[4];
        public string[] logoIcon = new string[3];
        public string voiceTouchText = "";
        public string price = "";
        public string genre = "";
        public string channeNo = "";
        public string startTime = "";
        public string endTime = "";
        public string originalRatingValue = "";
        public string originalMultiRatingJsonString = "";
        public string imdbScore = "";
        public string imdbUrl = "";
        public string hdr10Url = "";
        public string morecount = "";
        public bool isExactMatched;
        // Where the item is shown (KPI): its row's tag, title and position and its position in the row.
        public string group_tag = "";
        public string group_title = "";
        public string group_pos = "";
        public string entity_pos = "";
        public List<string> domains = new List<string>();
        protected StringBuilder ttsText = new StringBuilder();

        public BaseModel()
        {
        }

        public BaseModel(SafeJsonElement model)
        {
            rawData = model;
            if (model == null)
            {
                return;
            }
            type = (string)model["type"] ?? "";
            search_id = (string)model["search_id"] ?? "";
            title = (string)model["title"] ?? "";
            voiceTouchText = title;
            genre = (string)model["genre"] ?? "";
            isExactMatched = (bool)model["exact_match"];
            if (model["parental_rating"] != null)
            {
                originalRatingValue = model["parental_rating"].ToString();
            }
            if (model["domains"] != null && model["domains"].IsArray)
            {
                foreach (SafeJsonElement domain in model["domains"])
                {
                    domains.Add(domain.ToString());
                }
            }
        }

        /// <summary>
        /// The poster's shape from its size: square, portrait (2:3) or wide (16:9).
        /// </summary>
        protected void CheckImageRatio(string width, string height)
        {
            if (!double.TryParse(width, out double w) || !double.TryParse(height, out double h) || w <= 0 || h <= 0)
            {
                return;
            }
            double ratio = w / h;
            thumbnailRatioType = ratio < 0.85 ? Types.ImageRatio.TYPE_2_3 : ratio < 1.2 ? Types.ImageRatio.TYPE_1_1 : Types.ImageRatio.TYPE_16_9;
        }

        protected void CheckImageRatio(SafeJsonElement images)
        {
            if (images != null)
            {
                CheckImageRatio((string)images["width"], (string)images["height"]);
            }
        }

        /// <summary>
        /// The square poster's address, the "%02d" of the address replaced by its first index.
        /// </summary>
        protected string Parse1to1RatioPoster(SafeJsonElement poster)
        {
            SafeJsonElement images = poster?["images"];
            string url = (string)images?["url"];
            if (string.IsNullOrEmpty(url))
            {
                return "";
            }
            SafeJsonElement index = images["index"];
            return index != null && index.Count > 0 ? url.Replace("%02d", index[0].ToString()) : url;
        }

        /// <summary>
        /// The poster's address as the tile loads it; the landing page's posters come at the size they are shown.
        /// </summary>
        protected string ResziePosterUrl(string url)
        {
            return url ?? "";
        }

        /// <summary>
        /// What the voice guide says for the item.
        /// </summary>
        public virtual string GetTtsText()
        {
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");
            foreach (string text in addtext)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    ttsText.Append(text);
                    ttsText.Append(", ");
                }
            }
            return ttsText.ToString();
        }

        public virtual void Clear()
        {
            rawData = null;
            domains.Clear();
            ttsText.Clear();
        }
    }
}
