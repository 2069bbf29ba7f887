/*
 * Gathers device values used as request headers and for locale. The CurlManager-backed getters
 * each return a pair whose key is the first out string and whose value is the second. LocalTime
 * builds its pair from the clock, and LangCode and GetModelName return plain strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Network.Curl;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace CSServiceProvider
{
    internal class DeviceInfo
    {
        public static KeyValuePair<string, string> SmartTVClient()
        {
            CurlManager.GetSmartTVClient(out StringBuilder output, out StringBuilder keyOut);
            // The first out builder becomes the pair's Key and the second its Value; HttpUtil adds
            // these pairs directly as header name and header value.
            return new KeyValuePair<string, string>(output.ToString(), keyOut.ToString());
        }
        public static KeyValuePair<string, string> AToken()
        {
            CurlManager.GetATokenValue(out StringBuilder output, out StringBuilder keyOut);
            return new KeyValuePair<string, string>(output.ToString(), keyOut.ToString());
        }
        public static KeyValuePair<string, string> FirmwareVersion()
        {
            CurlManager.GetFirmwareVersion(out StringBuilder output, out StringBuilder keyOut);
            return new KeyValuePair<string, string>(output.ToString(), keyOut.ToString());
        }
        public static KeyValuePair<string, string> DUID()
        {
            CurlManager.GetDUIDValue(out StringBuilder output, out StringBuilder keyOut);
            return new KeyValuePair<string, string>(output.ToString(), keyOut.ToString());
        }
        public static KeyValuePair<string, string> LocalTime()
        {
            // The literal T separates the date from the time, and zzz appends the local UTC offset
            // in a form such as +09:00.
            string dateTimeFormat = "yyyy-MM-ddTHH:mm:sszzz";
            string timeValue;
            DateTime now = DateTime.Now;
            now = now.ToLocalTime();
            timeValue = now.ToString(dateTimeFormat);
            return new KeyValuePair<string, string>("LocalTime", timeValue);
        }
        public static string LangCode()
        {
            StringBuilder output;
            CurlManager.GetLangCodeQuery(out output);
            // Expects exactly one '=' in the query, so "lang=en" yields "en"; a string with no '='
            // or with two of them gives an empty result and an error log.
            string[] ret = output.ToString().Split("=");
            if (ret.Length == 2)
                return ret[1];
            else
            {
                Log.Err("Failed to get LangCode");
                return "";
            }
        }
        public static string GetModelName()
        {
            return Config.system_info.GetString(Config.SystemInfoKeye.Build_Model_Name);
        }
    }
}
