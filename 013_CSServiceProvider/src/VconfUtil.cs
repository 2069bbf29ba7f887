/*
 * Wraps the platform vconf key-value store with typed getters and setters for strings, ints and
 * bools. Further helpers treat a string key as a JSON object and read or update single fields in
 * it. The key-based field readers and SetSpRunningFlag go through GetJObject, which re-reads and
 * parses the stored string on every call. Checks for country code, disclaimer agreement, support
 * setting, access token, city and zipcode are built on these readers. Many methods log exceptions
 * and fall back to an empty string, -1, false or null, but GetInt, GetBool and SetInt let
 * exceptions through.
 */
using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.Broadcast.ServiceProvider;
using Tizen.TV.System;
using Tizen.TV.System.Information;

namespace CSServiceProvider
{
    public class VconfUtil
    {
        /// <summary>
        /// Returns an empty string when the store throws; the exception is logged, not rethrown.
        /// </summary>
        public static string GetString(string vconfKey)
        {
            string sonfVal = string.Empty;
            try
            {
                sonfVal = Tizen.TV.System.Vconf.GetString(vconfKey);
                Log.Err(vconfKey + ": " + sonfVal);
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }

            return sonfVal;
        }

        /// <summary>
        /// Exceptions from the store are logged and not rethrown.
        /// </summary>
        public static void SetString(string vconfKey, string vconfValue)
        {
            try
            {
                if (vconfValue == null)
                {
                    Log.Err("Set Empty value.");
                    Tizen.TV.System.Vconf.SetString(vconfKey, "");
                }
                Log.Err(vconfKey + ": " + vconfValue);
                Tizen.TV.System.Vconf.SetString(vconfKey, vconfValue);
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// The status from the store is only logged. The result is whatever the call writes to the
        /// out value, and exceptions reach the caller.
        /// </summary>
        public static int GetInt(string vconfKey)
        {
            int vconfVal = -1;
            var ret = Tizen.TV.System.Vconf.GetInt(vconfKey, out vconfVal);
            Log.Err($"{vconfKey}: {vconfVal},status: {ret}");
            return vconfVal;
        }

        public static void SetInt(string vconfKey, int vconfValue)
        {
            Log.Err($"{vconfKey}: {vconfValue}");
            Tizen.TV.System.Vconf.SetInt(vconfKey, vconfValue);
        }

        /// <summary>
        /// Same pattern as GetInt for a bool: the status is only logged and exceptions are not
        /// caught.
        /// </summary>
        public static bool GetBool(string vconfKey)
        {
            bool vconfVal = false;
            var ret = Tizen.TV.System.Vconf.GetBool(vconfKey, out vconfVal);
            Log.Err($"{vconfKey}: {vconfVal},status: {ret}");
            return vconfVal;
        }

        /// <summary>
        /// An empty stored string yields a new empty JObject; any other text is parsed. If reading
        /// or parsing fails, for example for "abc" or a JSON array such as "[1]", the exception is
        /// logged and null is returned. Callers that then use the null object throw inside their
        /// own try blocks.
        /// </summary>
        public static JObject GetJObject(string vconfKey)
        {
            Log.Start();

            JObject jsonVal = null;
            try
            {
                string vconfVal = Tizen.TV.System.Vconf.GetString(vconfKey);
                Log.Err(vconfKey + ": " + vconfVal);
                if (vconfVal != string.Empty)
                {
                    jsonVal = JObject.Parse(vconfVal);
                }
                else
                {
                    jsonVal = new JObject();
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            return jsonVal;
        }

        /// <summary>
        /// Returns the token's text, or an empty string when the field is missing or jVconf is
        /// null. A JSON string gives its raw value, so {"strCityName":"Seoul"} yields "Seoul",
        /// while a nested object yields its JSON text.
        /// </summary>
        public static string GetStringField(JObject jVconf, string fieldName)
        {
            string fieldVal = string.Empty;
            try
            {

                if (jVconf.ContainsKey(fieldName))
                {
                    fieldVal = jVconf[fieldName].ToString();
                }

                Log.Err(fieldName + " = " + fieldVal);
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }


            return fieldVal;
        }

        /// <summary>
        /// Parses the whole key on every call. If GetJObject returns null, ContainsKey throws, the
        /// exception is logged, and the empty default is returned.
        /// </summary>
        public static string GetStringField(string vconfKey, string fieldName)
        {
            string fieldVal = string.Empty;
            try
            {
                JObject jVconfVal = VconfUtil.GetJObject(vconfKey);
                if (jVconfVal.ContainsKey(fieldName))
                {
                    fieldVal = jVconfVal[fieldName].ToString();
                }

                Log.Err(vconfKey + " = " + fieldVal);
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }

            return fieldVal;
        }

        /// <summary>
        /// Parses the field text with the invariant culture, so {"n":5} gives 5. A missing key or
        /// field, or text such as "abc", leaves -1.
        /// </summary>
        public static int GetIntField(string vconfKey, string fieldName)
        {
            int intVal = -1;
            try
            {
                JObject jVconfVal = VconfUtil.GetJObject(vconfKey);
                if (jVconfVal.ContainsKey(fieldName))
                {
                    intVal = Int32.Parse(jVconfVal[fieldName].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                }

                Log.Err($"{intVal}: {intVal}");
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }

            return intVal;
        }

        /// <summary>
        /// Passes the token text to Boolean.Parse, which ignores case, so JSON true gives "True"
        /// and then true. The string "true" also works, but "yes" throws and gives false, and a
        /// missing field gives false too.
        /// </summary>
        public static bool GetBoolField(string vconfKey, string fieldName)
        {
            bool boolVal = false;
            try
            {
                JObject jVconfVal = VconfUtil.GetJObject(vconfKey);
                if (jVconfVal.ContainsKey(fieldName))
                {
                    boolVal = Boolean.Parse(jVconfVal[fieldName].ToString());
                }

                Log.Err($"{boolVal}: {boolVal}");
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }

            return boolVal;
        }

        /// <summary>
        /// Same parsing as the key-based overload, applied to an already parsed object, so several
        /// fields can share one parse.
        /// </summary>
        public static bool GetBoolField(JObject jVconf, string fieldName)
        {
            bool boolVal = false;
            try
            {
                if (jVconf.ContainsKey(fieldName))
                {
                    boolVal = Boolean.Parse(jVconf[fieldName].ToString());
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }

            Log.Err(fieldName + " = " + boolVal.ToString());

            return boolVal;
        }

        /// <summary>
        /// Maps the integer country setting to a code: two values give "ID", one gives "PH", and
        /// every other value gives an empty string.
        /// </summary>
        public static string GetCountryCodeFromCountryPage()
        {
            int valueinfo = -1;
            SystemSettings.GetValueInt(SystemSettingsKey.InternalSettingsCountryInfo, out valueinfo);
            Log.Err($"value = {valueinfo}");

            if (66 == valueinfo || 47 == valueinfo)
            {
                return "ID";
            }
            else if (85 == valueinfo)
            {
                return "PH";
            }

            return "";
        }

        public static string GetCountryCodeFromTermsPage()
        {
            Log.Start();
            return VconfUtil.GetString("db/comss/countrycode");
        }

        /// <summary>
        /// Disclaimer agreement picks the source. When GetInt returns 1, the stored code string is
        /// used; any other value, such as 0 or -1, falls back to the numeric country setting.
        /// </summary>
        public static string GetCountryCode()
        {
            string retCode = string.Empty;

            if (!GetDisclaimerAgree())
            {
                retCode = GetCountryCodeFromCountryPage();
            }
            else
            {
                retCode = GetCountryCodeFromTermsPage();
            }

            Log.Err("countryCode = " + retCode);

            return retCode;
        }

        /// <summary>
        /// Only the exact value 1 counts as agreed; exceptions from GetInt are not caught here.
        /// </summary>
        public static bool GetDisclaimerAgree()
        {
            return 1 == GetInt("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree");
        }

        /// <summary>
        /// True only when strProSetting equals "Yes" exactly; a missing key or field, or "yes",
        /// gives false.
        /// </summary>
        public static bool CheckSupportSetting()
        {
            string strProSetting = string.Empty;

            try
            {
                strProSetting = VconfUtil.GetStringField("db/ontv/support_setting", "strProSetting");
                if (strProSetting == "Yes")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Any non-empty stored token counts as available; because GetString returns empty on
        /// failure, a failed read gives false.
        /// </summary>
        public static bool CheckATokenAvailable()
        {
            string strAtoken;

            try
            {
                strAtoken = VconfUtil.GetString("db/comss/atoken");
                Log.Err("strAtoken: " + strAtoken);
                return strAtoken != string.Empty;
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
                return false;
            }


        }

        /// <summary>
        /// Both outputs are reset first, so callers always get defined values. Each field read
        /// parses the same key separately, and a read failure shows up as false or empty in the
        /// outputs.
        /// </summary>
        public static bool GetCityName(ref bool bAllLocSelected, ref string strCityName)
        {
            bAllLocSelected = false;
            strCityName = "";

            try
            {
                bAllLocSelected = VconfUtil.GetBoolField("db/menu/smarthub/setup_provider", "bAllLocSelected");
                strCityName = VconfUtil.GetStringField("db/menu/smarthub/setup_provider", "strCityName");
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
                return false;
            }

            Log.Err($"bAllLocSelected = {bAllLocSelected},strCityName = {strCityName}");
            return true;
        }

        /// <summary>
        /// The all-locations flag is enough on its own; otherwise a non-empty entered zipcode is
        /// needed. For example, flag true with zipcode "" gives true, and flag false with "12345"
        /// also gives true.
        /// </summary>
        public static bool CheckEnteredZipcode()
        {
            try
            {
                Log.Err("");

                string strEnteredZipcode = VconfUtil.GetString("db/provider_setup/entered_zipcode");
                bool bAllLocSelected = false;
                string strCityName = string.Empty;

                VconfUtil.GetCityName(ref bAllLocSelected, ref strCityName);
                if (bAllLocSelected)
                {
                    return true;
                }

                return strEnteredZipcode != string.Empty;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Uses reflection to copy each public field of the source's runtime type onto the
        /// destination. Properties and non-public fields are not copied, and reference-typed fields
        /// are shared rather than cloned. If DestObj lacks a declaring type of those fields,
        /// SetValue throws and the exception is logged, while fields copied earlier keep their new
        /// values.
        /// </summary>
        public static void ObjectCopy(object DestObj, object SrcObj)
        {
            try
            {
                Log.Start();

                if (DestObj == null || SrcObj == null)
                {
                    Log.Err("paramter is null.");
                    return;
                }

                System.Reflection.FieldInfo[] SrcObjFields = SrcObj.GetType().GetFields();
                if (0 != SrcObjFields.Length)
                {
                    foreach (System.Reflection.FieldInfo field in SrcObjFields)
                    {
                        field.SetValue(DestObj, field.GetValue(SrcObj));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }

            return;
        }

        /// <summary>
        /// Read-modify-write of one JSON field that keeps the other stored fields. An empty stored
        /// value produces an object holding only bSPLaunched. An unparseable one makes GetJObject
        /// return null, so the indexer throws and nothing is written.
        /// </summary>
        public static void SetSpRunningFlag(bool bIsRunning)
        {
            Log.Err($"{bIsRunning}: {bIsRunning}");

            try
            {
                JObject jVconfVal = VconfUtil.GetJObject("db/provider_setup/info");
                jVconfVal["bSPLaunched"] = bIsRunning;
                Tizen.TV.System.Vconf.SetString("db/provider_setup/info", jVconfVal.ToString());
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
        }

    }
}
