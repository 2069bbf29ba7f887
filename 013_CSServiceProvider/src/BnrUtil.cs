/*
 * Keeps one shared instance that connects this provider to the Tizen TV backup-and-restore service
 * under a fixed client key, stores the current provider setup as a JSON backup, and writes
 * restored JSON back into the shared setting view info. Init leads to InitializeBnr, which
 * subscribes the trigger and response callbacks only after a successful Initialize, and keeps the
 * returned handles for FinalizeBnr. A RestoreRequest trigger sets auto-setup mode and asks for a
 * restore unless EwbsUtil reports the EWBS case. The RestoreCompleted response passes the returned
 * JSON to HandleRestoreData, which parses it, compares the country, updates settings and vconf
 * keys, and reports success or failure. Empty values are written as the marker "defaultValue" when
 * backing up and turned back into empty strings when restoring, and "all_location_case" stands for
 * the all-locations choice.
 */
using System;

namespace CSServiceProvider
{
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using Tizen.TV.Service.Bnr;

    /// <summary>
    /// Backup&Restore Util Class
    /// </summary>
    public class BnrUtil
    {
        /// <summary>
        /// Key identifying this client at the backup and restore service
        /// </summary>
        private const string BnrClientKey = "BNR_CLIENT_KEY_PLACEHOLDER";

        /// <summary>
        /// restore data structure
        /// </summary>
        public BnrRestoreData bnrRestoreData;

        /// <summary>
        /// The handler for trigger
        /// </summary>
        private int bnrTriggerHandler = -1;

        /// <summary>
        /// The handler for response from server
        /// </summary>
        private int bnrResponseHandler = -1;

        /// <summary>
        /// Whether it's first time to boot up and need to do auto setup.
        /// </summary>
        public bool isAutoSetupMode = false;

        /// <summary>
        /// Response Call Back
        /// </summary>
        private Tizen.TV.Service.Bnr.Bnr.ResponseCallback cbResponseCallback = null;

        /// <summary>
        /// Trigger Call Back
        /// </summary>
        private Tizen.TV.Service.Bnr.Bnr.TriggerCallback cbTriggerCallback = null;

        /// <summary>
        /// Gets Singleton object
        /// </summary>
        /// <returns>New object if not generated, returns the object if already exist.</returns>
        public static BnrUtil Instance { get; } = new BnrUtil();

        /// <summary>
        /// Create Object.
        /// </summary>
        private BnrUtil()
        {
            // The constructor does no Bnr work; the service is first contacted when Init is called
            // on Instance.
            Log.Start();
        }

        /// <summary>
        /// initialize data and bnr
        /// </summary>
        public void Init()
        {
            Log.Start();
            // Init only delegates, so restore triggers and responses are handled only after this
            // call has set up the subscriptions.
            InitializeBnr();
        }

        /// <summary>
        /// initialize bnr
        /// </summary>
        public void InitializeBnr()
        {
            try
            {
                // Registers under the shared client key; every later Bnr call in this class passes
                // the same key or a handle obtained after this registration.
                var ret = Tizen.TV.Service.Bnr.Bnr.Initialize(BnrClientKey, "OOBEProvider");
                Log.Err($"ret: {ret}");

                // Subscriptions are made only when Initialize returns ErrorCode.None; on any other
                // code no callbacks are registered and nothing here retries.
                if (ret == Tizen.TV.Service.Bnr.Bnr.ErrorCode.None)
                {
                    // The trigger is subscribed before the response; FinalizeBnr releases them in
                    // the same order.
                    SubscribeTrigger();
                    SubscribeResponse();
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so Init does not throw to its caller.
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// get isAutoSetupMode for outside, such Ipc
        /// </summary>
        /// <returns>true or false</returns>
        public bool GetAutoSetupFlag()
        {
            Log.Err($"isAutoSetupMode: {isAutoSetupMode}");
            // isAutoSetupMode starts false and is set to true only in SubscribeTriggerCB; nothing
            // in this class sets it back to false.
            return isAutoSetupMode;
        }

        /// <summary>
        /// finalize bnr
        /// </summary>
        public void FinalizeBnr()
        {
            // Both subscriptions are released before Finalize, using the handles stored by the
            // subscribe methods, which are still -1 if those methods never ran.
            UnSubscribeTrigger();
            UnSubscribeResponse();
            var ret = Tizen.TV.Service.Bnr.Bnr.Finalize(BnrClientKey);
            Log.Err($"ret: {ret}");
        }

        /// <summary>
        /// Subscribe bnr trigger
        /// </summary>
        public void SubscribeTrigger()
        {
            try
            {
                // The delegate is stored in a field so that this instance keeps a reference to it
                // for as long as the subscription lasts; UnSubscribeTrigger clears it only after
                // unsubscribing.
                cbTriggerCallback = SubscribeTriggerCB;
                // IntPtr.Zero is passed as user data, so the callback reaches this object through
                // the static Instance; the service writes the new handle back into
                // bnrTriggerHandler through ref.
                var ret = Tizen.TV.Service.Bnr.Bnr.SubscribeTrigger(BnrClientKey,
                    cbTriggerCallback, IntPtr.Zero, ref bnrTriggerHandler);
                Log.Err($"ret: {ret},bnrTriggerHandler: {bnrTriggerHandler}");
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// UnSubscribe bnr trigger
        /// </summary>
        public void UnSubscribeTrigger()
        {
            try
            {
                // The stored handle is not reset afterwards, so a second call passes the same
                // handle again.
                var ret = Tizen.TV.Service.Bnr.Bnr.UnsubscribeTrigger(bnrTriggerHandler);
                cbTriggerCallback = null;
                Log.Err($"ret: {ret}");
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// Subscribe bnr response
        /// </summary>
        public void SubscribeResponse()
        {
            try
            {
                // The response delegate is kept in a field for the same reason as the trigger
                // delegate, and its handle is returned through ref into bnrResponseHandler.
                cbResponseCallback = SubscribeResponseCB;
                var ret = Tizen.TV.Service.Bnr.Bnr.SubscribeResponse(BnrClientKey,
                    cbResponseCallback, IntPtr.Zero, ref bnrResponseHandler);
                Log.Err($"ret: {ret},bnrResponseHandler: {bnrResponseHandler}");
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// UnSubscribe trigger response
        /// </summary>
        public void UnSubscribeResponse()
        {
            try
            {
                // Uses the handle from SubscribeResponse, or -1 if that method never ran.
                var ret = Tizen.TV.Service.Bnr.Bnr.UnsubscribeResponse(bnrResponseHandler);
                cbResponseCallback = null;
                Log.Err($"ret: {ret}");
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// report failure
        /// </summary>
        public void ReportFailure()
        {
            try
            {
                // Called from HandleRestoreData when applying restored data throws.
                var ret = Tizen.TV.Service.Bnr.Bnr.ReportFailure(BnrClientKey);
                Log.Err($"ret: {ret}");
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// report success
        /// </summary>
        public void ReportSuccess()
        {
            try
            {
                // Called after restored data has been applied, or directly from
                // SubscribeResponseCB when the setting is unsupported.
                var ret = Tizen.TV.Service.Bnr.Bnr.ReportSuccess(BnrClientKey);
                Log.Err($"ret: {ret}");
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// backup data
        /// </summary>
        public void Backup()
        {
            try
            {
                Log.Err("");
                // AssembleBackUpResult runs first, and its JSON (an empty string if building it
                // threw) is sent as the payload; the result arrives later as BackupCompleted in
                // SubscribeResponseCB, which only logs it.
                var ret = Tizen.TV.Service.Bnr.Bnr.Backup(BnrClientKey, AssembleBackUpResult(), null);
                Log.Err($"ret: {ret}");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// request restore
        /// </summary>
        public void Restore()
        {
            try
            {
                Log.Err("");
                // Only requests the data; the payload arrives later as RestoreCompleted in
                // SubscribeResponseCB, which passes it to HandleRestoreData.
                var ret = Tizen.TV.Service.Bnr.Bnr.Restore(BnrClientKey, null);
                Log.Err($"ret: {ret}");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// SubscribeTriggerCB
        /// </summary>
        /// <param name="trigger">trigger</param>
        private static void SubscribeTriggerCB(Tizen.TV.Service.Bnr.Bnr.TriggerCode trigger)
        {
            try
            {
                Log.Err($"trigger: {trigger}");

                switch (trigger)
                {
                    /* Backup Trigger */
                    case Tizen.TV.Service.Bnr.Bnr.TriggerCode.BackupRequest:
                        // A BackupRequest trigger is accepted but does not start Backup.
                        break;

                    /* Restore Trigger */
                    case Tizen.TV.Service.Bnr.Bnr.TriggerCode.RestoreRequest:
                        // Synchronous request before Device preference(tv.cfg) recovery
                        if (!EwbsUtil.CheckIfEWBSCase())
                        {
                            // The flag is set before the restore request, so GetAutoSetupFlag
                            // reports auto setup while the restore is still pending; in the EWBS
                            // case neither step happens.
                            Instance.isAutoSetupMode = true;
                            Instance.Restore(); // ENABLE BNR restore trigger
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// SubscribeResponseCB
        /// </summary>
        /// <param name="response">response</param>
        /// <param name="respdata">respdata</param>
        /// <param name="userdata">userdata</param>
        private static void SubscribeResponseCB(Tizen.TV.Service.Bnr.Bnr.ResponseCode response,
            ref Tizen.TV.Service.Bnr.Bnr.ResponseData respdata, IntPtr userdata)
        {
            try
            {
                Log.Err($"response: {response}");

                switch (response)
                {
                    /* Backup Response */
                    case Tizen.TV.Service.Bnr.Bnr.ResponseCode.BackupCompleted:
                        Log.Err("Backup is completed");
                        break;

                    /* Restore Response */
                    case Tizen.TV.Service.Bnr.Bnr.ResponseCode.RestoreCompleted:
                        // When the setting is unsupported and this is not the EWBS case, success
                        // is reported at once and the restored JSON is ignored.
                        if (!VconfUtil.CheckSupportSetting() && !EwbsUtil.CheckIfEWBSCase())
                        {
                            Log.Err("Don't support Service Provider,need to report Success.");
                            Instance.ReportSuccess();
                            return;
                        }
                        // HandleRestoreData reports success or failure itself, so no report
                        // follows here.
                        Instance.HandleRestoreData(respdata.jsonrsp);
                        break;

                    case Tizen.TV.Service.Bnr.Bnr.ResponseCode.Error:
                        // Error and TemporarilyUnavailable are only logged; no report is sent and
                        // no retry is made.
                        Log.Err("Error happened");
                        break;

                    case Tizen.TV.Service.Bnr.Bnr.ResponseCode.TemporarilyUnavailable:
                        Log.Err("Server is not responding. Try again later.");
                        break;

                    default:
                        Log.Err($"INVALID value {response}");
                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions are caught here so they do not leave the callback and reach the
                // service.
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// handle restored data
        /// </summary>
        /// <param name="strRestoreData">restore data</param>
        public void HandleRestoreData(string strRestoreData)
        {
            try
            {
                Log.Err("strRestoreData = " + strRestoreData);
                // ParseRestoreData catches its own errors. If the JSON cannot be read,
                // bnrRestoreData keeps its earlier value, or stays null on first use, and then the
                // comparison below throws into the catch, which reports failure.
                Instance.ParseRestoreData(strRestoreData);

                // The fields below are written into settingViewInfo, which is then passed to
                // CommonData.SetCacheMsoConfig in both branches.
                SettingViewInfo settingViewInfo = CommonData.curSettingViewInfo;
                string curCountry = VconfUtil.GetCountryCode();
                // Earlier location settings are reused only when the countries match. For example,
                // a backup with countrycode "US" restored while the device reports "US" keeps the
                // zip code and city, and any other country clears them. Because "defaultValue" was
                // turned into an empty string, an empty current code matches an empty restored
                // one.
                if (curCountry == bnrRestoreData.strCountryCode)
                {
                    Log.Err("need to show the page with previous configs.");
                    settingViewInfo.bAllLocSelected = bnrRestoreData.bAllLocSelected;
                    settingViewInfo.strCityZipCode = bnrRestoreData.zipcode.zipcode;
                    settingViewInfo.strCityName = bnrRestoreData.zipcode.cityname;
                    // Keeps the restored zip code from being cleared.
                    settingViewInfo.bClrZipCode = false;

                    //  set locationName
                    JObject jsonLocation = new JObject();
                    jsonLocation["strCityName"] = bnrRestoreData.zipcode.cityname;
                    jsonLocation["bAllLocSelected"] = settingViewInfo.bAllLocSelected;
                    jsonLocation["strCountry"] = "";
                    jsonLocation["strProvider"] = "";
                    // Stores the city and the all-locations choice as JSON under the
                    // setup_provider key, with country and provider left empty.
                    VconfUtil.SetString("db/menu/smarthub/setup_provider", jsonLocation.ToString());

                    // Write entered zipcode
                    VconfUtil.SetString("db/provider_setup/entered_zipcode",
                        settingViewInfo.strCityZipCode);

                    CommonData.SetCacheMsoConfig(settingViewInfo);
                }
                else
                {
                    // On a country mismatch the location is cleared and all-locations is turned
                    // off before caching.
                    settingViewInfo.strCityZipCode = "";
                    settingViewInfo.strCityName = "";
                    settingViewInfo.bAllLocSelected = false;
                    CommonData.SetCacheMsoConfig(settingViewInfo);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
                ReportFailure();
                return;
            }

            // Reached only when the try block finished without an exception, whichever country
            // branch ran.
            ReportSuccess();
        }

        /// <summary>
        /// parse restore data from json string
        /// </summary>
        /// <param name="strRestoreData">restore data</param>
        private void ParseRestoreData(string strRestoreData)
        {
            Log.Start();
            try
            {
                // Replaces the whole bnrRestoreData object; the normalisation steps below then
                // edit that new object in place.
                bnrRestoreData = StringUtil.Deserialize<BnrRestoreData>(strRestoreData);

                // Reverses the marker written by AssembleBackUpResult: "all_location_case" becomes
                // an empty zip code with bAllLocSelected set to true.
                if (bnrRestoreData.zipcode.zipcode == "all_location_case")
                {
                    bnrRestoreData.zipcode.zipcode = "";
                    bnrRestoreData.bAllLocSelected = true;
                }
                else
                {
                    // For example, "defaultValue" becomes an empty string, "12345" stays as it is,
                    // and in both cases bAllLocSelected is false.
                    bnrRestoreData.zipcode.zipcode = bnrRestoreData.zipcode.zipcode == "defaultValue" ? string.Empty : bnrRestoreData.zipcode.zipcode;
                    bnrRestoreData.bAllLocSelected = false;
                }

                // Each restored string field that holds the "defaultValue" marker becomes empty
                // again; the numeric source block is not touched here.
                bnrRestoreData.zipcode.cityname = bnrRestoreData.zipcode.cityname == "defaultValue" ? string.Empty : bnrRestoreData.zipcode.cityname;
                bnrRestoreData.strHeadend = bnrRestoreData.strHeadend == "defaultValue" ? string.Empty : bnrRestoreData.strHeadend;
                bnrRestoreData.strDeviceType = bnrRestoreData.strDeviceType == "defaultValue" ? string.Empty : bnrRestoreData.strDeviceType;
                bnrRestoreData.strMbrName = bnrRestoreData.strMbrName == "defaultValue" ? string.Empty : bnrRestoreData.strMbrName;
                bnrRestoreData.strLineUpID = bnrRestoreData.strLineUpID == "defaultValue" ? string.Empty : bnrRestoreData.strLineUpID;
                bnrRestoreData.strGuideAct = bnrRestoreData.strGuideAct == "defaultValue" ? string.Empty : bnrRestoreData.strGuideAct;
                bnrRestoreData.strProviderName = bnrRestoreData.strProviderName == "defaultValue" ? string.Empty : bnrRestoreData.strProviderName;
                bnrRestoreData.mso.id = bnrRestoreData.mso.id == "defaultValue" ? string.Empty : bnrRestoreData.mso.id;
                bnrRestoreData.mso.name = bnrRestoreData.mso.name == "defaultValue" ? string.Empty : bnrRestoreData.mso.name;
                bnrRestoreData.mso.type = bnrRestoreData.mso.type == "defaultValue" ? string.Empty : bnrRestoreData.mso.type;
                bnrRestoreData.strCountryCode = bnrRestoreData.strCountryCode == "defaultValue" ? string.Empty : bnrRestoreData.strCountryCode;
            }
            catch (Exception e)
            {
                // Errors are only logged, so a failure partway through leaves bnrRestoreData
                // partly normalised.
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// assemble all data whitch BNR needed with json format
        /// </summary>
        /// <returns>json format string</returns>
        private string AssembleBackUpResult()
        {
            // Stays empty, and is sent as an empty payload, if any step below throws.
            string backupData = string.Empty;

            try
            {
                SettingViewInfo settingViewInfo = CommonData.curSettingViewInfo;
                // The guide act is always taken from the primary setting view info, not from the
                // current one.
                settingViewInfo.strGuideAct = CommonData.primarySettingViewInfo.strGuideAct;
                if (string.IsNullOrEmpty(settingViewInfo.strCityZipCode))
                {
                    // An empty zip code is first filled in by GetLocationInfor through ref, before
                    // serialising.
                    CommonUtil.CCommonUtil.GetLocationInfor(ref settingViewInfo);
                }

                JObject json = new JObject();
                json["zipcode"] = new JObject();
                // All-locations takes priority: the marker is written even if a zip code is set,
                // and ParseRestoreData then restores an empty zip code.
                if (settingViewInfo.bAllLocSelected is true)
                {
                    json["zipcode"]["zipcode"] = "all_location_case";
                }
                else
                {
                    // Empty values become the marker "defaultValue" so that ParseRestoreData can
                    // map them back. For example, an empty strCityZipCode is sent as
                    // "defaultValue" and restored as an empty string.
                    json["zipcode"]["zipcode"] = string.IsNullOrEmpty(settingViewInfo.strCityZipCode) ?
                        "defaultValue" : settingViewInfo.strCityZipCode;
                }
                json["zipcode"]["cityname"] = string.IsNullOrEmpty(settingViewInfo.strCityName) ?
                        "defaultValue" : settingViewInfo.strCityName;
                json["headend"] = string.IsNullOrEmpty(settingViewInfo.strHeadEnd) ?
                        "defaultValue" : settingViewInfo.strHeadEnd;
                json["devicetype"] = string.IsNullOrEmpty(settingViewInfo.strDeviceType) ?
                        "defaultValue" : settingViewInfo.strDeviceType;
                json["mbrname"] = string.IsNullOrEmpty(settingViewInfo.strMbrName) ?
                        "defaultValue" : settingViewInfo.strMbrName;
                json["lineupid"] = string.IsNullOrEmpty(settingViewInfo.strLineUpID) ?
                        "defaultValue" : settingViewInfo.strLineUpID;
                json["providername"] = string.IsNullOrEmpty(settingViewInfo.strProviderName) ?
                        "defaultValue" : settingViewInfo.strProviderName;
                json["guideact"] = string.IsNullOrEmpty(settingViewInfo.strGuideAct) ?
                            "defaultValue" : settingViewInfo.strGuideAct;
                json["source"] = new JObject();
                // The four source values are stored as integer casts of their enum values.
                json["source"]["etvsource"] = (int)settingViewInfo.eTvSource;
                json["source"]["etvsourcetype"] = (int)settingViewInfo.eTvSourceType;
                json["source"]["antennamode"] = (int)settingViewInfo.antennaMode;
                json["source"]["servicemode"] = (int)settingViewInfo.serviceMode;
                json["mso"] = new JObject();
                json["mso"]["id"] = string.IsNullOrEmpty(settingViewInfo.strMsoId) ? "defaultValue" : settingViewInfo.strMsoId;
                json["mso"]["name"] = string.IsNullOrEmpty(settingViewInfo.strMsoName) ? "defaultValue" : settingViewInfo.strMsoName;
                json["mso"]["type"] = string.IsNullOrEmpty(settingViewInfo.strMsoType) ? "defaultValue" : settingViewInfo.strMsoType;

                string country = VconfUtil.GetCountryCode();
                // The country code comes from vconf at backup time; HandleRestoreData compares it
                // with the country reported at restore time.
                json["countrycode"] = string.IsNullOrEmpty(country) ? "defaultValue" : country;

                // This round trip through SerializeObject and Parse only feeds the log and does
                // not change the payload.
                Log.All(JObject.Parse(JsonConvert.SerializeObject(json))?.ToString());

                // JToken.ToString() produces indented JSON, which is the exact text passed to
                // Bnr.Backup.
                backupData = json.ToString();
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }

            return backupData;
        }
    }
}
