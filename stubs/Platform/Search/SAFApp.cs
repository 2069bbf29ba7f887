// Stand-in for the SAF app framework (Tizen.TV.Service.Flux.SAF) beyond the shared pieces, as the search plug-in
// uses it: a collection's parse result reaches the action bound to it (eParseResultType), a server reply's errors
// are told apart, the event bus can drop all handlers of an event, and a loaded detail view has its base.
using System;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.Flux.SAF
{
    public enum eParseResultType
    {
        TYPE_SUCCESS,
        TYPE_FAIL_NO_RESULTS,
        TYPE_FAIL_SERVER_ERROR,
        TYPE_FAIL_VDCURL_ERROR,
        TYPE_RECOVERABLE_SERVER_ERROR,
    }

    public delegate void ParseFinishAction(eParseResultType result, object o = null);

    public partial class BaseCollection
    {
        private ParseFinishAction parseFinishAction;

        public void BindParseFinishAction(ParseFinishAction action) => parseFinishAction += action;

        public void UnBindParseFinishAction(ParseFinishAction action) => parseFinishAction -= action;

        /// <summary>Takes a reply apart into the collection's models.</summary>
        public virtual void Parse(object o) { }

        public virtual void Dispose() { }

        protected void SendParseFinishEvent(eParseResultType result, object o = null) => parseFinishAction?.Invoke(result, o);

        protected void SendSuccessEvent() => SendParseFinishEvent(eParseResultType.TYPE_SUCCESS);

        /// <summary>The request did not reach the server (no network).</summary>
        protected void SendVDCurlErrorEvent(object data) => SendParseFinishEvent(eParseResultType.TYPE_FAIL_VDCURL_ERROR, data);

        /// <summary>
        /// A reply whose HTTP status is not 200 is a server error (503, the server busy, one that a retry
        /// may mend), and so is one whose "rsp" says "fail"; the error's code goes to the action.
        /// </summary>
        protected bool HasSearchServerError(SafeJsonElement data)
        {
            int status = data["status"] == null ? 200 : (int)data["status"];
            SafeJsonElement body = data["data"] != null && data["data"].IsString ? SafeJsonElement.Parse(data["data"].ToString()) : data["data"];
            SafeJsonElement rsp = body?["rsp"];
            if (status == 200 && (string)rsp?["stat"] != "fail")
            {
                return false;
            }
            string code = (string)rsp?["err"]?["code"] ?? status.ToString();
            SendParseFinishEvent(status == 503 ? eParseResultType.TYPE_RECOVERABLE_SERVER_ERROR : eParseResultType.TYPE_FAIL_SERVER_ERROR, code);
            return true;
        }
    }

    public partial class DataCollectionBase : BaseCollection
    {
    }

    public static partial class EventMediator
    {
        /// <summary>Drops every handler of the event.</summary>
        public static void Remove(string eventName)
        {
            if (eventName == null) return;
            lock (handlers)
            {
                handlers.Remove(eventName);
            }
        }
    }

    /// <summary>The base of a view that a plug-in loads from another app's dll (a detail view).</summary>
    public partial class SAFBaseView : Tizen.NUI.BaseComponents.View
    {
    }
}
