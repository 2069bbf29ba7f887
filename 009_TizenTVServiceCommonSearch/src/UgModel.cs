/*
 * Turns one JSON search result into a display item, first letting BaseModel read the common fields
 * and then reading id, title, image size, genre, ratings, year, IMDb score and provider data. The
 * itemViewType passed in decides the provider layout: 8 reads a single provider with its licence
 * mapped to a price text, 9 reads up to three providers plus a remaining count, and other values
 * read neither and leave availableType at its default. GetTtsText later joins the stored fields
 * into comma-separated spoken text and adds a locked notice when ParentLockPluginWrapper reports a
 * lock.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Tizen.TV.Service.CommonSearch
{
    public class UgModel : BaseModel
    {
        public string contentID = "";
        public CommonDefine.ProgramAvailableType availableType;
        public string programCpAppId = "";
        public string programDeeplinkUrl = "";
        /// <summary>
        /// Three slots, matching LoadMoreCpData, which stops after filling index 2.
        /// </summary>
        public string[] cpNameList = new string[3];
        public string rating = "";
        /// <summary>
        /// Stays empty unless remaining_count is above zero; GetTtsText speaks the "N more" part
        /// only when it is non-empty.
        /// </summary>
        public string morecpNum = "";

        public string programCpName = "";

        public UgModel(SafeJsonElement model, int itemViewType, string moreType = "") : base(model)
        {
            SearchLogger.Log("");
            // Only these four values get the prefix, e.g. "movie" becomes "umd_movie"; any other
            // type from BaseModel stays as it is.
            if (type == "movie" || type == "show" || type == "season" || type == "episode")
            {
                type = "umd_" + type;
            }

            this.itemViewType = itemViewType;
            contentID = model["program_id"]?.ToString();
            title = model["title"]?.ToString();
            imagePath = ResziePosterUrl(model["image_url"]?.ToString());

            CheckUgImageRatio(model);
            
            if ((model["genres"] != null) && ((model["genres"]).Count > 0))
            {
                genre = (model["genres"][0]).ToString();
            }

            // The rating text is resolved in two steps: parental_rating sets both rating and
            // originalRatingValue, then a non-blank parental_rating_text overrides
            // originalRatingValue only. Example: parental_rating "15" with parental_rating_text
            // "PG-15" leaves rating "15" and originalRatingValue "PG-15".
            if (model.ContainsKey("parental_rating") && (model["parental_rating"] != null))
            {
                rating = model["parental_rating"].ToString();
                SearchLogger.I("[" + SystemSettingsWrapper.Instance.GetCountrycode() + "], content: [" + title + "]'s rating = [" + rating + "]");
                this.originalRatingValue = rating;
            }
            else
            {
                SearchLogger.I("[" + SystemSettingsWrapper.Instance.GetCountrycode() + "], content: [" + title + "]'s rating = [NULL]");
                this.originalRatingValue = "";
            }

            if (model["parental_rating_multi"].IsObject)
            {
                this.originalMultiRatingJsonString = model["parental_rating_multi"].ToPrettyJsonString();
            }

            if (model["parental_rating_text"].IsString && !string.IsNullOrWhiteSpace((string)model["parental_rating_text"]))
            {
                this.originalRatingValue = (string)model["parental_rating_text"];
            }

            // Slot 1 receives the value after the override above.
            addtext[1] = originalRatingValue;
            
            if ((model.ContainsKey("release_date")) && (model["release_date"] != null))
            {
                string year = (string)model["release_date"];
                if (!String.IsNullOrEmpty(year))
                {
                    // Only strings longer than four characters yield a year: "2019-05-01" gives
                    // "2019", while a bare "2019" leaves addtext[2] unset.
                    if (year.Length > 4)
                    {
                        addtext[2] = year.Substring(0, 4);
                    }
                }
            }

            if (model["imdb_rating_score"] != null)
            {
                // The score is kept as text with a suffix, e.g. "7.8" becomes "7.8/10".
                imdbScore = (string)model["imdb_rating_score"] + "/10";
                imdbUrl = SearchStorage.Instance.GetItem("imdb_logo_url");
            }

            if (model["providers"].IsArray && model["providers"].Count > 0)
            {
                addtext[3] = (string)model["providers"][0]["ott"]["quality"];

                // Any non-empty attributes array on the first provider sets hdr10Url; the
                // attribute values themselves are not inspected.
                if (model["providers"][0]["ott"]["attributes"].IsArray && model["providers"][0]["ott"]["attributes"].Count > 0)
                {
                    hdr10Url = SearchStorage.Instance.GetItem("hdr10p_logo_url");
                }
            }

            // The availableType chosen here selects the branch GetTtsText takes.
            if (this.itemViewType == 8) // one cp one option
            {
                this.availableType = CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION;
                SafeJsonElement one_cp = model["providers"][0];
                // Reads providers[0] and list_of_apps[0] without count checks. Without
                // providers_summary the provider has no logo.
                LoadOneCpOneOptionData(one_cp, (string)model["providers_summary"]?["list_of_apps"]?[0]?["provider_image_url"]);

            }
            else if (this.itemViewType == 9) // more cps or channels
            {
                this.availableType = CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS;
                SafeJsonElement morecp = model["providers_summary"];
                LoadMoreCpData(morecp);
            }
        }

        /// <summary>
        /// Logs the element, returns early on null, and otherwise passes image_width and
        /// image_height as strings to the inherited CheckImageRatio.
        /// </summary>
        private void CheckUgImageRatio(SafeJsonElement imageData)
        {
            SearchLogger.Log("----- imageData " + (string)imageData);

            if (imageData == null)
            {
                SearchLogger.I("----- imageData is null, thumbnailRatioType = " + Enum.GetName(typeof(Types.ImageRatio), thumbnailRatioType));
                return;
            }
            CheckImageRatio((string)imageData["image_width"], (string)imageData["image_height"]);
        }

        /// <summary>
        /// Stores the logo URL and the provider's app id, app name and deeplink id, then maps its
        /// licence to a price text.
        /// </summary>
        private void LoadOneCpOneOptionData(SafeJsonElement one_cp, string iconURL)
        {
            this.logoIcon[0] = iconURL;
            SearchLogger.Log("-----logoIcon : " + this.logoIcon[0]);

            this.programCpAppId = (string)one_cp["ott"]["app_id"];
            SearchLogger.Log("-----programCpAppId : " + this.programCpAppId);

            this.programCpName = (string)one_cp["ott"]["app_name"];
            SearchLogger.Log("-----programCpName : " + this.programCpName);

            this.programDeeplinkUrl = (string)one_cp["ott"]["deeplink_id"];
            SearchLogger.Log("-----programDeeplinkUrl : " + this.programDeeplinkUrl);

            string plicenseInfoStr = (string)(one_cp["ott"]["license"]);
            SearchLogger.Log("-----item license Info : " + plicenseInfoStr);
            // Matching is case-insensitive, so "Free" and "FREE" both map to the free text;
            // "rental" and "rent" share one text, and any unlisted licence, e.g. "ad-supported",
            // is used as the price verbatim.
            switch (plicenseInfoStr.ToLowerInvariant())
            {
                case "free":
                    this.price = SearchTextResources.TextResources.Resources.COM_SID_FREE_M_FREE;
                    break;
                case "rental":
                case "rent":
                    this.price = SearchTextResources.TextResources.Resources.COM_TV_SID_RENT;
                    break;

                case "purchase":
                    this.price = SearchTextResources.TextResources.Resources.TV_SID_PURCHASE;
                    break;

                case "subscription":
                case "free with subscription":
                    this.price = SearchTextResources.TextResources.Resources.TV_SID_HOME_CDSEP_AVAILABLE_WITH_A_SUBSCRIPTION;
                    break;

                case "authentication":
                    this.price = SearchTextResources.TextResources.Resources.TV_SID_UG_CCAPR_AUTHENTICATION_WHATCH_AFTER_SIGN_IN;
                    break;

                default:
                    this.price = plicenseInfoStr;
                    break;
            }
            SearchLogger.Log("-----item license Info : " + this.price);
        }

        /// <summary>
        /// Fills logoIcon and cpNameList side by side from list_of_apps, skipping null entries
        /// without using a slot. Example: five apps with the second one null fill slots 0, 1 and 2
        /// from apps 1, 3 and 4, then the loop breaks. Any exception, such as a remaining_count
        /// that does not parse, is logged and keeps whatever slots were already filled.
        /// </summary>
        private void LoadMoreCpData(SafeJsonElement morecp)
        {
            int icnt = 0;
            try
            {
                if (morecp["list_of_apps"].IsArray)
                {
                    for (int appIdx = 0; appIdx < morecp["list_of_apps"].Count; appIdx++)
                    {
                        if (morecp["list_of_apps"][appIdx] != null)
                        {
                            this.logoIcon[icnt] = (string)morecp["list_of_apps"][appIdx]["provider_image_url"];
                            this.cpNameList[icnt] = (string)morecp["list_of_apps"][appIdx]["name"];

                            // The break comes after writing, so the third entry is stored before
                            // the loop stops.
                            if (icnt >= 2)
                                break;
                            icnt++;
                        } else
                        {
                            SearchLogger.Log("----- error !!! cpapp===" + (string)morecp["list_of_apps"][appIdx]);
                        }
                    }

                    // Parsed with the invariant culture; "4" gives morecpNum "4" and morecount
                    // "+4", while 0 or a negative count leaves both unchanged.
                    if (int.Parse((string)morecp["remaining_count"], CultureInfo.InvariantCulture) > 0)
                    {
                        this.morecpNum = int.Parse((string)morecp["remaining_count"], CultureInfo.InvariantCulture).ToString();
                        this.morecount = "+" + int.Parse((string)morecp["remaining_count"], CultureInfo.InvariantCulture).ToString();
                    }
                }
                else
                {
                    SearchLogger.Log("----- error !!! list_of_apps===" + (string)morecp["list_of_apps"]);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- Exception = " + e);
            }
        }

        /// <summary>
        /// Builds the spoken text in a fixed order: title, a provider part chosen by availableType,
        /// rating, year, quality, HDR10 notice, IMDb score, then a locked notice, each followed by
        /// ", ". Example: title "X" with providers A and B and morecpNum "2" starts "X, A, B, 2
        /// more, ".
        /// </summary>
        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(this.title);
            ttsText.Append(", ");
            if (this.availableType == CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS)
            {
                for(int i = 0; i < this.cpNameList.Length; i++)
                {
                    if(!string.IsNullOrEmpty(this.cpNameList[i]))
                    {
                        ttsText.Append(this.cpNameList[i]);
                        ttsText.Append(", ");
                    }
                }
                if(!string.IsNullOrEmpty(this.morecpNum))
                {
                    ttsText.Append(this.morecpNum + " more");
                    ttsText.Append(", ");
                }
            }
            else if (this.availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION)
            {
                ttsText.Append(this.programCpName);
                ttsText.Append(", ");
			    if(!string.IsNullOrEmpty(this.price))
                {
                    ttsText.Append(this.price);
                    ttsText.Append(", ");
                }
            }

            // Uses rating, the raw parental_rating, not the possibly overridden
            // originalRatingValue.
            if(!string.IsNullOrEmpty(this.rating))
            {
                ttsText.Append(this.rating);
                ttsText.Append(", ");
            }
            
            if(!String.IsNullOrEmpty(addtext[2]))
            {
                ttsText.Append(addtext[2]);
                ttsText.Append(", ");
            }

			if(!String.IsNullOrEmpty(addtext[3]))
            {
                ttsText.Append(addtext[3]);
                ttsText.Append(", ");
            }

            if(!String.IsNullOrEmpty(this.hdr10Url))
            {
                ttsText.Append(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CBJUL_HDR10_PLUS);
                ttsText.Append(", ");
            }

            if(!String.IsNullOrEmpty(this.imdbScore))
            {
                ttsText.Append(SearchTextResources.TextResources.Resources.TV_SID_HOME_CDJUL_IMDB_RATING + " " + this.imdbScore);
                ttsText.Append(", ");
            }

            // Locked when either the single rating value or the multi-rating JSON string reports a
            // lock.
            if (ParentLockPluginWrapper.Instance.CheckAdultLock(originalRatingValue) || 
                ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(originalMultiRatingJsonString))
            {
                ttsText.Append(SearchTextResources.TextResources.Resources.COM_SID_LOCKED);
                ttsText.Append(", ");
            }
            
            return ttsText.ToString();
        }
    }
}
