/*
 * Sends KPI events for the apps service through Tizen.TV.Logger and times how long each page stays
 * open. Init must run first: it fills the static table that maps each page or event name to its
 * category code, and every public call ignores names missing from that table. EnterPage opens a
 * record for a page with a start time in whole seconds, closing the current page first when it is
 * a different one. LeavePage stamps the end time, adds the duration as "du" and sends the page
 * event. Events go out only when the terms-agree vconf key reads 1 and the KPI service reports
 * ready.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using LitJson;
using Tizen.TV.Logger;

namespace Tizen.TV.Service.CommonStore
{
	public class AppsKPILogger
	{
		/// <summary>
		/// Service name passed with every event sent by AddEventLog and LeavePage.
		/// </summary>
		private const string serviceName = "23_apps";
		/// <summary>
		/// Maps each accepted page or event name to the category code sent with it; it stays empty
		/// until Init, so every name is rejected before then.
		/// </summary>
		private static Dictionary<string, string> eventItems = new Dictionary<string, string>();
		/// <summary>
		/// LitJson object keyed by page name: null means the page is not open, otherwise it holds
		/// "d" (extra description pairs), "startTime" and "endTime" in seconds.
		/// </summary>
		private static JsonData pageKPIInfo = new JsonData();
		/// <summary>
		/// Receives the old curPageName each time EnterPage runs.
		/// </summary>
		private static string prePageName = "";
		/// <summary>
		/// Page most recently passed to EnterPage; an empty string means none, and LeavePage falls
		/// back to it when called without a name.
		/// </summary>
		private static string curPageName = "";

		private static void InitEventList()
		{
			// Clearing first lets Init run again without Dictionary.Add throwing on duplicate
			// keys, and drops any open page timings.
			eventItems.Clear();
			pageKPIInfo.Clear();
			curPageName = "";
			prePageName = "";

			// Page names map to PG codes and also get a slot in pageKPIInfo below, which the
			// page-timing methods index by name.
			eventItems.Add("P01_MAIN", "PG001");
			eventItems.Add("P02_SETTINGS", "PG002");
			eventItems.Add("P03_DETAIL", "PG003");
			eventItems.Add("P04_GROUPCONTENTS", "PG004");
			eventItems.Add("P05_GENRE", "PG005");
			eventItems.Add("P06_AUTOUPDATEFAIL", "PG006");
			eventItems.Add("P07_USBINSTALL", "PG007");
			eventItems.Add("P08_DELETEAPPS", "PG008");
			eventItems.Add("P09_LOCKUNLOCK", "PG009");
			eventItems.Add("P10_SSO", "PG010");
			eventItems.Add("P11_UPDATE", "PG011");

			// The remaining names map to EV codes and get no slot in pageKPIInfo.
			eventItems.Add("BIGBANNERCLICK", "EV001");
			eventItems.Add("APPLISTCLICK", "EV002");
			eventItems.Add("DOWNLOADEDAPPSCLICK", "EV003");
			eventItems.Add("GROUPCONTENTSCLICK", "EV004");
			eventItems.Add("CLOUDCONTENTSCLICK", "EV005");
			eventItems.Add("GENRECLICK", "EV006");
			eventItems.Add("SSOCLICK", "EV007");
			eventItems.Add("SERACHCLICK", "EV008");
			eventItems.Add("SETTINGSCLICK", "EV009");
			eventItems.Add("LONGPRESS", "EV010");
			eventItems.Add("LPADDTOHOME", "EV011");
			eventItems.Add("LPDELETEAPP", "EV012");
			eventItems.Add("LPREINSTALL", "EV013");
			eventItems.Add("LPVIEWDETAILS", "EV014");
			eventItems.Add("LPCANCEL", "EV015");
			eventItems.Add("SETTINGSAUTOUPDATE", "EV016");
			eventItems.Add("SETTINGSAPPCLICK", "EV017");
			eventItems.Add("SETTINGSADDTOHOME", "EV018");
			eventItems.Add("SETTINGSDELETE", "EV019");
			eventItems.Add("SETTINGSLOCK", "EV020");
			eventItems.Add("SETTINGSMOVE", "EV021");
			eventItems.Add("SETTINGSREINSTALL", "EV022");
			eventItems.Add("SETTINGSVIEWDETAILS", "EV023");
			eventItems.Add("DETAILPAGEINSTALL", "EV024");
			eventItems.Add("DETAILPAGECANCEL", "EV025");
			eventItems.Add("DETAILPAGEAPPOPEN", "EV026");
			eventItems.Add("DETAILPAGEADDTOHOME", "EV027");
			eventItems.Add("DETAILPAGERATING", "EV028");
			eventItems.Add("DETAILPAGEMORE", "EV029");
			eventItems.Add("DETAILSCREENSHOT", "EV030");
			eventItems.Add("DETAILRELATEDAPP", "EV031");
			eventItems.Add("GROUPAPPCLICK", "EV032");
			eventItems.Add("GENREAPPCLICK", "EV033");
			eventItems.Add("UPDATEDELETEAPPS", "EV034");
			eventItems.Add("UPDATECANCEL", "EV035");
			eventItems.Add("UPDATEDELETECANCEL", "EV036");
			eventItems.Add("INSTALLCHOOSEDEVICE", "EV037");
			eventItems.Add("INSTALLCANCEL", "EV038");
			eventItems.Add("DELETESELECTALL", "EV039");
			eventItems.Add("DELETEDELETE", "EV040");
			eventItems.Add("DELETECANCEL", "EV041");
			eventItems.Add("GENREFOCUSED", "EV042");
			eventItems.Add("MOREINFOOK", "EV043");
			eventItems.Add("LOCKUNLOCKNUMBER", "EV044");
			eventItems.Add("LOCKUNLOCKCANCEL", "EV045");
			eventItems.Add("SSOSIGNIN", "EV046");
			eventItems.Add("SSOCANCEL", "EV047");
			eventItems.Add("UPDATE", "EV048");
			eventItems.Add("UPDATELATER", "EV049");
			eventItems.Add("SETTINGUPDATEALL", "EV050");
			eventItems.Add("SETTINGCOPYRIGHT", "EV051");
			eventItems.Add("MOREINFO_UPDATE", "EV052");

			// A null slot marks the page as not open; EnterPage only starts timing a page whose
			// slot is null.
			pageKPIInfo["P01_MAIN"] = null;
			pageKPIInfo["P02_SETTINGS"] = null;
			pageKPIInfo["P03_DETAIL"] = null;
			pageKPIInfo["P04_GROUPCONTENTS"] = null;
			pageKPIInfo["P05_GENRE"] = null;
			pageKPIInfo["P06_AUTOUPDATEFAIL"] = null;
			pageKPIInfo["P07_USBINSTALL"] = null;
			pageKPIInfo["P08_DELETEAPPS"] = null;
			pageKPIInfo["P09_LOCKUNLOCK"] = null;
			pageKPIInfo["P10_SSO"] = null;
			pageKPIInfo["P11_UPDATE"] = null;
		}

		/// <summary>
		/// Must run before any other call; calling it again resets all page timing state.
		/// </summary>
		public static void Init()
		{
			AppsLogger.Log("Init.");
			InitEventList();
		}

		/// <summary>
		/// Sends one event right away, with no page timing; optionD, if given, becomes the
		/// description through BuildDes. Unknown names and any exception are only logged.
		/// </summary>
		public static void AddEventLog(string eventName, JsonData optionD = null)
		{
			AppsLogger.Log("AddEventLog, eventName = " + eventName);

			try
			{
				if (!eventItems.ContainsKey(eventName))
				{
					AppsLogger.Log("AddEventLog, Logger instance is null or don't contain eventname key, Fail!");
					return;
				}

				var des = (optionD == null) ? "" : BuildDes(optionD);

				// Without terms consent (value 1) or a ready KPI service the event is dropped, not
				// queued.
				if ((VconfWrapper.GetInt(CommonDefines.DB_SMARTHUB_TEARMS_AGREE) == 1) && CommonStatusFunction.IsKpiServiceReady())
				{
					AppsLogger.Log("AddEventLogAsync, sevice = " + serviceName + ", eventName = " + eventName + ", category = " + eventItems[eventName] + ", d = " + des);
					Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems[eventName], des, null, IntPtr.Zero);
				}
			}
			catch (Exception e)
			{
				AppsLogger.Log("Exception e = " + e.Message);
			}
		}

		/// <summary>
		/// Starts timing a page and makes it the current one. Example: with P01_MAIN current,
		/// EnterPage("P03_DETAIL") sends P01_MAIN's event through LeavePage, then opens P03_DETAIL
		/// with the current time.
		/// </summary>
		public static void EnterPage(string eventName, JsonData optionD = null)
		{
			AppsLogger.Log("EnterPage, curPageName = " + curPageName + ", eventName = " + eventName);
			if (!eventItems.ContainsKey(eventName))
			{
				AppsLogger.Log("EnterPage, Logger instance is null or don't contain eventname key, Fail!");
				return;
			}

			// On the very first call curPageName is empty, so LeavePage finds no such name and
			// returns without sending.
			if (curPageName != eventName)
			{
				LeavePage(curPageName);
			}
			else
			{
				// Re-entering the same page counts as a new visit only when both the new and the
				// stored descriptions carry an "appid" and the two values differ.
				if ((optionD != null) && optionD.ContainsKey("appid") && (pageKPIInfo[curPageName]["d"] != null) && pageKPIInfo[curPageName]["d"].ContainsKey("appid")
					&& (optionD["appid"].ToString() != pageKPIInfo[curPageName]["d"]["appid"].ToString()))
				{
					LeavePage(curPageName);
				}
				else
				{
					AppsLogger.Log("EnterPage, Same page name, Don't need send KPI event.");
				}
			}
			prePageName = curPageName;
			curPageName = eventName;

			// Still non-null when the same page is re-entered with the same appid, so its original
			// start time is kept.
			if (pageKPIInfo[eventName] == null)
			{
				pageKPIInfo[eventName] = new JsonData();
				if (pageKPIInfo[eventName] != null)
				{
					pageKPIInfo[eventName]["d"] = null;
					AppsLogger.Log("EnterPage 1");
					long time = 0;
					// Without consent or a ready service, startTime stays 0.
					if ((VconfWrapper.GetInt(CommonDefines.DB_SMARTHUB_TEARMS_AGREE) == 1) && CommonStatusFunction.IsKpiServiceReady())
					{
						DateTime universalTime = DateTime.Now;
						universalTime = universalTime.ToUniversalTime();
						// DateTime ticks are 100 ns units, so dividing by 10,000,000 gives whole
						// seconds since 0001-01-01 UTC; LeavePage uses the same unit.
						time = universalTime.Ticks / 10000000;
					}
					pageKPIInfo[eventName]["startTime"] = time;
					AppsLogger.Log("EnterPage, startTime = " + pageKPIInfo[eventName]["startTime"]);

					pageKPIInfo[eventName]["endTime"] = null;
					// Stores the optionD pairs as the page's "d" so LeavePage sends them together
					// with the duration.
					SetPageOptionD(eventName, optionD);
				}
			}
		}

		/// <summary>
		/// Closes a page: records its end time, adds the duration in seconds as "du" and sends the
		/// page event. With no argument it closes the current page.
		/// </summary>
		public static void LeavePage(string eventName = "")
		{
			try
			{
				AppsLogger.Log("LeavePage, eventName = " + eventName);
				if (eventName == "")
				{
					eventName = curPageName;
				}

				// Returns without sending when the page is unknown or not open, which also skips
				// clearing its slot at the end.
				if (!eventItems.ContainsKey(eventName) || pageKPIInfo[eventName] == null)
				{
					AppsLogger.Log("LeavePage, Logger instance is null or don't contain eventname key, Fail!");
					return;
				}

				DateTime universalTime = DateTime.Now;
				universalTime = universalTime.ToUniversalTime();
				pageKPIInfo[eventName]["endTime"] = universalTime.Ticks / 10000000;
				AppsLogger.Log("LeavePage, endTime = " + pageKPIInfo[eventName]["endTime"]);
				var addOptionD = new JsonData();
				// Example: startTime 1000 and endTime 1045 give du = "45".
				addOptionD["du"] = ((long)pageKPIInfo[eventName]["endTime"] - (long)pageKPIInfo[eventName]["startTime"]).ToString();
				SetPageOptionD(eventName, addOptionD);

				// Description built from all "d" pairs, e.g. {appid=x;du=45}.
				var des = (pageKPIInfo[eventName]["d"] == null) ? "" : Regex.Replace(BuildDes(pageKPIInfo[eventName]["d"]), "&", "%26");
				if ((VconfWrapper.GetInt(CommonDefines.DB_SMARTHUB_TEARMS_AGREE) == 1) && CommonStatusFunction.IsKpiServiceReady())
				{
					AppsLogger.Log("AddEventLogAsync, sevice = " + serviceName + ", eventName = " + eventName + ", category = " + eventItems[eventName] + ", d = " + des);
					Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems[eventName], des, null, IntPtr.Zero);
				}
			}
			catch (Exception e)
			{
				AppsLogger.Log("Exception e = " + e.Message);
			}
			// Clearing the slot marks the page as closed so a later EnterPage starts a fresh
			// timing; this also runs after a caught exception.
			pageKPIInfo[eventName] = null;
		}

		/// <summary>
		/// Only logs; it releases no state.
		/// </summary>
		public static void Dispose()
		{
			AppsLogger.Log("Dispose.");
		}

		/// <summary>
		/// Flattens a JSON object of string values into "{key=value;...}", with ';' only between
		/// pairs and each '&amp;' turned into %26. Example: {"appid":"a","du":"30"} gives
		/// "{appid=a;du=30}"; an object with no pairs gives "{}", and null or any exception gives
		/// an empty string.
		/// </summary>
		private static string BuildDes(JsonData jsonObj)
		{
			try
			{
				if (jsonObj == null)
				{
					return "";
				}

				string des = "{";
				int i = 0;
				// Round-trips through JSON text to read the pairs as strings.
				Dictionary<string, string> objects = JsonMapper.ToObject<Dictionary<string, string>>(jsonObj.ToString());
				if (objects != null)
				{
					foreach (KeyValuePair<string, string> kv in objects)
					{
						i++;
						des += kv.Key;
						des += "=";
						des += kv.Value;
						if (i != objects.Count)
						{
							des += ";";
						}
					}
				}
				des += "}";

				var finalDes = Regex.Replace(des, "&", "%26");
				AppsLogger.Log("BuildDes, finalDes = " + finalDes);
				return finalDes;
			}
			catch (Exception ex)
			{
				AppsLogger.Log("ex : " + ex.ToString());
				return "";
			}
		}

		/// <summary>
		/// Merges the pairs of jsonObj into the open page's "d", overwriting keys already there;
		/// does nothing if the page is unknown, not open, or jsonObj is null.
		/// </summary>
		public static void SetPageOptionD(string pageName, JsonData jsonObj = null)
		{
			if (pageKPIInfo[pageName] == null || !eventItems.ContainsKey(pageName) || jsonObj == null)
			{
				return;
			}

			// Created lazily so pairs from EnterPage and LeavePage accumulate in one object.
			if (pageKPIInfo[pageName]["d"] == null)
			{
				pageKPIInfo[pageName]["d"] = new JsonData();
			}

			if (pageKPIInfo[pageName]["d"] != null)
			{
				Dictionary<string, string> objects = JsonMapper.ToObject<Dictionary<string, string>>(jsonObj.ToString());
				if (objects != null)
				{
					foreach (KeyValuePair<string, string> kv in objects)
					{
						pageKPIInfo[pageName]["d"][kv.Key] = kv.Value;
					}
				}
			}
		}
	}
}
