/*
 * Loads a utility plugin through UtilityPlugInFactory once, when the shared instance is built, and
 * uses it to fill two rating lists that CheckAdultLock consults. Init picks one of two DLL paths
 * by file existence, creates the plugin, marks it initialised and immediately calls
 * UpdateRatingList. If creation throws, the error is only logged, the plugin stays null and both
 * lists stay empty, so CheckAdultLock returns false for every rating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.SAFSdk;

using System.Threading;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CommonSearch
{
    public class GHRatingLockPluginWrapper
    {
        static GHRatingLockPluginWrapper instance = new GHRatingLockPluginWrapper();

        IUtilityPlugInBase ghRatingLockPlugin = null;
        /// <summary>
        /// Set only after CreateUtilityPlugIn returns without throwing, so a failed attempt leaves
        /// it false; it is never reset here.
        /// </summary>
        bool bInit = false;

        /// <summary>
        /// Both lists are passed to the plugin as call arguments and read back afterwards, so they
        /// are expected to be filled in place; this class does not clear them before a refresh.
        /// </summary>
        List<string> _locked_ratingList = new List<string>();
        List<string> _full_ratingList = new List<string>();

        GHRatingLockPluginWrapper()
        {
            Init();
        }

        public static GHRatingLockPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        void Init()
        {
            try
            {
                SearchLogger.Log("");
                if (bInit == false)
                {
                    // Only the first path is checked for existence; when it is absent the second
                    // path is used unchecked, and any exception from creation is caught below.
                    if (File.Exists("/opt/usr/apps/com.quavilor.tv.gaminghub/shared/res/lib/netcoreapp2.0/GHRatingLockPlugin.dll") == true)
                    {
                        ghRatingLockPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("GHRatingLockPlugin", "com.quavilor.tv.gamehome", "/opt/usr/apps/com.quavilor.tv.gaminghub/shared/res/lib/netcoreapp2.0/GHRatingLockPlugin.dll", "GHRatingLockPlugin.dll", "Tizen.TV.Service.GameRatingLock.GHRatingLockPlugin");
                    }
                    else
                    {
                        ghRatingLockPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("GHRatingLockPlugin", "com.quavilor.tv.gamehome", "/opt/usr/apps/com.quavilor.tv.gaminghub/shared/res/lib/net6.0/GHRatingLockPlugin.dll", "GHRatingLockPlugin.dll", "Tizen.TV.Service.GameRatingLock.GHRatingLockPlugin");
                    }
                    SearchLogger.Log("Create GHRatingLockPlugin success.");

                    bInit = true;

                    UpdateRatingList();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Returns true when the full list is non-empty and lacks the rating, or when the locked
        /// list contains it. Example: full [A, B, C] and locked [C] give false for B, true for C
        /// and true for an unknown X; with both lists empty every rating gives false.
        /// </summary>
        public bool CheckAdultLock(string strRating)
        {
            SearchLogger.Log("strRating = " + strRating);

            if (_full_ratingList.Count != 0)
            {
                if (!_full_ratingList.Contains(strRating))
                {
                    return true;
                }
            }

            if (_locked_ratingList.Contains(strRating))
            {
                return true;
            }

            return false;
        }

        public void UpdateRatingList()
        {
            SearchLogger.Log("");

            if (ghRatingLockPlugin != null)
            {
                object[] parameters = new object[2];
                parameters[0] = _locked_ratingList;
                parameters[1] = _full_ratingList;
                // The return value is ignored; results are read only through the two lists.
                ghRatingLockPlugin.CallAPI("GetRatingListFully", parameters);

                foreach (string rating in _locked_ratingList)
                {
                    SearchLogger.Log("Lock: " + rating);
                }
                foreach (string rating in _full_ratingList)
                {
                    SearchLogger.Log("Full: " + rating);
                }
            }
            else
            {
                SearchLogger.Log("Plugin is null");
            }
        }

        /// <summary>
        /// Returns true with the result's string form (null when the call returns null) only when
        /// the plugin exists and the call does not throw; otherwise output is an empty string and
        /// the result is false.
        /// </summary>
        bool CallAPI(string method, object[] paramObj, out object output)
        {
            try
            {
                if (ghRatingLockPlugin != null)
                {
                    output = ghRatingLockPlugin.CallAPI(method, paramObj)?.ToString();
                    SearchLogger.Log($"API {method} called output: [{output}]");
                    return true;
                }
                else
                {
                    SearchLogger.Log("ghRatingLockPlugin is not ready yet.");
                    output = "";
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("CallAPI Exception = " + e.Message);
                output = "";
            }

            return false;
        }
    }
}
