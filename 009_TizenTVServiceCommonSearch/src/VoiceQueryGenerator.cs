using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Generator for VoiceSearch Query Body
    /// </summary>
    public class VoiceQueryGenerator
    {
        /// <summary>
        /// Query Body for VPS Query
        /// </summary>
        private VoiceQueryBody vqb;

        /// <summary>
        /// A search value of playing content
        /// </summary>
        private bool? isPlayUtteranceValue;
        /// <summary>
        /// A search value of showing detail player version
        /// </summary>
        private bool? isFallbackValue;
        /// <summary>
        /// A search value of making VPS query
        /// </summary>
        private bool? isVPSValue;
        /// <summary>
        /// A search value of showing fullscreen version
        /// </summary>
        private bool? isFullscreenNeededValue;
        /// <summary>
        /// A search value of the main keyword
        /// </summary>
        private string searchKeywordValue;
        /// <summary>
        /// A search value of the caller
        /// </summary>
        private string searchCallerValue;
        /// <summary>
        /// A search value of the full utterance
        /// </summary>
        private string searchFullUtteranceValue;
        /// <summary>
        /// A search value of the command's ID
        /// </summary>
        private string conversationIDValue;
        /// <summary>
        /// A search value of search domain
        /// </summary>
        private string domainValue;
        /// <summary>
        /// Search parameter list: Extracted from the "field" field of search_terms array.
        /// </summary>
        private List<string> searchParamsValue;
        /// <summary>
        /// Search keywords list: Extracted from the "keyword" field of search_terms array
        /// </summary>
        private List<string> searchKeywordsValue;

        /// <summary>
        /// A search value of playing content
        /// </summary>
        /// <value></value>
        public bool isPlayUtterance
        {
            // Only this flag logs a warning when unset, because callers are expected to always
            // receive is_play_utterance; the getter still falls back to false.
            get
            {
                if (isPlayUtteranceValue == null)
                {
                    SearchLogger.Log("[Warning] isPlayUtterance Value is not set!");
                }
                return isPlayUtteranceValue ?? false;
            }
        }
        /// <summary>
        /// A search value of showing detail player version
        /// </summary>
        /// <value></value>
        public bool isFallback
        {
            get { return isFallbackValue ?? false; }
        }
        /// <summary>
        /// A search value of making VPS query
        /// </summary>
        /// <value></value>
        public bool isVPS
        {
            get { return isVPSValue ?? false; }
        }
        /// <summary>
        /// A search value of showing fullscreen version
        /// </summary>
        /// <value></value>
        public bool isFullscreenNeeded
        {
            get { return isFullscreenNeededValue ?? false; }
        }
        /// <summary>
        /// A search value of the main keyword
        /// </summary>
        /// <value></value>
        public string searchKeyword
        {
            get { return searchKeywordValue ?? ""; }
        }
        /// <summary>
        /// A search value of the full utterance
        /// </summary>
        /// <value></value>
        public string searchFullUtterance
        {
            get { return searchFullUtteranceValue ?? ""; }
        }
        /// <summary>
        /// A search value of the caller 
        /// </summary>
        /// <value></value>
        public string searchCaller
        {
            get { return searchCallerValue ?? ""; }
        }
        /// <summary>
        /// A search value of the generated voicequery
        /// </summary>
        /// <value></value>
        public string searchQueryBody
        {
            // Empty until a query body has been generated, e.g. when search_terms is missing or
            // the input failed to parse.
            get { return vqb?.getSerializedJSONString() ?? ""; }
        }
        /// <summary>
        /// A search value of the command's ID
        /// </summary>
        /// <value></value>
        public string conversationID
        {
            get { return conversationIDValue ?? ""; }
        }
        /// <summary>
        /// A search value of search domain
        /// </summary>
        /// <value>default value is "all"</value>
        public string domain
        {
            // Both query builders read this property rather than the field, so an unset or empty
            // internal domain becomes "all".
            get { return domainValue ?? "all"; }
        }
        /// <summary>
        /// Search parameter list: Extracted from the "field" field of search_terms array.
        /// </summary>
        /// <value></value>
        public List<string> searchParams
        {
            // While unset, each call returns a new empty list, so anything added to it is lost.
            get { return searchParamsValue ?? new List<string>(); }
        }
        /// <summary>
        /// Search keywords list: Extracted from the "keyword" field of search_terms array
        /// </summary>
        /// <value></value>
        public List<string> searchKeywords
        {
            get { return searchKeywordsValue ?? new List<string>(); }
        }

        /// <summary>
        /// Generator Constructor
        /// </summary>
        public VoiceQueryGenerator()
        {
        }

        /// <summary>
        /// Generator Constructor with detail voice content
        /// </summary>
        /// <param name="searchTermRaw">search term data</param>
        public VoiceQueryGenerator(string searchTermRaw)
        {
            // If parsing yields null, nothing is set and every getter returns its default.
            SafeJsonElement searchTermJson = SafeJsonElement.Parse(searchTermRaw);

            if (searchTermJson != null)
            {

                if (searchTermJson.ContainsKey("assistant_id"))
                {
                    searchCallerValue = searchTermJson["assistant_id"].ToString();
                }
                // Compared on the lower-cased string form, so both a JSON true and the string
                // "True" match; any other value leaves the flag unset, which reads as false.
                if (searchTermJson.ContainsKey("is_fallback") && searchTermJson["is_fallback"].ToString().ToLowerInvariant() == "true")
                {
                    isFallbackValue = true;
                }
                if (searchTermJson.ContainsKey("is_vps") && searchTermJson["is_vps"].ToString().ToLowerInvariant() == "true")
                {
                    isVPSValue = true;
                }

                // Without a non-empty search_terms array, no query is built and the internal terms
                // and domain are never read; caller and flags set above still apply.
                if (!searchTermJson.ContainsKey("search_terms") || !searchTermJson["search_terms"].IsArray || searchTermJson["search_terms"].Count <= 0)
                {
                    return;
                }

                SafeJsonElement searchTermArray = searchTermJson["search_terms"];

                Dictionary<string, string> terms = new Dictionary<string, string>();

                for (int i = 0; i < searchTermArray.Count; i++)
                {
                    // The running count is prefixed so that repeated fields stay distinct keys,
                    // e.g. a second "cast" term at position 1 becomes "1|||cast".
                    terms.Add(MakeUniqueKeyValue(Convert.ToString(terms.Count), searchTermArray[i]["field"].ToString()), searchTermArray[i]["keyword"].ToString());
                }

                // Internal terms are appended after the regular ones, so their prefixes continue
                // the same count.
                if (searchTermJson.ContainsKey("search_quavilor_internal_terms") && searchTermJson["search_quavilor_internal_terms"].IsArray
                    && searchTermJson["search_terms"].Count > 0)
                {
                    SafeJsonElement searchInternalTermArray = searchTermJson["search_quavilor_internal_terms"];

                    for (int i = 0; i < searchInternalTermArray.Count; i++)
                    {
                        terms.Add(MakeUniqueKeyValue(Convert.ToString(terms.Count), searchInternalTermArray[i]["field"].ToString()), searchInternalTermArray[i]["keyword"].ToString());
                    }
                }

                if (searchTermJson.ContainsKey("search_quavilor_internal_domain"))
                {
                    string domain = searchTermJson["search_quavilor_internal_domain"].ToString();
                    // An empty domain is ignored, which leaves the default "all".
                    if (!string.IsNullOrEmpty(domain))
                    {
                        domainValue = domain;
                    }
                }
                GenerateVoiceQueryUsingTerms(terms);
            }
        }

        /// <summary>
        /// Make VoiceQueryBody from terms in SearchTerm
        /// </summary>
        /// <param name="terms">search terms dictionary</param>
        private void GenerateVoiceQueryUsingTerms(Dictionary<string, string> terms)
        {
            List<VoiceQueryBody.Field> titleFields = new List<VoiceQueryBody.Field>();
            searchParamsValue = new List<string>();
            searchKeywordsValue = new List<string>();

            int titlefieldCheck = 0;
            int contentfieldCheck = 0;
            string DefaultUtterance = "";
            bool awardAdded = false;

            foreach (KeyValuePair<string, string> param in terms)
            {
                VoiceQueryBody.Field field = null;
                string key = "";
                string value = "";

                if (param.Key != null)
                {
                    key = GetOriginalKeyValue(param.Key);
                }
                if (param.Value != null)
                {
                    value = param.Value;
                }

                switch (key)
                {
                    case "is_fullscreen_needed":
                        // Unlike is_fallback, this match is case-sensitive: only "True" or "False"
                        // change the flag, and other values leave it unset.
                        if (value == "True") isFullscreenNeededValue = true;
                        else if (value == "False") isFullscreenNeededValue = false;
                        break;
                    case "is_play_utterance":
                        if (value == "True") isPlayUtteranceValue = true;
                        else if (value == "False") isPlayUtteranceValue = false;
                        break;
                    // The utterance becomes the main keyword and is also the title keyword when no
                    // field terms are present.
                    case "utterance":
                        DefaultUtterance = value;
                        searchFullUtteranceValue = value;
                        break;
                    case "conversation_id":
                        conversationIDValue = value;
                        break;
                    default:
                        {
                            if (key == "app_name")
                            {
                                key = "content_source";
                            }
                            else if (key == "from" || key == "to")
                            {
                                key = key + "_release_date";
                                // Keeps only the text before the first "T", dropping any time
                                // part; a value without "T" is kept whole.
                                value = value.Split(new string[] { "T" }, StringSplitOptions.None)[0];
                            }
                            else if (key == "content_type")
                            {
                                // Values not listed here pass through unchanged.
                                switch (value)
                                {
                                    case "TV":
                                    case "TVShow":
                                    case "Show":
                                    case "show":
                                        value = "show"; break;
                                    case "Movie":
                                    case "movie":
                                        value = "movie"; break;
                                    case "YouTube":
                                        value = "youtube"; break;
                                }
                            }
                            else if (key == "award" && value == "award")
                            {
                                //award + any award's name will be verified later.
                                awardAdded = true;
                                // No field is added for a bare "award" term, but it counts as
                                // content so the title-only fallback is skipped; the break leaves
                                // field null.
                                contentfieldCheck++;
                                break;
                            }

                            field = new VoiceQueryBody.Field() { field = key, keyword = value };

                            // The title and content counters are only ever tested together for
                            // zero, so this split has no effect on the query shape.
                            if (Array.FindIndex(new string[] { "title", "cast", "genre" }, item => item == key) >= 0)
                            {
                                titlefieldCheck++;
                            }
                            else
                            {
                                contentfieldCheck++;
                            }

                            break;
                        }
                }
                if (field != null)
                {
                    titleFields.Add(field);
                    searchParamsValue.Add(field.field);
                    searchKeywordsValue.Add(field.keyword);
                }
            }

            // Only flags, utterance or conversation_id were given, so the whole utterance is
            // searched as a title, and "title" is reported as the only parameter.
            if (titlefieldCheck == 0 && contentfieldCheck == 0)
            {
                searchKeywordValue = DefaultUtterance;
                searchParamsValue.Add("title");
                searchKeywordsValue.Add(DefaultUtterance);
                vqb = makeTitleVoiceQuery(DefaultUtterance);
                SearchLogger.Log("Search Keyword: " + searchKeywordValue);
                SearchLogger.Log("No Param Value -> Make POST OR Query!");
                return;
            }

            List<VoiceQueryBody.Query> querylist = new List<VoiceQueryBody.Query>();


            if (titleFields.Count > 0)
            {
                // Every mapped field, not only title, cast and genre, goes into this one AND
                // query; e.g. cast plus a bare award gives AND(cast) combined with OR(all named
                // awards).
                querylist.Add(new VoiceQueryBody.Query() { condition = "AND", fields = titleFields.ToArray() });
            }

            if (awardAdded)
            {
                List<VoiceQueryBody.Field> awardfields = new List<VoiceQueryBody.Field>();
                foreach (string award in VoiceConstants.NAMED_AWARDS)
                {
                    awardfields.Add(new VoiceQueryBody.Field() { field = "award", keyword = award });
                }
                querylist.Add(new VoiceQueryBody.Query() { condition = "OR", fields = awardfields.ToArray() });
            }

            searchKeywordValue = DefaultUtterance;
            SearchLogger.Log("Search Keyword: " + searchKeywordValue);

            vqb = new VoiceQueryBody();
            // The outer AND requires every inner query to match.
            vqb.search = new VoiceQueryBody.Search() { condition = "AND", domain = domain, intent = "search_general", queries = querylist.ToArray() };

            SearchLogger.Log("-- Generated Body: " + vqb.getSerializedJSONString());
        }

        /// <summary>
        /// Make a VoiceQueryBody searching the title only
        /// </summary>
        /// <param name="possibleKeyword">candidate keyword</param>
        private VoiceQueryBody makeTitleVoiceQuery(string possibleKeyword)
        {
            VoiceQueryBody body = new VoiceQueryBody();
            List<VoiceQueryBody.Query> query = new List<VoiceQueryBody.Query>();
            List<VoiceQueryBody.Field> field = new List<VoiceQueryBody.Field>();
            field.Add(new VoiceQueryBody.Field() { field = "title", keyword = possibleKeyword });
            query.Add(new VoiceQueryBody.Query() { condition = "AND", fields = field.ToArray() });

            body.search = new VoiceQueryBody.Search()
            {
                condition = "AND",
                domain = domain,
                intent = "search_general",
                queries = query.ToArray()
            };
            return body;
        }
        /// <summary>
        /// merge the unique keys and the original key for the dictionary
        /// </summary>
        /// <param name="uniqueKey">unique keys</param>
        /// <param name="originalKeyValue">the original key</param>
        private string MakeUniqueKeyValue(string uniqueKey, string originalKeyValue)
        {
            return uniqueKey + "|||" + originalKeyValue;
        }
        /// <summary>
        /// separate the given string to get the original key value including sep chars
        /// </summary>
        /// <param name="uniqueKeyValue">original key value with unique keys</param>
        private string GetOriginalKeyValue(string uniqueKeyValue)
        {
            // Returns only the text between the first and second separator; a field name that
            // itself contains "|||" is cut at that point.
            return uniqueKeyValue.Split("|||", StringSplitOptions.None)[1];
        }
    }
}
