/*
 * Records usage KPI events for the apps tab through static shared state. Init queues InitEventList
 * on the worker thread, which fills a table mapping page and action names to category codes and
 * creates an empty visit slot per page; until that has run, every name is unknown and all calls
 * are ignored. AddEventLog sends a one-off action event. EnterPage and LeavePage bracket a page
 * visit: they keep its start time and extra fields, and on leaving they send its duration in
 * seconds. Sending requires the smart hub terms vconf value to be 1 and the KPI service to be
 * ready.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Logger;
using LitJson;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsTabKPILogger
    {
        /// <summary>
        /// Maps each known page or action name to the category code sent with it, e.g. APPLISTCLICK
        /// to EV002. Every public method first checks that a name is in this table.
        /// </summary>
        private static Dictionary<string, string> eventItems_Tab = new Dictionary<string, string>();

        /// <summary>
        /// Holds one slot per page name: null while no visit is open, otherwise an object with
        /// startTime, endTime and a d object of extra fields to send.
        /// </summary>
        private static JsonData pageKPIInfo_Tab = new JsonData();
        private const string serviceName = "24_apps";
        /// <summary>
        /// prePageName and curPageName track the last two pages entered; LeavePage never changes
        /// them.
        /// </summary>
        public static string prePageName = "";

        public static string curPageName = "";
        /// <summary>
        /// InitEventList clears these two lists together with appid and appposition; nothing else
        /// in this class reads them.
        /// </summary>
        public static Dictionary<string, int> kpiListIndexInfo = new Dictionary<string, int>();
        public static Dictionary<string, string> kpiListTitleInfo = new Dictionary<string, string>();

        public static string appid = "";
        public static string appposition = "";

        /// <summary>
        /// Clears every table before refilling it, so a second Init does not hit Dictionary.Add on
        /// an existing key, which would throw. This also discards any open visits without sending
        /// them. Each page name then gets a slot holding null, meaning no open visit; action names
        /// get no slot.
        /// </summary>
        private static void InitEventList()
        {
            eventItems_Tab.Clear() ;
            pageKPIInfo_Tab.Clear();
            kpiListIndexInfo.Clear();
            kpiListTitleInfo.Clear();

            curPageName = "";
            prePageName = "";
            
            appid = "";
            appposition = "";
            
            //Event Name
            eventItems_Tab.Add("P01_MAIN", "PG001");
            eventItems_Tab.Add("P02_SETTINGS", "PG002");
            eventItems_Tab.Add("P03_DETAIL", "PG003");
            eventItems_Tab.Add("P04_GROUPCONTENTS", "PG004");
            eventItems_Tab.Add("P05_GENRE", "PG005");
            eventItems_Tab.Add("P06_AUTOUPDATEFAIL", "PG006");
            eventItems_Tab.Add("P07_USBINSTALL", "PG007");
            eventItems_Tab.Add("P08_DELETEAPPS", "PG008");
            eventItems_Tab.Add("P09_LOCKUNLOCK", "PG009");
            eventItems_Tab.Add("P10_SSO", "PG010");
            eventItems_Tab.Add("P11_UPDATE", "PG011");

            //action Name
            eventItems_Tab.Add("BIGBANNERCLICK", "EV001");
            eventItems_Tab.Add("APPLISTCLICK", "EV002");
            eventItems_Tab.Add("DOWNLOADEDAPPSCLICK", "EV003");
            eventItems_Tab.Add("GROUPCONTENTSCLICK", "EV004");
            eventItems_Tab.Add("CLOUDCONTENTSCLICK", "EV005");
            eventItems_Tab.Add("GENRECLICK", "EV006");
            eventItems_Tab.Add("SSOCLICK", "EV007");
            eventItems_Tab.Add("SERACHCLICK", "EV008");
            eventItems_Tab.Add("SETTINGSCLICK", "EV009");
            eventItems_Tab.Add("LONGPRESS", "EV010");
            eventItems_Tab.Add("LPADDTOHOME", "EV011");
            eventItems_Tab.Add("LPDELETEAPP", "EV012");
            eventItems_Tab.Add("LPREINSTALL", "EV013");
            eventItems_Tab.Add("LPVIEWDETAILS", "EV014");
            eventItems_Tab.Add("LPCANCEL", "EV015");
            eventItems_Tab.Add("SETTINGSAUTOUPDATE", "EV016");
            eventItems_Tab.Add("SETTINGSAPPCLICK", "EV017");
            eventItems_Tab.Add("SETTINGSADDTOHOME", "EV018");
            eventItems_Tab.Add("SETTINGSDELETE", "EV019");
            eventItems_Tab.Add("SETTINGSLOCK", "EV020");
            eventItems_Tab.Add("SETTINGSMOVE", "EV021");
            eventItems_Tab.Add("SETTINGSREINSTALL", "EV022");
            eventItems_Tab.Add("SETTINGSVIEWDETAILS", "EV023");
            eventItems_Tab.Add("DETAILPAGEINSTALL", "EV024");
            eventItems_Tab.Add("DETAILPAGECANCEL", "EV025");
            eventItems_Tab.Add("DETAILPAGEAPPOPEN", "EV026");
            eventItems_Tab.Add("DETAILPAGEADDTOHOME", "EV027");
            eventItems_Tab.Add("DETAILPAGERATING", "EV028");
            eventItems_Tab.Add("DETAILPAGEMORE", "EV029");
            eventItems_Tab.Add("DETAILSCREENSHOT", "EV030");
            eventItems_Tab.Add("DETAILRELATEDAPP", "EV031");
            eventItems_Tab.Add("GROUPAPPCLICK", "EV032");
            eventItems_Tab.Add("GENREAPPCLICK", "EV033");
            eventItems_Tab.Add("UPDATEDELETEAPPS", "EV034");
            eventItems_Tab.Add("UPDATECANCEL", "EV035");
            eventItems_Tab.Add("UPDATEDELETECANCEL", "EV036");
            eventItems_Tab.Add("INSTALLCHOOSEDEVICE", "EV037");
            eventItems_Tab.Add("INSTALLCANCEL", "EV038");
            eventItems_Tab.Add("DELETESELECTALL", "EV039");
            eventItems_Tab.Add("DELETEDELETE", "EV040");
            eventItems_Tab.Add("DELETECANCEL", "EV041");
            eventItems_Tab.Add("GENREFOCUSED", "EV042");
            eventItems_Tab.Add("MOREINFOOK", "EV043");
            eventItems_Tab.Add("LOCKUNLOCKNUMBER", "EV044");
            eventItems_Tab.Add("LOCKUNLOCKCANCEL", "EV045");
            eventItems_Tab.Add("SSOSIGNIN", "EV046");
            eventItems_Tab.Add("SSOCANCEL", "EV047");
            eventItems_Tab.Add("UPDATE", "EV048");
            eventItems_Tab.Add("UPDATELATER", "EV049");
            eventItems_Tab.Add("SETTINGUPDATEALL", "EV050");
            eventItems_Tab.Add("SETTINGCOPYRIGHT", "EV051");

            //page info
            pageKPIInfo_Tab["P01_MAIN"] = null;
            pageKPIInfo_Tab["P02_SETTINGS"] = null;
            pageKPIInfo_Tab["P03_DETAIL"] = null;
            pageKPIInfo_Tab["P04_GROUPCONTENTS"] = null;
            pageKPIInfo_Tab["P05_GENRE"] = null;
            pageKPIInfo_Tab["P06_AUTOUPDATEFAIL"] = null;
            pageKPIInfo_Tab["P07_USBINSTALL"] = null;
            pageKPIInfo_Tab["P08_DELETEAPPS"] = null;
            pageKPIInfo_Tab["P09_LOCKUNLOCK"] = null;
            pageKPIInfo_Tab["P10_SSO"] = null;
            pageKPIInfo_Tab["P11_UPDATE"] = null;
        }

        /// <summary>
        /// Runs asynchronously, so any event that arrives before the worker thread finishes fails
        /// the name check and is dropped. The delegate returns null to satisfy the result the task
        /// method expects.
        /// </summary>
        public static void Init()
        {
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((_) =>
            {
                AppsCommonLogger.Debug("KPI Init Start");
                InitEventList() ;

                AppsCommonLogger.Debug("End");

                return null;
            });
            
        }

        /// <summary>
        /// Sends a one-off action event. Unknown names are dropped. optionD becomes the description
        /// through BuildDes, or an empty string when absent. Exceptions inside are logged and not
        /// rethrown.
        /// </summary>
        public static void AddEventLog(string eventName, JsonObject? optionD = null)
        {
            AppsCommonLogger.Debug("AddEventLog, eventName = " + eventName);
            try
            {
                if (!eventItems_Tab.ContainsKey(eventName))
                {
                    AppsCommonLogger.Debug("AddEventLog, Logger instance is null or don't contain eventname key, Fail!");
                    return;
                }

                var des = "";
                if (optionD == null)
                {
                    des = "";
                }
                else
                {
                    des = BuildDes(optionD);
                }

                // Nothing is sent unless the terms vconf value is exactly 1 and the KPI service
                // reports ready; otherwise the event is lost, not queued.
                if (VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 1)
                {
                    if (AppsCommonFunction.IsKpiServiceReady())
                    {
                        AppsCommonLogger.Debug("AddEventLogAsync, sevice = " + serviceName + ", eventName = " + eventName + ", category = " + eventItems_Tab[eventName] + ", d = " + des);
                        Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems_Tab[eventName], des, null, IntPtr.Zero);
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Starts a visit to a page, first closing the visit to curPageName. On the first call
        /// curPageName is empty, so LeavePage finds no such name and returns without effect.
        /// </summary>
        public static void EnterPage(string eventName, JsonData optionD = null)
        {
            AppsCommonLogger.Debug("EnterPage, curPageName = " + curPageName + ", eventName = " + eventName);
            if (!eventItems_Tab.ContainsKey(eventName))
            {
                AppsCommonLogger.Debug("EnterPage, Logger instance is null or don't contain eventname key, Fail!");
                return;
            }

            // Re-entering the current page counts as a new visit only when optionD carries an
            // appid that differs from the one stored in the open visit, e.g. P03_DETAIL entered
            // with appid B while the open visit holds appid A. Otherwise the open visit is kept.
            if (curPageName != eventName)
            {
                LeavePage(curPageName);
            }
            else
            {
                if (optionD != null && optionD.ContainsKey("appid") && pageKPIInfo_Tab[curPageName] != null && pageKPIInfo_Tab[curPageName]["d"] != null && pageKPIInfo_Tab[curPageName]["d"].ContainsKey("appid") && optionD["appid"].ToString() != pageKPIInfo_Tab[curPageName]["d"]["appid"].ToString())
                {
                    LeavePage(curPageName);
                }
                else
                {
                    AppsCommonLogger.Debug("EnterPage, Same page name, Don't need send KPI event.");
                }
            }
            // The page names advance even when the same page is re-entered, so prePageName can end
            // up equal to curPageName.
            prePageName= curPageName;
            curPageName = eventName;

            // A slot that is still open (same page, same app) is left untouched, so its original
            // start time and fields are kept and this optionD is ignored.
            if (pageKPIInfo_Tab[eventName] == null)
            {
                pageKPIInfo_Tab[eventName] = new JsonData();
                if (pageKPIInfo_Tab[eventName] != null)
                {
                    pageKPIInfo_Tab[eventName]["d"] = null;
                    AppsCommonLogger.Debug("EnterPage 1");
                    // The start time is counted in whole seconds from 0001-01-01 UTC. It stays 0
                    // when the terms are not agreed or the service is not ready, and LeavePage
                    // treats 0 as an unrecorded start.
                    long ticks = 0;
                    if (VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 1)
                    {
                        if (AppsCommonFunction.IsKpiServiceReady())
                        {
                            DateTime now = DateTime.Now;
                            now = now.ToUniversalTime();
                            ticks = now.Ticks/ 10000000 /*for one second */;
                        }
                    }

                    pageKPIInfo_Tab[eventName]["startTime"] = ticks;
                    AppsCommonLogger.Debug("EnterPage, startTime = " + pageKPIInfo_Tab[eventName]["startTime"]);

                    pageKPIInfo_Tab[eventName]["endTime"] = null;
                    // Copies optionD's entries into d so they are sent when the visit ends.
                    SetPageOptionD(eventName, optionD);
                }
            }
        }

        /// <summary>
        /// Closes a page visit and sends it as an event whose description includes the duration. An
        /// empty name means the current page. Because curPageName is not changed here, after a
        /// direct LeavePage a later EnterPage of the same page takes the same-page branch, finds
        /// the slot null and still starts a new visit.
        /// </summary>
        public static void LeavePage(string eventName = "")
        {
            try
            {
                AppsCommonLogger.Debug("LeavePage, eventName = " + eventName);
                if (eventName == "")
                {
                    eventName = curPageName;
                }
                // An unknown name, or a page with no open visit, returns here before the slot
                // reset at the end, so nothing changes.
                if (!eventItems_Tab.ContainsKey(eventName) || pageKPIInfo_Tab[eventName] == null)
                {
                    AppsCommonLogger.Debug("LeavePage, Logger instance is null or don't contain eventname key, Fail!");
                    return;
                }

                DateTime now = DateTime.Now;
                now = now.ToUniversalTime();
                pageKPIInfo_Tab[eventName]["endTime"] = now.Ticks / 10000000 /*for one second */;
                AppsCommonLogger.Debug("LeavePage, endTime = " + pageKPIInfo_Tab[eventName]["endTime"]);

                // du is the end time minus the start time in seconds; for example, start
                // 63800000000 and end 63800000042 give "42". It is merged into d alongside any
                // fields set on entry.
                JsonData jsonObj = new JsonData();
                jsonObj["du"] = (((long)(pageKPIInfo_Tab[eventName]["endTime"]) - (long)(pageKPIInfo_Tab[eventName]["startTime"]))).ToString();
                SetPageOptionD(eventName, jsonObj);

                string des;
                if (pageKPIInfo_Tab[eventName]["d"] == null)
                {
                    des = "";
                }
                else
                {
                    // d is a LitJson object, so it is written out as text and parsed again into a
                    // System.Text.Json object for BuildDes.
                    des = BuildDes(JsonNode.Parse(pageKPIInfo_Tab[eventName]["d"].ToString()).AsObject());
                }

                // A visit whose start was not recorded has no valid duration and is not sent.
                if ((long)(pageKPIInfo_Tab[eventName]["startTime"]) != 0 && VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 1)
                {
                    if (AppsCommonFunction.IsKpiServiceReady())
                    {
                        AppsCommonLogger.Debug("AddEventLogAsync, sevice = " + serviceName + ", eventName = " + eventName + ", category = " + eventItems_Tab[eventName] + ", d = " + des);
                        Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems_Tab[eventName], des, null, IntPtr.Zero);
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
            // Reached after a send and also after an exception, so the visit is always closed and
            // the next EnterPage of this page starts a new one.
            pageKPIInfo_Tab[eventName] = null;
        }

        /// <summary>
        /// Only logs; the static tables and any open visit stay as they are.
        /// </summary>
        public static void Dispose()
        {
            AppsCommonLogger.Debug("Dispose.");
        }

        /// <summary>
        /// Turns a flat JSON object into key=value pairs joined by semicolons inside braces, e.g.
        /// {"appid":"A","pos":"3"} gives {appid=A;pos=3}, and an empty object gives {}. Every &amp;
        /// becomes %26. A null object, or any exception during conversion, gives an empty string.
        /// </summary>
        private static string BuildDes(JsonObject obj)
        {
            try
            {
                var des = "{";
                if (obj == null)
                {
                    return "";
                }
                var keyValue = 0;
                var dic = JsonMapper.ToObject<Dictionary<string, string>>(obj.ToFullString());
                if (dic != null)
                {
                    foreach (KeyValuePair<string, string> item in dic)
                    {
                        keyValue++;
                        des = des + item.Key;
                        des = des + "=";
                        des = des + item.Value;
                        // The counter puts a semicolon between pairs but not after the last one.
                        if (keyValue != dic.Count)
                        {
                            des = des + ";";
                        }
                    }
                }

                des = des + "}";
                var finalDes = Regex.Replace(des, @"&", "%26");
                AppsCommonLogger.Debug("BuildDes, finalDes = " + finalDes);
                return finalDes;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("ex : " + e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Merges fields into the d object of an open visit, replacing values under keys already
        /// present. It does nothing when the page has no open visit, the name is unknown or jsonObj
        /// is null, so fields set before EnterPage are not kept.
        /// </summary>
        public static void SetPageOptionD(string pageName, JsonData jsonObj = null)
        {
            if (pageKPIInfo_Tab[pageName] == null || !eventItems_Tab.ContainsKey(pageName) || jsonObj == null)
            {
                return;
            }
            if (pageKPIInfo_Tab[pageName]["d"] == null)
            {
                pageKPIInfo_Tab[pageName]["d"] = new JsonData();
            }
            if (pageKPIInfo_Tab[pageName]["d"] != null)
            {
                // The input passes through its LitJson text into a string dictionary, so each
                // value is stored as a string.
                var dic = JsonMapper.ToObject<Dictionary<string, string>>(jsonObj?.ToString());
                if (dic != null)
                {
                    foreach (KeyValuePair<string, string> item in dic)
                    {
                        pageKPIInfo_Tab[pageName]["d"][item.Key] = item.Value;
                    }
                }
            }
        }
    }
}
