/*
 * Builds a video search item from content_info: id, link target, poster image and ratio, title and
 * a duration converted from seconds to HH:MM:SS. For type "youtube" it switches to view type 7 and
 * fills the channel logo, next-page token, local publish time, view count and publisher text, with
 * metadata entries overriding some of those slots. GetTtsText joins the title, the fixed word
 * YouTube and the first three addtext slots, and adds a locked notice from an app-state check.
 */
using System;
using System.Text;

namespace Tizen.TV.Service.CommonSearch
{
    public class VideoModel : BaseModel
    {
        public string contentID = "";
        public string targetLink = "";
        public string duration = "";
        public string nextPageToken = "";

        public VideoModel(SafeJsonElement model) : base(model)
        {
            this.itemViewType = 4;

            // When content_info is absent, every field keeps its default and itemViewType stays 4.
            if (model["content_info"] != null)
            {
                // id is preferred; content_id is read only when id is missing.
                if (model["content_info"]["id"] != null)
                {
                    contentID = (string)model["content_info"]["id"];
                }
                else if (model["content_info"]["content_id"] != null) // [SearchAll V2]
                {
                    contentID = (string)model["content_info"]["content_id"];
                }
                this.targetLink = (string)model["content_info"]["link_target"];
			  
                this.imagePath = (string)model["content_info"]["poster"]["images"]["url"];
                this.CheckImageRatio(model["content_info"]["poster"]["images"]);
                this.title = (string)model["content_info"]["title"];
                this.voiceTouchText = title;

                if (!String.IsNullOrEmpty((string)model["content_info"]["duration"])) // [SearchAll V2]
                {
                    int nDu = 0;
                    try
                    {
                        // A value that does not convert is logged and leaves nDu at 0, which
                        // produces "00:00:00".
                        nDu = Convert.ToInt32((string)model["content_info"]["duration"]);
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("error !! content_info.duration : " + (string)model["content_info"]["duration"]);
                        SearchLogger.Log("error !! nDu = Convert.ToInt32(content_info.duration), error : " + e);
                    }
                    // Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, so "01:02:05".
                    // Hours are not capped, so 360000 seconds gives "100:00:00".
                    int nHour = nDu / 3600;
                    StringBuilder stringSecond = new StringBuilder();

                    if (nHour < 10)
                    {
                        stringSecond.Append("0");
                    }
                    stringSecond.Append(nHour.ToString());
                    stringSecond.Append(":");

                    int nMin = (nDu) % 3600 / 60;
                    if (nMin < 10)
                    {
                        stringSecond.Append("0");
                    }
                    stringSecond.Append(nMin.ToString());
                    stringSecond.Append(":");

                    int nSec = (nDu) % 60;
                    if (nSec < 10)
                    {
                        stringSecond.Append("0");
                    }
                    stringSecond.Append(nSec.ToString());

                    this.duration = stringSecond.ToString();
                    stringSecond.Clear();
                }
                else
                {
                    SearchLogger.Log("server did not give us duration data for : " + this.type);
                }

                if (this.type == "youtube")
                {
                    this.itemViewType = 7;

                    // [SearchAll V2]
                    this.nextPageToken = (string)model["content_info"]["nextPageToken"];
                    this.logoIcon[0] = (string)model["content_info"]["link_poster"]["images"]["url"];
                    
                    // Published date value has ISO 8601 format.
                    string pubtime = (string)model["content_info"]["published_at"];
                    if (!string.IsNullOrEmpty(pubtime))
                    {
                        // localpublishtime is from published_At
                        var date1 = TimeMgr.ConvertStringToUTCTime(pubtime);
                        var localpub = TimeMgr.ConvertUTCTimeToLocalStr(date1, "%Y-%m-%d  %H:%M:%S");
                        SearchLogger.I("-----publishedAt from server : " + pubtime + ", -----localpublishtime : " + localpub);
                        this.addtext[1] = localpub;
                    }

                    // viewcount is from viewCount
                    string viewcount = (string)model["content_info"]["view_count"];
                    if (!string.IsNullOrEmpty(viewcount))
                    {
                        this.addtext[0] = CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_MIX_VIEWS_KR_VIEW, viewcount);
                    }

                    // author is from channelTitle
                    string author = (string)model["content_info"]["publisher"];
                    if (!string.IsNullOrEmpty(author))
                    {
                        this.addtext[2] = CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_BY_MIX_YOUTUBE, author);
                    }

                    // dUration is from content_duration, not duration
                    if (!string.IsNullOrEmpty((string)model["content_info"]["content_duration"]))
                    {
                        // For YouTube items this replaces the HH:MM:SS value computed above with
                        // the server text as given.
                        this.duration = (string)model["content_info"]["content_duration"];
                    }

                    // Metadata wins over the fields above: entry 0 replaces the publisher text in
                    // addtext[2], and entry 1, when present, replaces the view count text in
                    // addtext[0] with raw text.
                    if (model["content_info"]["metadata"].IsArray && model["content_info"]["metadata"].Count > 0)
                    {
                        SearchLogger.I("------ metadata:" + (string)model["content_info"]["metadata"]);
                        if (!String.IsNullOrEmpty((string)model["content_info"]["metadata"][0]))
                        {
                            addtext[2] = CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_BY_MIX_YOUTUBE, (string)model["content_info"]["metadata"][0]);
                            SearchLogger.I("------ publisher:" + (string)model["content_info"]["metadata"][0]);
                        }
                        if (model["content_info"]["metadata"].Count > 1 && !String.IsNullOrEmpty((string)model["content_info"]["metadata"][1]))
                        {
                            addtext[0] = (string)model["content_info"]["metadata"][1];
                            SearchLogger.I("------ viewcount ¡¤ publishtime:" + (string)model["content_info"]["metadata"][1]);
                        }
                    }
                }
            }
        }

        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(this.title);
            ttsText.Append(", ");
            // YouTube is spoken for every item of this class, not only for the youtube type.
            ttsText.Append("YouTube");
            ttsText.Append(", ");

            for (int i = 0; i < 3; i++)
            {
                if (!String.IsNullOrEmpty(this.addtext[i]))
                {
                    ttsText.Append(this.addtext[i]);
                    ttsText.Append(", ");
                }
            }
            // The locked notice depends only on the state returned for this fixed id, not on the
            // item's rating.
            if (FunctionProvider.Instance.GetAppStateInfo("111299001912") == 2)
            {
                ttsText.Append(SearchTextResources.TextResources.Resources.COM_SID_LOCKED);
                ttsText.Append(". ");
            }
            
            return ttsText.ToString();
        }
    }
}
