/*
 * Collects autocomplete suggestions for the search box from the server's auto-keyword replies. The
 * constructor subscribes Parse to the auto-keywords response event, which ServerAPI raises when a
 * RequestAutoKeywords reply arrives. Parse checks that the reply belongs to the latest request and
 * rejects transport and server errors. It then walks data, rsp and completions, hands each
 * completion string to AddModel and announces success. Dispose removes the subscription to that
 * event.
 */
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public class AutoKeywordCollection : BaseCollection
    {

        /// <summary>
        /// Caps how many completion entries are examined per reply. The loop below stops once this
        /// many have been looked at.
        /// </summary>
        private const int AUTO_MAX = 7;
        public AutoKeywordCollection()
        {
            SearchLogger.Log("start");
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_AUTO_KEYWORDS_RESPONSE, Parse);

        }

        public override void Dispose()
        {
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_AUTO_KEYWORDS_RESPONSE, null);
        }

        public override void Parse(object o)
        {
            SearchLogger.Log("in");
            if (o == null)
            {
                SearchLogger.Log("parse param is null");
                return;
            }
            SafeJsonElement data = o as SafeJsonElement;
            if (data == null)
            {
                SearchLogger.Log("parse param is null");
                return;
            }
            string serverRestID = "";
            // Replies are matched to the rest ID that RequestAutoKeywords stored. A reply for an
            // older keystroke carries a different id and is dropped without raising any event,
            // while a reply with no id at all is still parsed.
            if (data[CommonDefine.JsonKeys.Id] != null)
            {
                serverRestID = (string)data[CommonDefine.JsonKeys.Id];
                SearchLogger.Log("-----current RestID [" + StateMachine.SearchResultViewState.currentParsingRestID + "]");
                SearchLogger.Log("-----server RestID [" + serverRestID + "]");
                if (serverRestID != StateMachine.SearchResultViewState.currentParsingRestID)
                {
                    return;
                }
            }
            else
            {
                SearchLogger.Log("----- error !!! server did not return rest ID for us , need check");
            }

            if (data[CommonDefine.JsonKeys.Stat] != null && data[CommonDefine.JsonKeys.Stat].ToString() == "fail")
            {
                SearchLogger.Log("vd curl conntection fail");
                SendVDCurlErrorEvent(data);
                return;
            }

            if (HasSearchServerError(data))
            {
                return;
            }

            // The "data" field holds JSON as text, so it is turned into a string and parsed a
            // second time before rsp and completions can be read.
            SafeJsonElement dataJson = SafeJsonElement.Parse(data.GetValue("data").ToString());

            if (dataJson == null)
            {
                SearchLogger.Log("data error");
                return;
            }
            SafeJsonElement rspJson = dataJson.GetValue("rsp");
            if (rspJson == null)
            {
                SearchLogger.Log("rsp error");
                return;

            }
            SafeJsonElement dataDetailJson = rspJson.GetValue("completions");
            if (dataDetailJson == null || !dataDetailJson.IsArray)
            {
                SearchLogger.Log("completions error");
                return;

            }

            // index counts entries looked at, not strings added, because it rises even when an
            // entry lacks "completion". Example: with 10 entries where the 2nd has no completion,
            // entries 0 to 6 are checked and 6 models are added.
            int index = 0;
            for (int i = 0; i < dataDetailJson.Count; ++i)
            {
                if (index >= AUTO_MAX)
                {
                    SearchLogger.Log("we only need to show " + AUTO_MAX.ToString() + " items to recommend area.");
                    break;
                }
                if (dataDetailJson[i].GetValue("completion") != null)
                {
                    string completion = (string)dataDetailJson[i].GetValue("completion");
                    AddModel(completion);
                }
                index++;
            }
            // Success is raised even when completions is an empty array and no model was added.
            SendSuccessEvent();

        }
    }
}
