/*
 * Singleton that loads a tune utility plug-in once, from its private constructor, and forwards
 * channel and tuning queries to it. Each query goes through CallAPI with an operation name and an
 * object array of arguments. Every public method checks that the plug-in exists, casts or parses
 * the untyped result, and catches any exception. Instead of throwing, the value-returning methods
 * give a fallback: null for lists, 0 for service IDs, an empty string, false, or -1 for major and
 * minor. If loading failed, plugin stays null and each method takes its fallback path.
 */
using System.Globalization;
using Tizen.TV.Service.SAFSdk;
using System.Collections.Generic;
using System;

namespace Tizen.TV.Service.CommonSearch
{
    class TuneWrapper
    {
        /// <summary>
        /// Created by the static initializer, so the plug-in load in the constructor runs before
        /// Instance is first used.
        /// </summary>
        private static TuneWrapper instance = new TuneWrapper();

        public static TuneWrapper Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// Becomes true only after the factory returns a plug-in; Init checks it so the plug-in is
        /// never created twice.
        /// </summary>
        private bool bInit = false;
        private IUtilityPlugInBase plugin;


        private TuneWrapper()
        {
            SearchLogger.Log();
            // init
            Init();
        }

        /// <summary>
        /// A factory exception is logged and swallowed, leaving bInit false and plugin null. The
        /// wrapper is still constructed, and its methods return their fallbacks.
        /// </summary>
        private void Init()
        {
            try
            {
                SearchLogger.E();
                if (bInit == false)
                {
                    SearchLogger.Log();
                    plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFTuneUtilPlugin",
                                                                    "com.quavilor.tv.SAFCommonPlugin",
                                                                    "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFTuneUtilPlugin.dll",
                                                                    "SAFTuneUtilPlugin.dll",
                                                                    "Tizen.TV.Service.TuneUtilPlugin.TuneUtilPlugin");
                    // A null from the factory is handled like an exception: logged, with the
                    // wrapper left uninitialized.
                    if (plugin == null)
                    {
                        SearchLogger.Log("Create TunePlugin failed.");
                        bInit = false;
                        return;
                    }

                    SearchLogger.Log("Create TunePlugin success.");
                    bInit = true;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception = " + e.Message);
            }
        }

        public List<string> GetChannelNumberList()
        {
            if (plugin != null)
            {
                try
                {
                    List<string> channelNumberList = new List<string>();
                    // The preallocated list is replaced by the plug-in's result. A result of
                    // another type throws InvalidCastException, which is caught and returns null.
                    // A null or empty list is returned unchanged, without the success log.
                    channelNumberList = (List<string>)plugin.CallAPI("GetChannelNumberList", null);

                    if (channelNumberList != null && channelNumberList.Count > 0)
                    {
                        SearchLogger.Log(" GetChannelNumberList get channel is success used slive api channelcount: " + channelNumberList.Count);
                    }
                    return channelNumberList;
                }
                catch (Exception e)
                {
                    SearchLogger.E(e.Message);
                    return null;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return null;
            }
        }

        public List<string> GetSourceIdList() 
        {
            if (plugin != null)
            {
                try
                {
                    List<string> sourceIdList = new List<string>();
                    // Follows the same pattern as GetChannelNumberList: a wrong result type gives
                    // null, and a null or empty list is passed through.
                    sourceIdList = (List<string>)plugin.CallAPI("GetSourceIdList", null);

                    if (sourceIdList != null && sourceIdList.Count > 0)
                    {
                        SearchLogger.Log(" GetSourceIDList get channel is success used slive api channelcount: " + sourceIdList.Count);
                    }
                    return sourceIdList;
                }
                catch (Exception e)
                {
                    SearchLogger.E(e.Message);
                    return null;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return null;
            }
        }

        public ulong GetServiceIDBYProgramID(string programSourceID)
        {
            if (plugin != null)
            {
                try
                {
                    object[] objResult = new object[1] { programSourceID };
                    object result = plugin.CallAPI("GetServiceIDBYProgramSourceID", objResult);
                    SearchLogger.Log("result: " + (result == null ? null : result.ToString()));
                    // A null result makes ulong.Parse throw, and so does non-numeric or negative
                    // text; all of these return 0. For example, a result of "1234" parses to 1234
                    // whatever the current culture.
                    return ulong.Parse(result == null ? null : result.ToString(), CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return 0;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return 0;
            }
        }

        public void GetMajroAndMinor(string serviceID,  out int major, out int minor)
        {
            // Both outputs stay -1 when the plug-in is missing, the call throws, or the result is
            // null, because ?. then skips TryGetValue. A dictionary that lacks a key sets that
            // output to 0, since TryGetValue writes the default int.
            major = -1;
            minor = -1;
            if (plugin != null)
            {
                try
                {
                    object[] objResult = new object[1] { serviceID };
                    Dictionary<string, int> result = (Dictionary<string, int>)plugin.CallAPI("GetMajorAndMinorBYServiceID", objResult);
                    result?.TryGetValue("major", out major);
                    result?.TryGetValue("minor", out minor);
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
            }
        }

        public string GetChannelNumber(string serviceID)
        {
            if (plugin != null)
            {
                try
                {
                    // A null plug-in result comes back as null, not an empty string. Only the
                    // missing-plug-in and exception paths return "".
                    string result = plugin.CallAPI("GetChannelNumber", new string[] { serviceID })?.ToString();
                    return result;

                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return "";
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return "";
            }
        }

        public ulong GetServiceIDForTVPLUS(string serviceID, string providerId)
        {
            if (plugin != null)
            {
                try
                {
                    object[] objResult = new object[2] { serviceID, providerId };
                    string result = plugin.CallAPI("GetTVPLUSServiceID", objResult)?.ToString();
                    SearchLogger.Log("result: " + (result == null ? null : result.ToString()));
                    // A null result still reaches ulong.Parse and throws, so it returns 0 just
                    // like non-numeric text does.
                    return ulong.Parse(result, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return 0;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return 0;
            }
        }

        public bool SetTVPlusTune(string tcServiceID, string providerID, string serviceID, string linkType, string programID, string title)
        {
            if (plugin != null)
            {
                try
                {
                    object[] objResult = new object[6] { tcServiceID, providerID, serviceID, linkType, programID, title };
                    bool ret;
                    // TryParse accepts only "True" or "False", case-insensitive. A null or any
                    // other reply leaves ret false, so callers cannot tell a failed tune from an
                    // unrecognized answer.
                    Boolean.TryParse(plugin.CallAPI("SetTVPlusChannel", objResult)?.ToString(), out ret);
                    SearchLogger.Log("SetTVPlusTune  ret = " + ret);
                    return ret;
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return false;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return false;
            }
        }

        /// <summary>
        /// The plug-in's return value is discarded and errors are only logged, so callers cannot
        /// tell whether tuning happened.
        /// </summary>
        public void SetTuneWithAOVChecking(string channelNumber, string sourceId)
        {
            if (plugin != null)
            {
                try
                {
                    object[] objResult = new object[2] { channelNumber, sourceId};
                    plugin.CallAPI("SetTuneWithAOVChecking", objResult);

                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
            }
        }

        public bool IsUsedCacheMap = false;
    }
}
