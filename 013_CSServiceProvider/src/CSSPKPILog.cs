/*
 * Builds KPI log strings for setup wizard pages and events and submits each one through
 * Tizen.TV.Logger.Logger.AddEventLogSync under a fixed group and key. Page logs go through
 * SendKpiCommonPageLog. It stamps the end time on the given KpiData, computes a whole-second
 * duration, and adds a control type derived from CCommonUtil.wizardEntryMode and a terminate word
 * derived from the next step. Event logs build their own brace-wrapped, semicolon-separated
 * key=value text. The public send methods catch any exception and log it instead of letting it
 * propagate.
 */
using CSServiceProvider.CommonUtil;
using CSServiceProvider.CRoutine;
using System;
using Tizen.TV.Application;
using Tizen.TV.Logger;

namespace CSServiceProvider
{
    public class CSSPKPILog
    {
        /// <summary>
        /// Single shared instance, created when the class is first used and reached through
        /// Instance; the constructor is public, so separate instances can still be created.
        /// </summary>
        private static CSSPKPILog instance = new CSSPKPILog();

        public static CSSPKPILog Instance
        {
            get { return instance; }
        }

        public DateTime startPageTime;

        /// <summary>
        /// Constructor
        /// </summary>
        public CSSPKPILog()
        {
            Log.Info("");
        }

        /// <summary>
        /// Returns the startPageTime field as it is; it holds default(DateTime) until a caller
        /// assigns it.
        /// </summary>
        public DateTime GetPageStartTime()
        {
            return startPageTime;
        }

        /// <summary>
        /// Writes a page KPI record into strText through the ref parameter; on the early return
        /// strText is left as the caller passed it. Example: a KpiData started at 10:00:00.0 and
        /// ended 65.7 s later, entry mode WIZARD_PNP and NEXT_STEP_SUCESS give
        /// "{du=65;type=init;terminate=complete}".
        /// </summary>
        public void SendKpiCommonPageLog(ref string strText, CommonUtil.NextStepType nextStepType, KpiData kpiData)
        {
            string strCurControl;
            strCurControl = GetControlType((CCommonUtil.wizardEntryMode).ToString());

            if (string.IsNullOrEmpty(strCurControl))
            {
                Log.Err("dont need sent kpi");
                return;
            }
            string strTerminateType = string.Empty;

            strTerminateType = GetTerminateType(nextStepType);

            // Overwrites endPageTime with the current UTC time, so startPageTime must also be UTC
            // for the difference to be meaningful.
            kpiData.endPageTime = DateTime.UtcNow;
            // TotalSeconds is a double and the cast drops the fraction, so 65.7 seconds is logged
            // as 65.
            ulong duration = (ulong)(kpiData.endPageTime - kpiData.startPageTime).TotalSeconds;

            string strDuration = string.Empty;
            strDuration += $"{duration}";

            strText = "{du=";
            strText += strDuration;
            strText += ";";
            strText += "type=";
            strText += strCurControl;
            strText += ";";
            strText += "terminate=";
            strText += strTerminateType;
            strText += "}";

            Log.Err("strText:" + strText);
        }

        /// <summary>
        /// Maps the wizard's next-step result to the terminate word; every value other than
        /// success, skip and back is reported as others.
        /// </summary>
        private string GetTerminateType(CommonUtil.NextStepType nextStepType)
        {
            string strTerminateType;
            switch (nextStepType)
            {
                case CommonUtil.NextStepType.NEXT_STEP_SUCESS:
                    strTerminateType = "complete";
                    break;

                case CommonUtil.NextStepType.NEXT_STEP_SKIP:
                    strTerminateType = "skip";
                    break;

                case CommonUtil.NextStepType.NEXT_STEP_BACK:
                    strTerminateType = "previous";
                    break;

                default:
                    strTerminateType = "others";
                    break;
            }
            return strTerminateType;
        }

        /// <summary>
        /// Sends the page record under key PG024 in group L01_LOCATION. strText starts empty, so if
        /// SendKpiCommonPageLog returns early, an empty description is still submitted.
        /// </summary>
        public void SendKpiPG024PageLog(CommonUtil.NextStepType nextStepType, KpiData kpiData)
        {
            try
            {
                string strText = string.Empty;
                SendKpiCommonPageLog(ref strText, nextStepType, kpiData);

                string strLogGroup = "L01_LOCATION";
                string strLogKey = "PG024";
                string strLogDescription = strText;
                Log.Info("logDescription: " + strLogDescription);
                Tizen.TV.Logger.Logger.AddEventLogSync("21_tvpnp", strLogGroup, strLogKey, strLogDescription);
            }
            catch (Exception exp)
            {
                // Log.All splits the exception text on newlines, so a stack trace is written as
                // one entry per line.
                Log.All(exp.ToString());
            }
            return;
        }

        /// <summary>
        /// Same flow as SendKpiPG024PageLog, recorded under group P02_PROVIDER and key PG014.
        /// </summary>
        public void SendKpiPG014PageLog(CommonUtil.NextStepType nextStepType, KpiData kpiData)
        {
            try
            {
                string strText = string.Empty;
                SendKpiCommonPageLog(ref strText, nextStepType, kpiData);

                string strLogGroup = "P02_PROVIDER";
                string strLogKey = "PG014";
                string strLogDescription = strText;
                Log.Info("logDescription: " + strLogDescription);
                Tizen.TV.Logger.Logger.AddEventLogSync("21_tvpnp", strLogGroup, strLogKey, strLogDescription);
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }
            return;
        }

        /// <summary>
        /// Sends the provider-selection event EV006 as
        /// "{zc=...;provider=...;device=...;autoselected=...}". Nothing is sent when the provider
        /// name is null or empty; the other three arguments are inserted as given, and a null one
        /// becomes an empty value.
        /// </summary>
        public void SendKpiEvent006Log(string strzipcode, string strprovidername, string strdevicetype, string strautoselected)
        {
            try
            {
                if (string.IsNullOrEmpty(strprovidername))
                {
                    return;
                }
                string strText = string.Empty;
                strText = "{zc=";
                strText += strzipcode;
                strText += ";";
                strText += "provider=";
                strText += (strprovidername == "")? "No service provider" : strprovidername;
                strText += ";";
                strText += "device=";
                strText += strdevicetype;
                strText += ";";
                strText += "autoselected=";
                strText += strautoselected;
                strText += "}";
                Log.Err("text:" + strText);

                string strLogGroup = "PROVIDER";
                string strLogKey = "EV006";
                string strLogDescription = strText;
                Log.Info("logDescription: " + strLogDescription);
                Tizen.TV.Logger.Logger.AddEventLogSync("21_tvpnp", strLogGroup, strLogKey, strLogDescription);
                Log.Err("m_SendKpiLog Sent!!!");
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }
            return;
        }


        /// <summary>
        /// Sends EV028 in group SPTYPE as "{other=...;skip=...}" using the two arguments verbatim;
        /// the control type is looked up only as a gate and does not appear in the text.
        /// </summary>
        public void SendKpiEvent028Log(string strOther, string strSkip)
        {
            try
            {
                string strCurControl = GetControlType((CCommonUtil.wizardEntryMode).ToString());
                if (string.IsNullOrEmpty(strCurControl))
                {
                    return;
                }
                string strText = "";
                strText = "{other=";
                strText += strOther;
                strText += ";";
                strText += "skip=";
                strText += strSkip;
                strText += "}";
                Log.Err("text:" + strText);

                string strLogGroup = "SPTYPE";
                string strLogKey = "EV028";
                string strLogDescription = strText;
                Log.Info("logDescription: " + strLogDescription);
                Tizen.TV.Logger.Logger.AddEventLogSync("21_tvpnp", strLogGroup, strLogKey, strLogDescription);
                Log.Err("m_SendKpiLog Sent!!!");
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }
            return;
        }


        /// <summary>
        /// Sends EV082 in group INPUTZIP as "{fnlzip=...;input=...}". A null or empty zip code
        /// suppresses the event before the control type is looked up.
        /// </summary>
        public void SendKpiEvent082Log(string strZipcode, string strOther)
        {
            try
            {
                if (string.IsNullOrEmpty(strZipcode))
                {
                    return;
                }

                string strCurControl = GetControlType((CCommonUtil.wizardEntryMode).ToString());
                if (string.IsNullOrEmpty(strCurControl))
                {
                    return;
                }
                string strText = "{fnlzip=";
                strText += strZipcode;
                strText += ";";
                strText += "input=";
                strText += strOther;
                strText += "}";
                Log.Err("text: " + strText);

                string strLogGroup = "INPUTZIP";
                string strLogKey = "EV082";
                string strLogDescription = strText;
                Log.Info("logDescription: " + strLogDescription);
                Tizen.TV.Logger.Logger.AddEventLogSync("21_tvpnp", strLogGroup, strLogKey, strLogDescription);
                Log.Err("m_SendKpiLog Sent!!!");
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }
            return;
        }

        /// <summary>
        /// Translates the string form of the wizard entry mode into the KPI type word by exact,
        /// case-sensitive comparison. Any name not listed falls back to menu, the same word used
        /// for WIZARD_INIT_SETUP and WIZARD_MOBILE_INITIAL_SETUP.
        /// </summary>
        private string GetControlType(string wizardEntryType)
        {
            Log.Start("wizardEntryType:" + wizardEntryType);
            string strRet = "";
            if (wizardEntryType == "WIZARD_PNP")
            {
                strRet = "init";
            }
            else if (wizardEntryType == "WIZARD_INIT_SETUP" ||
                wizardEntryType == "WIZARD_MOBILE_INITIAL_SETUP")
            {
                strRet = "menu";
            }
            else if (wizardEntryType == "WIZARD_SMARTHUB_SETUP" ||
                wizardEntryType == "WIZARD_TV_SETUP")
            {
                strRet = "eden";
            }
            else if (wizardEntryType == "WIZARD_UNIVERSAL_REMOTE_SETUP")
            {
                strRet = "universal_remote";
            }
            else if (wizardEntryType == "WIZARD_HOTPLUG_SETUP")
            {
                strRet = "hot_plugin";
            }
            else
            {
                strRet = "menu";
            }
            Log.Err("type:" + strRet);
            Log.End();
            return strRet;
        }
    }
}
