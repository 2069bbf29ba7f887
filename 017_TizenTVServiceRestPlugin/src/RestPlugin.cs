/*
 * Sends HTTP GET, POST or PUT requests for a plugin host and turns each reply into a JSON object
 * holding status, data, headers, request id and final URL. Callers first set shared state: timeout
 * and attempt count, extra headers, a JSON body, and whether standard Smart TV headers are added.
 * Every later request reads that state, because all send methods share one HttpClient, one headers
 * dictionary and one body field. Each public send method makes a request id and calls
 * SendHttpRequestAsync; sync variants block for its string, async variants return the id and
 * deliver the JSON through the callback.
 */
using System;
using System.Net.Http;
using System.Net;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Newtonsoft.Json.Linq;
using Tizen.TV.System;

using Tizen.TV.Service.RestPlugin;

namespace Tizen.TV.Service.RestPlugin
{
    /// <summary>
    /// One instance holds state that every request reads while it is built, so header or body
    /// changes made between calls affect requests that are still in progress.
    /// </summary>
    public class RestPlugin : UtilityPlugIn
    {
        /// <summary>
        /// Built once in the constructor over the shared handler; Init and SetTimeout change its
        /// Timeout.
        /// </summary>
        private HttpClient httpClient;
        /// <summary>
        /// Decompressing gzip and deflate here matches the Accept-Encoding header that
        /// SetSmartTVHeaders adds, so response content is read already decompressed.
        /// </summary>
        private HttpClientHandler handler = new HttpClientHandler()
        {
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
        };
        /// <summary>
        /// Sent as UTF-8 application/json content on every request, GET included; ClearBody resets
        /// it to an empty string.
        /// </summary>
        public string body;

        /// <summary>
        /// Total attempts per request, not extra retries: with 3, the loop runs retry 0, 1 and 2 at
        /// most.
        /// </summary>
        public int retryCount = 3;
        /// <summary>
        /// Milliseconds, used only as HttpClient.Timeout; there is no wait between attempts, so
        /// 30000 with 3 attempts allows up to about 90 seconds in all.
        /// </summary>
        public int retryInterval = 30000;

        private bool bSmartTVHeader = true;

        /// <summary>
        /// Copied onto every request; the default string comparer is case-sensitive, so "accept"
        /// and "Accept" would be two separate entries.
        /// </summary>
        public Dictionary<string, string> headers;

        public RestPlugin()
        {
            PluginLogger.I("");

            httpClient = new HttpClient(handler);
            headers = new Dictionary<string, string>();

            PluginLogger.I("End");
        }

        ~RestPlugin()
        {

        }


        /// <summary>
        /// Setting HttpClient.Timeout after the client has sent a request throws
        /// InvalidOperationException; the catch logs it, and the header and body clearing after it
        /// is then skipped.
        /// </summary>
        public void Init()
        {

            PluginLogger.I("SAFCommonPlugin version: 4.24.01221");
            try
            {
                retryCount = 3;
                retryInterval = 30000;

                httpClient.Timeout = TimeSpan.FromMilliseconds(retryInterval);
                bSmartTVHeader = true;

                ClearHeader();
                ClearBody();

            }
            catch (Exception e)
            {
                PluginLogger.E("Exception: " + e.Message);
            }

            PluginLogger.I("Rest - init - End");
        }

        /// <summary>
        /// A retry of 0 or less means the loop never runs, so no request is sent and the caller
        /// gets the status 22 error object.
        /// </summary>
        public void SetTimeout(int interval, int retry)
        {
            try
            {
                retryCount = retry;
                retryInterval = interval;

                httpClient.Timeout = TimeSpan.FromMilliseconds(retryInterval);
            }
            catch (Exception e)
            {
                PluginLogger.E("Exception: " + e.Message);
            }
        }

        public void SetSmartTVHeader(bool isUse)
        {
            bSmartTVHeader = isUse;
        }


        /// <summary>
        /// Adds the key or overwrites its value; a null key makes Dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public void SetHeader(String key, String value)
        {
            if (headers.ContainsKey(key))
            {
                headers[key] = value;
            }
            else
            {
                headers.Add(key, value);
            }
        }

        public void ClearHeader()
        {
            headers.Clear();
        }

        public void SetBody(String value)
        {
            body = value;
        }

        public void ClearBody()
        {
            body = "";
        }

        /// <summary>
        /// Blocks the caller on .Result until every attempt is done; no callback is passed, so only
        /// the returned JSON string carries the reply.
        /// </summary>
        public string SendRequestSync(string url, String type)
        {
            PluginLogger.I("SendRequestSync");

            string reqID = GetReqID();
            PluginLogger.I("reqID :" + reqID);

            bool printFullLog = true;
            return SendHttpRequestAsync(reqID, url, type, null, printFullLog).Result;
        }

        public string SendRequestSyncWithoutResponseLog(string url, String type)
        {
            PluginLogger.I("SendRequestSyncWithoutResponseLog");

            string reqID = GetReqID();
            PluginLogger.I("reqID :" + reqID);

            bool printFullLog = false;
            return SendHttpRequestAsync(reqID, url, type, null, printFullLog).Result;
        }

        /// <summary>
        /// Starts the request without awaiting it and returns the id at once, so the caller can
        /// match it to the "id" field in the callback payload.
        /// </summary>
        public string SendRequestAsync(string url, string type, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("SendRequestAsync");

            string reqID = GetReqID();
            PluginLogger.I("reqID :" + reqID);

            bool printFullLog = true;
            SendHttpRequestAsync(reqID, url, type, callback, printFullLog);

            return reqID;
        }
        public string SendRequestAsyncWithoutResponseLog(string url, string type, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("SendRequestAsyncWithoutResponseLog");

            string reqID = GetReqID();
            PluginLogger.I("reqID :" + reqID);

            bool printFullLog = false;
            SendHttpRequestAsync(reqID, url, type, callback, printFullLog);

            return reqID;
        }
        /// <summary>
        /// Passes isUsingParsing false, so "data" holds the raw response string even when it is
        /// valid JSON.
        /// </summary>
        public string SendRequestAsyncWithoutResponseLogAndResponseParsing(string url, string type, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("SendRequestAsyncWithoutResponseLogAndParsing");

            string reqID = GetReqID();
            PluginLogger.I("reqID :" + reqID);

            bool printFullLog = false;
            SendHttpRequestAsync(reqID, url, type, callback, printFullLog, false);

            return reqID;
        }

       

        /// <summary>
        /// Builds the URL and message again on every attempt. A 401 reply leads to another attempt,
        /// any other reply ends the loop, and an exception is logged before the next attempt starts
        /// immediately.
        /// </summary>
        private async Task<String> SendHttpRequestAsync(string reqID, string url, string type, UIPlugInEventHandler callback = null, bool printFullLog = true, bool isUsingParsing = true)
        {
            PluginLogger.I("type: " + type + ", url : " + url);
            HttpRequestMessage reqMsg = null;
            Uri uri;

            HttpResponseMessage response = null;
            string result = String.Empty;
            JObject jResult = new JObject();

            // Set only when no response was received at all; it changes how the callback is
            // invoked below.
            bool bIsBadRequest = false;

            // If an attempt throws after an earlier 401, response still holds that 401 reply and
            // it is what gets reported.
            for (int retry = 0; retry < retryCount; retry++)
            {
                PluginLogger.E($"retry: {retry}, retryCount : {retryCount}");
                try
                {
                    if (bSmartTVHeader)
                    {
                        // Taken around SetSmartTVHeaders so that another request copying headers
                        // under the same lock never sees the dictionary change mid-enumeration.
                        lock (headers)
                        {
                            SetSmartTVHeaders();
                        }
                    }

                    // url is changed in place, and the change carries into later attempts and into
                    // "requrl". Both tag helpers skip appending when their tag is already present,
                    // so retries do not duplicate it.
                    AddVDVendorCode(ref url);

                    // Absolute URLs are used as given and get no target group tag.
                    if (url.StartsWith("http://") || url.StartsWith("https://"))
                    {
                        uri = new Uri(url);
                        PluginLogger.I("url with domain : " + url);
                    }
                    else
                    {
                        AddTargetGroupTag(ref url);
                        string domain = GetRequestDomain(url);
                        if (url.StartsWith("/", true, global::System.Globalization.CultureInfo.InvariantCulture) || domain.EndsWith("/", true, global::System.Globalization.CultureInfo.InvariantCulture))
                        {
                            uri = new Uri(domain + url);
                            PluginLogger.I("url with domain : " + domain + url);
                        }
                        else
                        {
                            uri = new Uri(domain + "/" + url);
                            PluginLogger.I("url with domain : " + domain + "/" + url);
                        }
                    }

                    // Method names match exactly, so "get" or "DELETE" throws on every attempt and
                    // the call ends with the status 22 result.
                    switch (type)
                    {
                        case "GET":
                            reqMsg = new HttpRequestMessage(HttpMethod.Get, uri);
                            break;
                        case "POST":
                            reqMsg = new HttpRequestMessage(HttpMethod.Post, uri);
                            break;
                        case "PUT":
                            reqMsg = new HttpRequestMessage(HttpMethod.Put, uri);
                            break;
                        default:
                            throw new Exception("Not support method type : " + type.ToString());
                    }

                    if (headers != null)
                    {
                        lock (headers)
                        foreach (var header in headers)
                        {
                            // The AToken value is masked in the log; every other header value is
                            // written out in full.
                            PluginLogger.I($"header [{header.Key} : {(header.Key == "AToken" ? "***" : header.Value)}]");

                            // Content headers such as Content-Type are rejected by request
                            // headers, so TryAddWithoutValidation returns false and they are only
                            // logged.
                            bool ret = reqMsg.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            PluginLogger.I("ret = " + ret.ToString());
                        }
                    }

                    reqMsg.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
                    PluginLogger.I("Call SendAsync start");
                    // ConfigureAwait(false) lets the rest of the method, including the callback on
                    // the normal path, run on a thread-pool thread rather than the caller's.
                    response = await httpClient.SendAsync(reqMsg).ConfigureAwait(false);
                    PluginLogger.I("Call SendAsync end");

                    if (response != null)
                    {
                        PluginLogger.I($"status code : {response.StatusCode}");
                        PluginLogger.I("Call ReadAsStringAsync start");

                        // A 304 reply carries no body, so result keeps whatever value it already
                        // had.
                        if (response.StatusCode != HttpStatusCode.NotModified)
                        {
                            try
                            {
                                PluginLogger.I("use ori way to get response data");
                                result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            }
                            catch (Exception e)
                            {
                                // ReadAsStringAsync can throw when the response declares a charset
                                // it cannot decode; the body is then read again as a stream and
                                // decoded as UTF-8.
                                PluginLogger.E("use new way to get response data(for CN encodeing issue), ex message : " + e.Message);
                                var resultStream = response.Content.ReadAsStreamAsync().Result;
                                if (resultStream != null)
                                {
                                    using (var reader = new StreamReader(resultStream, Encoding.UTF8))
                                    {
                                        result = reader.ReadToEnd();
                                    }
                                }
                            }
                        }

                        PluginLogger.I("Call ReadAsStringAsync end");

                        // The error code is recorded and the next attempt starts. On the last
                        // attempt the loop simply ends, and the 401 is reported as status 401.
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            SetAtokenErrorCode(result);
                            continue;
                        }

                        // Any other status, including 4xx and 5xx, ends the attempts and is
                        // reported as received.
                        break;
                    }
                }
                catch (Exception e)
                {
                    // Timeouts, network errors, bad URIs and unsupported methods all land here;
                    // only the request message is disposed before the next attempt.
                    PluginLogger.E("Exception:" + e.ToString());

                    if (reqMsg != null)
                    {
                        reqMsg.Dispose();
                        reqMsg = null;
                    }
                }
            }

            if (response != null)
            {
                // Numeric status, for example 200 or 401.
                jResult.Add("status", (int)response.StatusCode);

                // "data" is left out entirely when the body is empty or was not read.
                if (!String.IsNullOrEmpty(result))
                {
                    // With parsing on, the body should be a JSON object; an array or plain text
                    // is logged and passed on as the raw string.
                    if(isUsingParsing)
                    {
                        try
                        {
                            jResult.Add("data", JObject.Parse(result));
                        }
                        catch (Exception e)
                        {
                            PluginLogger.E("parse exception : " + e.Message);
                            jResult.Add("data", result);
                        }
                    }
                    else
                        jResult.Add("data", result);
                }

                // A local object that shadows the headers field. Only the first value of each
                // response header is kept, and content headers such as Content-Type live on
                // response.Content and are not included.
                JObject headers = new JObject();
                try
                {
                    foreach (var header in response.Headers)
                    {
                        PluginLogger.I("key : " + header.Key);
                        foreach (var h in header.Value)
                        {
                            PluginLogger.I("value : " + h);
                            headers.Add(header.Key, h);
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    PluginLogger.E("e.Message = " + e.Message);
                }
                jResult.Add("headers", headers);

            }
            else
            {
                PluginLogger.E("RESPONSE ERROR");
                // A fixed status used when no response arrived. "data" follows the rsp/err/code
                // layout that SetAtokenErrorCode reads from server replies.
                jResult.Add("status", 22);
                JObject data = new JObject(
                                new JProperty("rsp",
                                 new JObject(
                                    new JProperty("stat", "fail"),
                                    new JProperty("err",
                                     new JObject(
                                        new JProperty("code", 22),
                                        new JProperty("msg", "Error happened during request.")))))
                        );
                
                jResult.Add("data", data);

                bIsBadRequest = true;

                PluginLogger.I(jResult.ToString());
            }

            jResult.Add("id", reqID);
            // This is the URL after tags were appended; for relative paths it does not include the
            // domain.
            jResult.Add("requrl", url);
            
            if(response != null)
            {
                // Disposed only after the status, body and headers have been copied into jResult.
                response.Dispose();
            }

            if (reqMsg != null)
            {
				reqMsg.Dispose();
                reqMsg = null;
            }

			if (printFullLog)
			{
                PluginLogger.All(jResult.ToString());
            }

            // because cpp thread and dotnet task issue
            if (bIsBadRequest)
            {
                PluginLogger.E("is bad request, send callback in task");

                // The callback runs on a thread-pool task after a 100 ms sleep, and this method
                // awaits that task, so sync callers get the string only after the callback has
                // run.
                await Task.Run(() =>
                {
                    Thread.Sleep(100);
                    PluginLogger.I("invoke callback in task");
                    callback?.Invoke(this, jResult);
                }).ConfigureAwait(false);
            }
            else
            {
                PluginLogger.E("invoke callback");
                // On the normal path the callback is invoked directly on the thread that resumed
                // after the awaits above.
                callback?.Invoke(this, jResult);
            }

            return jResult.ToString();
        }

        /// <summary>
        /// Overwrites the entries on every call, so LocalTime and AToken are fresh for each
        /// attempt. The entries stay in the dictionary, and still go out after
        /// SetSmartTVHeader(false), until ClearHeader runs.
        /// </summary>
        private void SetSmartTVHeaders()
        {
            try
            {
                PluginLogger.I("SetSmartTVHeaders");
                SetHeader("Accept", "application/json");
                SetHeader("Cache-Control", "no-cache");
                SetHeader("Accept-Encoding", "gzip, deflate");

                // DateTime.Now is local time, so %K adds its offset, for example
                // "...T14:05:09+09:00".
                SetHeader("LocalTime", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss%K"));

                // An exception from any Vconf read jumps to the catch, and the headers after it
                // are not set for this attempt.
                SetHeader("AToken", Vconf.GetString("db/comss/atoken"));
                SetHeader("duid", Vconf.GetString("db/comss/duid"));

                SetHeader("SmartTVClient", GetSmartTVClient());
            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }
        }

        /// <summary>
        /// Produces "OTN-FW/&lt;sw version&gt;+T-INFOLINK/&lt;infolink version&gt;". If the second
        /// read throws, the partial string built so far is returned.
        /// </summary>
        private String GetSmartTVClient()
        {
            string SmartTVClient = "";
            try
            {
                string swVersion = Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.SWVersion);
                PluginLogger.I("swVersion" + swVersion);
                SmartTVClient += "OTN-FW/" + swVersion;

                string infolinkVersion = Vconf.GetString("db/comss/infolinkversion");
                SmartTVClient += "+T-INFOLINK/" + infolinkVersion;

            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }
            return SmartTVClient;

        }

        /// <summary>
        /// Uses the first path segment as a Vconf key suffix: "/abc/x" and "abc/x" both give "abc".
        /// On an exception the domain stays an empty string.
        /// </summary>
        private String GetRequestDomain(String resourcePath)
        {
            PluginLogger.I("resourcePath :" + resourcePath);
            string domain = "";

            try
            {
                string[] arrayKeys = resourcePath.Split('/');

                foreach (string key in arrayKeys)
                {
                    PluginLogger.I("KeyArray :" + key);
                }

                string keyValue = "";
                if (resourcePath.StartsWith("/", true, global::System.Globalization.CultureInfo.InvariantCulture))
                {
                    keyValue = arrayKeys[1];
                }
                else
                {
                    keyValue = arrayKeys[0];
                }

                PluginLogger.I("keyValue :" + keyValue);
                domain = Vconf.GetString("rtc/db/comss/gpmurl/" + keyValue);
            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }

            PluginLogger.I("[REST] Request Domain:" + domain);
            return domain;
        }

        /// <summary>
        /// Joins a random number from 100 to 998, the UTC tick count and a second random number,
        /// for example "123" + ticks + "456".
        /// </summary>
        private string GetReqID()
        {
            string reqID = "";

            DateTime today = DateTime.Now;
            today = today.ToUniversalTime();

            long totalTicks = today.Ticks;

            Random rand = new Random();
            int randValue1 = rand.Next(100, 999);
            int randValue2 = rand.Next(100, 999);

            reqID = randValue1.ToString() + totalTicks + randValue2.ToString();

            PluginLogger.I("reqID :" + reqID);
            return reqID;
        }

        /// <summary>
        /// Reads rsp.err.code from a 401 body and drops its first three characters, so "XYZ4103"
        /// becomes "4103". Bodies that are not JSON, or codes shorter than three characters, throw
        /// and are logged.
        /// </summary>
        private void SetAtokenErrorCode(string result)
        {
            try
            {
                JObject jsonResult = JObject.Parse(result);
                if (jsonResult != null)
                {
                    if (jsonResult["rsp"] != null)
                    {
                        if (jsonResult["rsp"]["err"] != null)
                        {
                            if (jsonResult["rsp"]["err"]["code"] != null)
                            {
                                string errorCode = jsonResult["rsp"]["err"]["code"].ToString();

                                PluginLogger.I("errorCode = " + errorCode);

                                errorCode = errorCode.Substring(3);

                                // Only these two codes are stored; any other 401 code leaves the
                                // Vconf value unchanged.
                                if (errorCode.Equals("4103") || errorCode.Equals("4104"))
                                {
                                    PluginLogger.I("set atoken state");
                                    Vconf.SetString("db/volt/rest/atoken_state", errorCode);

                                }

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }
        }


        /// <summary>
        /// Looks up a tag by the first path segment, the same way GetRequestDomain does, and
        /// appends it with "&amp;" whether or not the URL already has a "?".
        /// </summary>
        private void AddTargetGroupTag(ref string url)
        {
            try
            {
                string[] arrayKeys = url.Split('/');

                foreach (string key in arrayKeys)
                {
                    PluginLogger.I("KeyArray :" + key);
                }

                string keyValue = "";
                if (url.StartsWith("/", true, global::System.Globalization.CultureInfo.InvariantCulture))
                {
                    keyValue = arrayKeys[1];
                }
                else
                {
                    keyValue = arrayKeys[0];
                }

                PluginLogger.I("keyValue :" + keyValue);
                String groupTag = Vconf.GetString("rtc/db/comss/targetgrouptag/" + keyValue);
                PluginLogger.I("groupTag :" + groupTag);

                if (!String.IsNullOrEmpty(groupTag) && !url.Contains("&targetgrouptag="))
                {
                    url += "&targetgrouptag=" + groupTag;
                }

            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }
        }

        /// <summary>
        /// Applies to absolute and relative URLs alike. The Contains check matches "vdvendorcode"
        /// anywhere in the URL, so a URL that already holds that text gets no second copy.
        /// </summary>
        private void AddVDVendorCode(ref string url)
        {
            try
            {
                string manufacturer = Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");

                PluginLogger.I("manufacturer :" + manufacturer);

                if (!String.IsNullOrEmpty(manufacturer) && !url.Contains("vdvendorcode"))
                {
                    url += "&vdvendorcode=" + manufacturer;
                }
            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }

        }
    }
}
