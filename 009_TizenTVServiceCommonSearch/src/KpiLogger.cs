/*
 * Builds analytics events and hands them to Tizen.TV.Logger. Each event class derives from
 * KpiCategory and fills an ordered list of KpiItem key/value pairs in its constructor. Send turns
 * that list into "{key=value;key=value}" and passes it to AddEventLogSync, with the service name
 * from KpiConstants, the event name, and the class name as the category. KpiLogger is a singleton
 * that holds shared logging state (current and previous page, page enter time, pending exit and
 * IME methods, and the impression keys already reported) and offers SendKpi* helpers that build
 * and send the events, reading search state from StateMachine. A page-duration send needs
 * UpdateKpiPGEnterTime to have been called first, or it sends nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Tizen.TV.Logger;

using static Tizen.TV.Service.CommonSearch.KpiLogger;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Content-click event. The description lists keys in exactly this Add order. screen,
    /// search_method and va are read from StateMachine when the object is constructed, not when it
    /// is sent, and the page names are read from the KpiLogger singleton at that same moment.
    /// </summary>
    public class EV901 : KpiCategory
    {
        protected override string eventName
        {
            get
            {
                return "CONTENT_CLICK";
            }
        }

        public EV901(string type
            , string itemCategory
            , Int32 location
            , string title
            , string genre
            , string cpname
            , string price
            , string voiceSelect
            , string group_tag
            , string group_title
            , string group_pos
            , string entity_id
            , string entity_pos
            , string action_info)
        {
            // appver and target_group are added without a value; KpiItem.getKeyValuePair fills
            // both each time the description is built.
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.type, type));
            // Only the partial result view yields "partial"; every other view type, including any
            // unset value, is logged as "full".
            items.Add(new KpiItem(KpiKey.screen, (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE ? "partial" : "full")));
            items.Add(new KpiItem(KpiKey.category, itemCategory));
            // This event only distinguishes "Voice" from "IME"; GetSearchMethod's history and
            // deeplink cases do not appear here.
            items.Add(new KpiItem(KpiKey.search_method, (StateMachine.SearchQueryState.isVoiceQuery ? "Voice" : "IME")));
            items.Add(new KpiItem(KpiKey.specified_cpname, cpname));
            items.Add(new KpiItem(KpiKey.license_type, price));
            items.Add(new KpiItem(KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
            items.Add(new KpiItem(KpiKey.voice_select, voiceSelect));
            items.Add(new KpiItem(KpiKey.previous_page, KpiLogger.Instance.prevPage));
            items.Add(new KpiItem(KpiKey.current_page, KpiLogger.Instance.currentPage));
            items.Add(new KpiItem(KpiKey.group_tag, group_tag));
            items.Add(new KpiItem(KpiKey.group_title, group_title));
            items.Add(new KpiItem(KpiKey.group_pos, group_pos));
            items.Add(new KpiItem(KpiKey.track_info, "na"));
            items.Add(new KpiItem(KpiKey.entity_pos, entity_pos));
        }
    }

    /// <summary>
    /// Same click data under the VW_CONTENT_CLICK name. The base constructor runs first, so
    /// entity_id and action_info come after every EV901 key in the description.
    /// </summary>
    public class EV901_VW : EV901
    {
        protected override string eventName
        {
            get
            {
                return "VW_CONTENT_CLICK";
            }
        }

        public EV901_VW(string type
            , string itemCategory
            , Int32 location
            , string title
            , string genre
            , string cpname
            , string price
            , string voiceSelect
            , string group_tag
            , string group_title
            , string group_pos
            , string entity_id
            , string entity_pos
            , string action_info)
            :base(type
            , itemCategory
            , location
            , title
            , genre
            , cpname
            , price
            , voiceSelect
            , group_tag
            , group_title
            , group_pos
            , entity_id
            , entity_pos
            , action_info)
        {
            items.Add(new KpiItem(KpiKey.entity_id, entity_id));
            items.Add(new KpiItem(KpiKey.action_info, action_info));
        }
    }

    public class EV903 : KpiCategory
    {
        protected override string eventName
        {
            get
            {
                return "GROUP_IMPRESSION";
            }
        }

        /// <summary>
        /// Collects group_title, group_tag and group_pos from every row entry that has all three
        /// keys, and joins each list with "|", so the nth segment of each field belongs to the same
        /// row. Example: rows {T1, g1, 0} and {T2, g2, 1} give group_title=T1|T2, group_tag=g1|g2,
        /// group_pos=0|1. The order follows the dictionary's enumeration. If no entry qualifies,
        /// all three fields are empty strings.
        /// </summary>
        public EV903(Dictionary<string, Dictionary<KpiKey, string>> data)
        {
            List<string> group_title = new List<string>();
            List<string> group_pos = new List<string>();
            List<string> group_tag = new List<string>();

            foreach (KeyValuePair<string, Dictionary<KpiKey, string>> item in data)
            {
                // "?." together with "== true" makes a null inner dictionary count as not
                // qualifying, instead of throwing.
                if (item.Value?.ContainsKey(KpiKey.group_title) == true
                    && item.Value.ContainsKey(KpiKey.group_pos)
                    && item.Value.ContainsKey(KpiKey.group_tag))
                {
                    group_title.Add(item.Value[KpiKey.group_title]);
                    group_tag.Add(item.Value[KpiKey.group_tag]);
                    group_pos.Add(item.Value[KpiKey.group_pos]);
                }
            }
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.previous_page, KpiLogger.Instance.prevPage));
            items.Add(new KpiItem(KpiKey.current_page, KpiLogger.Instance.currentPage));
            items.Add(new KpiItem(KpiKey.group_tag, string.Join("|", group_tag)));
            items.Add(new KpiItem(KpiKey.group_title, string.Join("|", group_title)));
            items.Add(new KpiItem(KpiKey.group_pos, string.Join("|", group_pos)));

        }
    }

    /// <summary>
    /// Dwell event for the partial result page. du is the duration text computed by SendKpiPageOut,
    /// and dms is "y" or "n" from the current query state.
    /// </summary>
    public class PG001 : KpiCategory
    {

        protected override string eventName
        {
            get
            {
                return "PARTIAL";
            }
        }
        public PG001(string du, string exitMethod)
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.du, du));
            items.Add(new KpiItem(KpiKey.exit_method, exitMethod));
            items.Add(new KpiItem(KpiKey.dms, (StateMachine.SearchQueryState.isDeepMediaSearchResult ? "y" : "n")));
            items.Add(new KpiItem(KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
        }
    }

    /// <summary>
    /// Dwell event for the landing page. SendKpiPageOut sends it with enterMethod "na" when
    /// isLandingPageOut is set.
    /// </summary>
    public class PG002 : KpiCategory
    {

        protected override string eventName
        {
            get
            {
                return "FULL_FIRSTSCREEN";
            }
        }
        public PG002(string du, string enterMethod, string exitMethod)
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.du, du));
            items.Add(new KpiItem(KpiKey.enter_method, enterMethod));
            items.Add(new KpiItem(KpiKey.exit_method, exitMethod));
        }
    }

    /// <summary>
    /// Dwell event for the full result page. It is sent when the view is not partial and the
    /// landing flag is not set; unlike PG002 it also carries dms.
    /// </summary>
    public class PG003 : KpiCategory
    {

        protected override string eventName
        {
            get
            {
                return "FULL_RESULT";
            }
        }
        public PG003(string du, string enterMethod, string exitMethod)
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.du, du));
            items.Add(new KpiItem(KpiKey.enter_method, enterMethod));
            items.Add(new KpiItem(KpiKey.exit_method, exitMethod));
            items.Add(new KpiItem(KpiKey.dms, (StateMachine.SearchQueryState.isDeepMediaSearchResult ? "y" : "n")));
        }
    }

    public class KpiLogger
    {
        /// <summary>
        /// The keys of a KPI event's description; each is written by its name (KpiItem.getKeyValuePair).
        /// </summary>
        public enum KpiKey
        {
            action_info,
            appver,
            autokeyword,
            caller,
            category,
            context_id,
            contextual_search,
            cpname,
            current_page,
            dms,
            du,
            enter_method,
            entity_id,
            entity_pos,
            exit_method,
            expected_category,
            genre,
            group_pos,
            group_tag,
            group_title,
            hint_matched,
            keyword,
            keyword_length,
            license_type,
            location,
            method,
            order,
            parameter,
            previous_page,
            price,
            result_category,
            result_n,
            screen,
            search_domain,
            search_method,
            specified_cpname,
            status,
            target_group,
            title,
            track_info,
            type,
            va,
            voice_select,
            yt,
        }

        /// <summary>
        /// Shared instance used throughout, including from inside SendKpiPageOut. The constructor
        /// is public, so other instances can exist, each with its own state.
        /// </summary>
        public static readonly KpiLogger Instance = new KpiLogger();

        /// <summary>
        /// Both pages start as "na" and change together: when a different page name is set,
        /// prevPage takes the old currentPage. Event constructors copy them at build time.
        /// </summary>
        public string currentPage { get; private set; } = "na";
        public string prevPage { get; private set; } = "na"; 
        /// <summary>
        /// Written by UpdateFirstExpectedCategory; nothing else in this class reads or writes it.
        /// </summary>
        public string expectedCategory = "";

        /// <summary>
        /// Null until UpdateKpiPGEnterTime stores a timestamp string. SendKpiPageOut sends nothing
        /// while it is null or empty, and never clears it.
        /// </summary>
        private string kpiPGEnterTime;
        /// <summary>
        /// Pending reason values. pgExitMethod is set back to "na" after every page-out send, and
        /// IMEShowMethod after every EV005 send.
        /// </summary>
        public string pgExitMethod = PGExitMethod.ETC;
        public string IMEShowMethod = EV005Method.ETC;
        public string IMEHideMethod = EV006Method.ETC;

        /// <summary>
        /// Keys of rows and contents already reported by CheckImpressionPerRow. Nothing in this
        /// class clears them, so each key is reported at most once per instance.
        /// </summary>
        private HashSet<string> rowImpressionKeyData = new HashSet<string>();
        private HashSet<string> contentImpressionKeyData = new HashSet<string>();
        public KpiLogger()
        {

        }
        /// <summary>
        /// Order of precedence is history, then voice, then deeplink, then ime. deeplink requires
        /// the first search of the session (searchCount == 1) and either one specific caller app ID
        /// or the "firstscreen_recent" enter point. Example: the same caller with searchCount 2
        /// falls through to "ime".
        /// </summary>
        public string GetSearchMethod()
        {
            if (StateMachine.SearchQueryState.isUsingHistory)
            {
                return "history";
            }
            else if (StateMachine.SearchQueryState.isVoiceQuery)
            {
                return "voice";
            }
            else
            {
                SearchLogger.Log("searchCount = " + StateMachine.EnterPointState.searchCount);
                SearchLogger.Log("caller = " + StateMachine.EnterPointState.caller);
                SearchLogger.Log("enterPoint = " + StateMachine.EnterPointState.enterPoint);

                if (StateMachine.EnterPointState.searchCount == 1 &&
                   (StateMachine.EnterPointState.caller == "com.quavilor.tv.ContentsBrowser"
                   || StateMachine.EnterPointState.enterPoint == "firstscreen_recent"))
                {
                    return "deeplink";
                }
            }

            return "ime";
        }

        /// <summary>
        /// Partial view on the first search gives "tv", a later partial view gives "partial", the
        /// full view gives "full", and any other view gives "na". The partial-view checks must come
        /// first, because the first branch narrows the second.
        /// </summary>
        private string GetVoiceSearchSource()
        {
            SearchLogger.Log("searchCount = " + StateMachine.EnterPointState.searchCount);

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE
                && StateMachine.EnterPointState.searchCount == 1)
            {
                return "tv";
            }
            else if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                return "partial";
            }
            else if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE)
            {
                return "full";
            }          

            return "na";
        }

        /// <summary>
        /// Always restamps the enter time with the current local time, even when the page does not
        /// change. The page moves only for a name other than "na" that differs from currentPage, so
        /// repeating a page keeps prevPage intact.
        /// </summary>
        public void UpdateKpiPGEnterTime(string pageName = "na")
        {
            kpiPGEnterTime = TimeMgr.GetCurLocalTimeStr(@"%Y-%m-%dT%H:%M:%SZ");
            SearchLogger.Log("Update kpiPGEnterTime = " + kpiPGEnterTime);

            if(pageName != "na" && pageName != currentPage)
            {
                prevPage = currentPage;
                currentPage = pageName;
                SearchLogger.Log("[PageChanged] " + prevPage + " -> " + currentPage);
            }
        }
        /// <summary>
        /// Changes pages without touching the enter time. This method rejects null or empty names
        /// but not "na", whereas UpdateKpiPGEnterTime rejects "na". Example: from LANDING_PAGE,
        /// ChangePage("DETAIL_PAGE") sets prevPage to LANDING_PAGE; calling it again with
        /// DETAIL_PAGE does nothing.
        /// </summary>
        public void ChangePage(string pageName)
        {
            if (!string.IsNullOrEmpty(pageName) && pageName != currentPage)
            {
                prevPage = currentPage;
                currentPage = pageName;

                SearchLogger.Log("[PageChanged] " + prevPage + " -> " + currentPage);
            }
        }
        public void UpdateFirstExpectedCategory(string v)
        {
            expectedCategory = v;
        }
        /// <summary>
        /// Sends one dwell event for the page being left. The landing flag is checked first, then
        /// the partial view, and anything else goes to PG003. The exitMethod argument is the one
        /// sent; pgExitMethod is not read here, only reset afterwards.
        /// </summary>
        public void SendKpiPageOut(string exitMethod, bool isLandingPageOut = false)
        {
            // Without a recorded enter time no duration can be computed, so the method logs and
            // returns before sending or resetting anything.
            if (String.IsNullOrEmpty(kpiPGEnterTime) || kpiPGEnterTime.Length <= 0)
            {
                SearchLogger.Log("-----error!!! String.IsNullOrEmpty(kpiEnterTime) || kpiEnterTime.Length <= 0");
                return;
            }

            // du is the difference between the two converted times, divided by 1000 using integer
            // division. Example: a difference of 12500 gives "12". Because the enter time is not
            // cleared, a second page-out measures from the same start.
            long interval = (TimeMgr.ConvertStringToUTCTime(TimeMgr.GetCurLocalTimeStr(@"%Y-%m-%dT%H:%M:%SZ")) - TimeMgr.ConvertStringToUTCTime(kpiPGEnterTime)) / 1000;
            if (isLandingPageOut)
            {
                Instance.SendKpiPG002(interval.ToString(), "na", exitMethod);
            }
            else if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                Instance.SendKpiPG001(interval.ToString(), exitMethod);
            }
            else
            {
                Instance.SendKpiPG003(interval.ToString(), "na", exitMethod);
            }
            Instance.pgExitMethod = PGExitMethod.ETC;
        }

        /// <summary>
        /// These strings are the literal values written into events. "up" and "viewmore" appear in
        /// more than one class, so events of different kinds can carry the same text.
        /// </summary>
        public static class EV004Method
        {
            public const string KEY = "up";
            public const string VOICE = "viewmore";
        }

        public static class EV005Method
        {
            public const string APP_LAUNCH = "launch";
            public const string SCROLL_DOWN = "scrolldown";
            public const string SCROLL_UP = "scrollup";
            public const string ETC = "na";
        }

        public static class EV006Method
        {
            public const string UP = "up";
            public const string RETURN = "return";
            public const string EXIT = "exit";
            public const string OK = "OK";
            public const string ETC = "na";
        }

        public static class PGExitMethod
        {
            public const string SELECT_ITEM = "select";
            public const string TO_FULL_SCREEN_BY_KEY = "up";
            public const string TO_FULL_SCREEN_BY_VOICE = "viewmore";
            public const string PRESS_RETURN = "return";
            public const string PRESS_EXIT = "exit";
            public const string ETC = "na";
        }
        /// <summary>
        /// With no arguments this reports a result count of "0" and category "na"; SendKpiEV002 has
        /// the same defaults.
        /// </summary>
        public void SendKpiEV001(string resultCount = "0", string firstResultCategory = "na")
        {
            new EV001(resultCount, firstResultCategory).Send();
        }

        public void SendKpiEV002(string resultCount = "0", string firstResultCategory = "na")
        {
            new EV002(resultCount, firstResultCategory).Send();
        }

        /// <summary>
        /// EV003_VW is always sent with the first eight arguments. A content-click event is also
        /// sent only when all six group and entity fields differ from "". Callers that pass just
        /// eight arguments therefore send EV003_VW alone. A null field counts as set here, and it
        /// later becomes "" in the description.
        /// </summary>
        public void SendKpiEV003_VW(string type
            , string itemCategory
            , Int32 location
            , string title
            , string genre
            , string cpname
            , string price
            , string voiceSelect
            , string group_tag = ""
            , string group_title = ""
            , string group_pos = ""
            , string entity_id = ""
            , string entity_pos = ""
            , string action_info = "")
        {
            new EV003_VW(type
            , itemCategory
            , location
            , title
            , genre
            , cpname
            , price
            , voiceSelect).Send();

            if(group_tag != ""
                && group_title != ""
                && group_pos != ""
                && entity_id != ""
                && entity_pos != ""
                && action_info != "")
            {
                // When this setting returns true, the VW variant is sent, which adds entity_id and
                // action_info; otherwise the plain EV901 is sent.
                if (SystemSettingsWrapper.Instance.GetViewingHistoryPrivacy())
                {
                    new EV901_VW(type
                        , itemCategory
                        , location
                        , title
                        , genre
                        , cpname
                        , price
                        , voiceSelect
                        , group_tag
                        , group_title
                        , group_pos
                        , entity_id
                        , entity_pos
                        , action_info).Send();
                }
                else
                {
                    new EV901(type
                        , itemCategory
                        , location
                        , title
                        , genre
                        , cpname
                        , price
                        , voiceSelect
                        , group_tag
                        , group_title
                        , group_pos
                        , entity_id
                        , entity_pos
                        , action_info).Send();
                }
            }
        }

        /// <summary>
        /// Turns a selected item into a click report. The category comes from the domain at
        /// groupIndex, and location is 1-based, so itemIndex 0 gives 1. The local title variable
        /// carries the action text passed as action_info, while the item's own title goes in the
        /// title field. Any exception, such as groupIndex out of range or a null itemModel.type, is
        /// caught and logged, and nothing is sent.
        /// </summary>
        public void SendSelectItemKpi(BaseModel itemModel, int groupIndex, int itemIndex, string voiceSelect = "na")
        {
            try
            {
                if (itemModel == null)
                {
                    SearchLogger.Log("-----itemModel == null, return !!! ");
                    return;
                }

                string type = "";
                if (itemModel.domains != null && itemModel.domains.Count > 0)
                {
                    type = DomainCollection.GetCategoryName(itemModel.domains[groupIndex]);
                }
                else
                {
                    // A null or empty domain list stops here, so no event is sent for such an
                    // item.
                    SearchLogger.Log("domains empty, return !!! ");
                    return;
                }

                string genre = "na";
                string cpname = "na";
                string price = "na";
                string title = "na";
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    // In the partial view the domain category is replaced by "voice search" for
                    // every item.
                    type = "voice search";
                }

                // Only types longer than three characters that start with "umd" get genre, cpname,
                // price or action text; a type of exactly "umd" keeps every "na" default.
                if (itemModel.type.Length > 3 && itemModel.type.Substring(0, 3) == "umd")
                {
                    genre = itemModel.genre;
                    // Both single-provider availability types produce "deeplink:" plus the
                    // provider name. The ?. lookup can leave cpname null, which the later
                    // semicolon removal writes as "".
                    if ((itemModel as ProgramModel)?.availableType == CommonDefine.ProgramAvailableType.ONE_CP_MORE_OPTION
                        || (itemModel as ProgramModel)?.availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION)
                    {
                        cpname = (itemModel as ProgramModel)?.programCpName;
                        price = itemModel.price;
                        title = "deeplink:" + cpname;
                    }
                    else if ((itemModel as ProgramModel)?.availableType == CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS)
                    {
                        title = "page:Detail";
                    }
                    else if ((itemModel as ProgramModel)?.availableType == CommonDefine.ProgramAvailableType.ONE_CHANNEL)
                    {
                        title = "tune:" + (itemModel as ProgramModel)?.channelName;
                    }
                    else if (!string.IsNullOrEmpty((itemModel as ChannelModel)?.channelName))
                    {
                        //live channel item
                        title = "tune:" + (itemModel as ChannelModel)?.channelName;
                    }
                }

                // search_id is sent as entity_id and the action text as action_info, so they take
                // the last two slots of SendKpiEV003_VW.
                SendKpiEV003_VW(itemModel.type
                    , type
                    , itemIndex + 1
                    , itemModel.title
                    , genre
                    , cpname
                    , price
                    , voiceSelect
                    , itemModel.group_tag
                    , itemModel.group_title
                    , itemModel.group_pos
                    , itemModel.search_id
                    , itemModel.entity_pos
                    , title);
                    
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }
        }

        public void SendKpiEV004(string method)
        {
            new EV004(method).Send();
        }

        /// <summary>
        /// Sends whatever show method was recorded, then sets it back to "na", so the next EV005
        /// reports "na" unless the field is set again first.
        /// </summary>
        public void SendKpiEV005()
        {
            new EV005(IMEShowMethod).Send();
            IMEShowMethod = EV005Method.ETC;
        }

        public void SendKpiEV006(string method, string du)
        {
            new EV006(method, du).Send();
        }

        public void SendKpiEV007(string type, int order, string status, string keyword)
        {
            new EV007(type, order, status, keyword).Send();
        }

        public void SendKpiEV008(string searchUtterance)
        {
            // Queries taken from history send no EV008.
            if (!StateMachine.SearchQueryState.isUsingHistory)
            {
                new EV008(searchUtterance).Send();
            }
        }

        public void SendKpiPG001(string du, string exitMethod)
        {
            new PG001(du, exitMethod).Send();
        }

        public void SendKpiPG002(string du, string enterMethod, string exitMethod)
        {
            new PG002(du, enterMethod, exitMethod).Send();
        }

        public void SendKpiPG003(string du, string enterMethod, string exitMethod)
        {
            new PG003(du, enterMethod, exitMethod).Send();
        }
        /// <summary>
        /// Drops from both caller dictionaries the keys already reported in earlier calls, and
        /// records the new keys. It then sends one EV903 for the remaining rows and one content
        /// impression event for the remaining contents. Example: a first call with rows {r1, r2}
        /// sends both; a later call with {r2, r3} removes r2 and sends r3 only. The caller's
        /// dictionaries are left holding only the newly reported keys.
        /// </summary>
        public void CheckImpressionPerRow(ref Dictionary<string, Dictionary<KpiKey, string>> rowData
            , ref Dictionary<string, Dictionary<KpiKey, string>> contentData)
        {
            foreach (KeyValuePair<string, Dictionary<KpiKey, string>> item in rowData)
            {
                if (rowImpressionKeyData.Contains(item.Key))
                {
                    rowData.Remove(item.Key);
                }
                else
                {
                    rowImpressionKeyData.Add(item.Key);
                }
            }

            if (rowData.Count > 0)
            {
                new EV903(rowData).Send();
            }

            foreach (KeyValuePair<string, Dictionary<KpiKey, string>> item in contentData)
            {
                if (contentImpressionKeyData.Contains(item.Key))
                {
                    contentData.Remove(item.Key);
                }
                else
                {
                    contentImpressionKeyData.Add(item.Key);
                }
            }

            if (contentData.Count > 0)
            {
                // The same setting as the click path picks the VW variant of the content
                // impression event.
                if(SystemSettingsWrapper.Instance.GetViewingHistoryPrivacy())
                {
                    new EV900_VW(contentData).Send();
                }
                else
                {
                    new EV900(contentData).Send();
                }
            }
        }


        /// <summary>
        /// Only writes a log line; no page, time or impression state is released or reset.
        /// </summary>
        public void Dispose()
        {
            SearchLogger.Log("-----");
        }

    }

    /// <summary>
    /// serviceName is the service argument of every AddEventLogSync call. These fields are static
    /// but not readonly, so assigning them changes every later event.
    /// </summary>
    public static class KpiConstants
    {
        public static string serviceName = "23_search";
        public static string searchGroupTagPrefix = "search_result_";
        public static class PageName
        {
            public static string LandingPage = "LANDING_PAGE";
            public static string PartialResultPage = "PARTIAL_RESULT_PAGE";
            public static string FullscreenResultPage = "FULLSCREEN_RESULT_PAGE";
            public static string DetailPage = "DETAIL_PAGE";
        }
    }


    /// <summary>
    /// One key/value pair of an event description. The single-argument constructor is meant for
    /// appver and target_group, whose values are filled when the pair is serialized.
    /// </summary>
    public class KpiItem
    {
        public KpiKey key;
        public string value;

        public KpiItem(KpiKey _key)
        {
            key = _key;
            value = "";
        }

        public KpiItem(KpiKey _key, string _value)
        {
            key = _key;
            value = _value;
        }
        /// <summary>
        /// For appver and target_group, the stored value is overwritten on every call with the
        /// current version or target group tag. The key is written as its enum member name, and the
        /// value is trimmed with ";" replaced by spaces, because ";" separates pairs in
        /// getDescription. Example: type with value "a;b " returns "type=a b".
        /// </summary>
        public string getKeyValuePair()
        {
            switch (key)
            {
                case KpiKey.appver:
                    value = CommonDefine.SEARCHALL_VERSION;
                    break;
                case KpiKey.target_group:
                    value = VconfWrapper.GetTargetgrouptagSearch();
                    break;
            }

            string _key = Enum.GetName(typeof(KpiKey), key);
            string _value = Removesemicolon(value);
            SearchLogger.I(_key.PadRight(20) + " :  " + _value);
            return _key + "=" + _value;
        }
        /// <summary>
        /// Null gives "". Otherwise the value is trimmed and every ";" is replaced by a space. If
        /// the replacement throws, the untrimmed input is returned as it was.
        /// </summary>
        string Removesemicolon(string key)
        {
            if (key == null)
            {
                return "";
            }

            string ret = key;
            try
            {
                ret = Regex.Replace(key.Trim(), ";", " ");
            }
            catch (ArgumentNullException e)
            {
                SearchLogger.Log("Catch ArgumentNullException  : " + e);
            }
            catch (ArgumentException e)
            {
                SearchLogger.Log("Catch ArgumentException  : " + e);
            }
            catch (RegexMatchTimeoutException e)
            {
                SearchLogger.Log("Catch RegexMatchTimeoutException  : " + e);
            }

            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception  : " + e);
            }
            return ret;
        }
    }

    /// <summary>
    /// Base for every event. Subclasses add items in their constructor and override eventName; a
    /// subclass that does not override it sends "DUMMY_EVENT". The category sent is the runtime
    /// class name, so renaming a class changes what is logged.
    /// </summary>
    public abstract class KpiCategory
    {
        protected List<KpiItem> items;
        protected virtual string eventName
        {
            get
            {
                return "DUMMY_EVENT";
            }
        }
        StringBuilder logDescription = new StringBuilder();
        protected KpiCategory()
        {
            items = new List<KpiItem>();
        }

        /// <summary>
        /// Reuses one StringBuilder per instance, clearing it on each call, and produces
        /// "{k1=v1;k2=v2}", or "{}" for an empty list. The items are serialized in the order they
        /// were added.
        /// </summary>
        public string getDescription()
        {
            logDescription.Clear();

            logDescription.Append("{");
            SearchLogger.I("".PadRight(70, '-'));
            List<string> keyValuePairs = new List<string>();
            foreach (KpiItem eachItem in items)
            {
                keyValuePairs.Add(eachItem.getKeyValuePair());
            }
            SearchLogger.I("".PadRight(70, '-'));
            logDescription.Append(string.Join(";", keyValuePairs));
            logDescription.Append("}");
            return logDescription.ToString();
        }

        /// <summary>
        /// Every "&amp;" is stripped from the finished description, values included. Only the
        /// logging and the AddEventLogSync call sit inside the try, so an exception while building
        /// the description is not caught here. The final log line is written whether or not the
        /// logger call succeeded.
        /// </summary>
        public void Send()
        {
            string description = getDescription();

            description = Regex.Replace(description, "&", "");

            try
            {
                SearchLogger.I("-------------------- send kpi to server start--------------------------");
                SearchLogger.I("serviceName = " + KpiConstants.serviceName);
                SearchLogger.I("eventName   = " + eventName);
                SearchLogger.I("category    = " + GetType().Name);
                SearchLogger.I("description = " + description);
                SearchLogger.I("-------------------- send kpi to server end--------------------------");

                Tizen.TV.Logger.Logger.AddEventLogSync(KpiConstants.serviceName, eventName, GetType().Name, description);
            }
            catch (LoggerException ex)
            {
                SearchLogger.Log("Catch Logger.LoggerException loggerError : " + ex);
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch global::System.Exception error : " + ex);
            }

            SearchLogger.Log("[SendKPI] " + GetType().Name + " : " + description);
        }
    }
}
