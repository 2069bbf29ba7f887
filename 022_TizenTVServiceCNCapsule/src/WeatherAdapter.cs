/*
 * Fetches weather data for a location from a host read from vconf and reports the outcome as a
 * ResponseType. RequestWeatherData refreshes the access token, lets GetWeahterUrl build the signed
 * URL and set the timestamp and local time fields, sends those as headers on a GET, then unzips
 * and parses the body into JWeatherData. The request state lives in instance fields of the one
 * shared instance, so each call overwrites the previous call's values.
 */
using System;
using System.Security.Cryptography;
using System.Web;
using System.Text;
using System.Net;
using System.IO;
using System.IO.Compression;
using Tizen.TV.System;

namespace Tizen.TV.Service.CNCapsule
{
    class WeatherAdapter
    {
        public static readonly WeatherAdapter Instance = new WeatherAdapter();
        /// <summary>
        /// Reads the host and the psid key once; strDuid is filled from psid, and later changes to
        /// either key are not seen.
        /// </summary>
        private WeatherAdapter()
        {
            strDuid = Vconf.GetString( "db/adagent/psid");
            strHost = Vconf.GetString( "rtc/db/comss/gpmurl/ciel" );
        }

        private string strUrl { get; set; }
        private string strDuid { get; set; } 
        private string strAtoken { get; set; } 
        private string strHost { get; set; } 
        private string strLocalTime { get; set; }
        private string strTimeStamp { get; set; }
        private string strSig { get; set; }
        private readonly string ACCESSID = "YOUR_SERVICE_ID";
        private readonly string SECKEY = "YOUR_SECRET_KEY";

        public enum ResponseType
        {
            SUCCESS = 0,
            BAD_REQUEST = 1,
            LOCALTION_NEEDED = 2,
            ERROR = 3
        }

        public LitJson.JsonData JWeatherData { get; set; }
        public ResponseType RequestWeatherData(string location)
        {
            strAtoken = Vconf.GetString("db/comss/atoken");
            // Reset first, so after a failed request callers see an empty object rather than the
            // previous result.
            JWeatherData = new LitJson.JsonData();
            // Must run before the headers are set, since it fills strUrl, strTimeStamp and
            // strLocalTime.
            GetWeahterUrl(location);

            HttpWebRequest request = WebRequest.CreateHttp(strUrl);
            request.Method = "GET";
            // Timeout is in milliseconds, so 3000 is three seconds.
            request.Timeout = 3000;
            request.Accept = "application/json";
            request.Headers["Content-Type"] = "application/json";
            request.Headers["Cache-Control"] = "no-cache";
            request.Headers["Accept-Encoding"] = "gzip, deflate";
            request.Headers["smarttvclient"] = "smarttvclient";
            request.Headers["timestamp"] = strTimeStamp;
            request.Headers["localtime"] = strLocalTime;
            request.Headers["duid"] = strDuid;
            request.Headers["atoken"] = strAtoken;
            request.Headers["X-Vd-Caller"]="com.quavilor.tv.cnvoice-assistant";
            try
            {
                using WebResponse response = request.GetResponse();
                using Stream stream = response.GetResponseStream();
                using GZipStream serverInputGZIPStream = new GZipStream(stream, CompressionMode.Decompress);
                using StreamReader reader = new StreamReader(serverInputGZIPStream);
                // The body is always read through gzip; a body not in gzip format makes the read
                // throw, and the last catch returns ERROR.
                string responseData = reader.ReadToEnd();
                JWeatherData = LitJson.JsonMapper.ToObject(responseData);
            }catch(WebException ex)
            {
                Logger.Log(ex.ToString());
                using HttpWebResponse errorResponse = (HttpWebResponse)ex.Response;
                // A WebException without a response, such as a timeout or a failed connection,
                // leaves nothing to parse.
                if (errorResponse == null)
                {
                    Logger.Log("");
                    return ResponseType.ERROR;
                }
                using GZipStream serverInputGZIPStream = new GZipStream(errorResponse.GetResponseStream(), CompressionMode.Decompress);
                using StreamReader reader = new StreamReader(serverInputGZIPStream);
                try
                {
                    string result = reader.ReadToEnd();
                    LitJson.JsonData errorObject = LitJson.JsonMapper.ToObject(result);
                    // This one error code is checked before the status code, so a 400 carrying it
                    // still yields ERROR rather than BAD_REQUEST. An err object with no code
                    // throws here and is caught below.
                    if(errorObject != null && errorObject.ContainsKey("rsp") 
                        && errorObject["rsp"].ContainsKey("err") 
                        && ("1675207" == errorObject["rsp"]["err"]["code"].ToString()))
                    {
                        Logger.Log("server get default location error");
                        return ResponseType.ERROR;
                    }

                    if(errorResponse.StatusCode == HttpStatusCode.BadRequest)
                    {
                        return ResponseType.BAD_REQUEST;
                    }
                    
                    return ResponseType.ERROR;
                }
                catch(Exception e)
                {
                    Logger.Log(e.ToString());
                    return ResponseType.ERROR;
                }
            }catch(Exception e)
            {
                Logger.Log(e.ToString());
                return ResponseType.ERROR;
            }

            // Reached only after the body was read and parsed without an exception.
            return ResponseType.SUCCESS;
        }

        /// <summary>
        /// Formats each of the 16 digest bytes as two lowercase hex digits, giving a 32-character
        /// string; byte 0x0A becomes "0a".
        /// </summary>
        private string GetMd5Hash(string input)
        {
            byte[] data = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();
            for(int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }

        private void GetWeahterUrl(string location)
        {
            //URL
            strUrl = strHost + "/ciel/voice/v3/weather?serviceid=" + ACCESSID + "&action=retrieve&vdlangcode=zh_CN&countrycode=CN";
            DateTime dt = DateTime.Now;
            strLocalTime = dt.ToString("yyyy-MM-dd");
            // Built from the same instant as strLocalTime; DateTimeOffset applies the local
            // offset, so the seconds are counted from the Unix epoch in UTC.
            strTimeStamp = new DateTimeOffset(dt).ToUnixTimeSeconds().ToString();
            // The signature covers only the timestamp followed by SECKEY, not the location.
            strSig = GetMd5Hash(strTimeStamp+SECKEY);
            // Only the location is URL-encoded; UrlEncode turns "New York" into "New+York".
            strUrl = strUrl + "&sig=" + strSig + "&location_name=" + HttpUtility.UrlEncode(location);
        }
    }
}
