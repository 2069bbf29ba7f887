/*
 * Builds and sends KPI event logs for the "sso" service. Init must run first, because it stores
 * the caller id, the nudge launch count and the wizard "from" type in static fields that every
 * description string reads later. SendEventLog looks the category up in KpiItems to get the event
 * name and a description builder, calls the builder with the caller's input, and passes name,
 * category and description to AddEventLogSync. If nothing has been stored yet, those fields
 * concatenate as empty text, for example "from=;fromtype=".
 */
using Tizen.TV.Logger;
using System.Collections.Generic;
using Tizen.TV.System;
using Tizen.Applications;
using System;

namespace NudgeService.Common.KPI
{
    /// <summary>
    /// Inside this namespace, Func&lt;string&gt; resolves to this delegate, not to System.Func, so
    /// every KpiItems builder takes one string input.
    /// </summary>
    public delegate TResult Func<out TResult>(string input);


    public class SSOKPILog
    {
        static String LOG_SERVICE_NAME = "sso";
        static String LOG_CS_NAME = "customizationservice";
        static long startTime = 0;
        static string Caller;
        static string fromType;
        /// <summary>
        /// Stays "-1" when Init gets no app control, or one whose ExtraData is null, because the ?.
        /// then skips TryGet.
        /// </summary>
        static string launchCount = "-1";

        public static void SetCaller(string caller)
        {
            Logger.Start();
            Caller = caller;
            Logger.End();
        }

        public static string GetCaller()
        {
            Logger.Start();
            try
            {
                return Caller;
            }
            catch (Exception e)
            {
                Logger.Err(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Must run before SendEventLog so that Caller, launchCount and fromType are filled in.
        /// </summary>
        public static void Init(ReceivedAppControl appControl)
        {
            Logger.Start();

            if(appControl != null) 
            {
                Caller = appControl.CallerApplicationId;

                appControl.ExtraData?.TryGet("NUDGE_COUNT_FOR_BUNDLE", out launchCount);
                Logger.Info("caller " + Caller + " launch count " + launchCount);
            }

            fromType = Vconf.GetString("memory/wizard/wizard_mode");
            // A wizard mode that IsBelong accepts is kept as it is; any other value, including an
            // unset one, is replaced by SSO_ALONE_SETUP.
            if (WizardTypeMode.IsBelong(fromType))
            {
                Logger.Info("launch by wizard");
            }
            else
            {
                fromType = "SSO_ALONE_SETUP";
            }
            Logger.Info("from type is [" + fromType + "]");
            Logger.End();
        }

        public static void SendEventLog(KPICategory eEvent, string input = null)
        {
            Logger.Info();

            SendLogSync(ref eEvent, input);
        }

        static string GetFromType()
        {
            string result = "fromtype=" + fromType;
            return result;
        }
        //Data, type
        static string GetLaunchType()
        {
            string ret = "";
            ret += "from=" + Caller + ";";
            ret += GetFromType();
            return ret;
        }

        static string GetLaunchTypeAppName()
        {
            string ret = "";
            ret += "appname=" + Caller + ";";
            ret += GetFromType();
            return ret;
        }

        static string GetEVCategory(KPICategory EVID)
        {
            string ret_itemEVCategory = EVID.ToString();

            return ret_itemEVCategory;
        }

        /// <summary>
        /// An id missing from KpiItems gives an empty name, and an error is logged.
        /// </summary>
        static string GetEVEventName(KPICategory EVID)
        {
            if (KpiItems.ContainsKey(EVID) == false)
            {
                Logger.Err("Error !!! No this  EVID");
                return "";
            }

            //Event =  PG_XXXX or not
            string ret_itemEVEventName = KpiItems[EVID].Key;

            return ret_itemEVEventName;
        }

        static string GetEVDescription(KPICategory EVID, string input = null)
        {
            if (KpiItems.ContainsKey(EVID) == false)
            {
                Logger.Err("Error !!! No this  EVID");
                return "";
            }
            // A null builder gives a null description because of the ?. call.
            string ret_itemEVDescription = KpiItems[EVID].Value?.Invoke(input);

            return ret_itemEVDescription;
        }

        /// <summary>
        /// The category is the enum's name, such as "PG061", and the event name is the key paired
        /// with it in KpiItems. Any exception from AddEventLogSync is logged and not passed to the
        /// caller.
        /// </summary>
        static void SendLogSync(ref KPICategory eEvent, string input = null)
        {
            Logger.Info();

            string name = GetEVEventName(eEvent);
            string category = GetEVCategory(eEvent);
            string description = GetEVDescription(eEvent, input);

            Logger.Info(string.Format("[Name] = {0}, [Category] = {1}, [Description] = {2}", name, category, description));

            try
            {
                Logger.Err("Try AddEventLogSync");
                Tizen.TV.Logger.Logger.AddEventLogSync(LOG_SERVICE_NAME, name, category, description);
            }
            catch (System.Exception e)
            {
                Logger.Err("KPI module exception = " + e.Message);
            }
        }

        /// <summary>
        /// The input is ignored. With Caller "app" and fromType "SSO_ALONE_SETUP" the result is
        /// "{from=app;fromtype=SSO_ALONE_SETUP}".
        /// </summary>
        public static string GetDefaultDesc(string inputs)
        {
            string ret = "{";

            ret += GetLaunchType();
            ret += "}";
            return ret;
        }

        /// <summary>
        /// With input "x", launchCount "3", Caller "app" and fromType "SSO_ALONE_SETUP" this
        /// returns "{x;nudge_no=3;from=app;fromtype=SSO_ALONE_SETUP}".
        /// </summary>
        static string GetLoginNudge(string input)
        {
            string ret = "{";

            ret += input;
            ret += ";";
            ret += "nudge_no="+ launchCount;
            ret += ";";
            ret += GetLaunchType();
            ret += "}";
            return ret;
        }

        /// <summary>
        /// Maps each category to a pair of event name and description builder. Only PG061 is
        /// registered here, so any other category gives an empty name and description.
        /// </summary>
        private static Dictionary<KPICategory, KeyValuePair<string, Func<string>>> KpiItems = new Dictionary<KPICategory, KeyValuePair<string, Func<string>>>
        {
                {
                    KPICategory.PG061,
                    KeyValuePair.Create<string, Func<string>>
                    (
                       ConstDefinesSub.PG061KPIName, GetLoginNudge
                    )
                },
        };
    }
}
