/*
 * Sends HTTP GET requests with device headers and a retry policy. GetSync encodes the query,
 * builds the URL with CreateURL, builds the request with the common and caller headers, and passes
 * it to ExecuteRetry. ExecuteRetry waits for the network and, optionally, for token availability
 * before calling SendHttpRequest. A new HttpClient is created and disposed for each send, and
 * failures end in a null response rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Tizen.TV.Network.Curl;
using CSServiceProvider.CommonUtil;

namespace CSServiceProvider
{
    class HttpUtil
    {
        /// <summary>
        /// With RETRY attempts spaced TIMESLEEP milliseconds apart, waiting is bounded to about 30
        /// seconds of delays; TIMEOUT is the limit for each request, in seconds.
        /// </summary>
        private static readonly int RETRY = 6;
        private static readonly int TIMESLEEP = 5_000;
        private static readonly int TIMEOUT = 30;

        private static HttpClient CreateHttpClient()
        {
            HttpClientHandler clientHandler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            HttpClient client = new HttpClient(clientHandler);
            client.Timeout = TimeSpan.FromSeconds(TIMEOUT);
            // Turns off the Expect: 100-continue handshake so a body is sent without waiting for
            // the server's interim reply.
            client.DefaultRequestHeaders.ExpectContinue = false;
            return client;
        }

        /// <summary>
        /// The header set is rebuilt for every request, so device values are read fresh each time.
        /// Dictionary.Add throws if two entries share a key, for example if a device getter returns
        /// a name that is already used.
        /// </summary>
        private static Dictionary<string, string> GetRequestCommonHeader()
        {
            IDictionary<string, string> header = new Dictionary<string, string>();
            header.Add("Accept", "application/json");
            header.Add("Cache-Control", "no-cache");
            header.Add("X-Vd-Caller", "org.tizen.wizard");
            header.Add(DeviceInfo.SmartTVClient());
            header.Add(DeviceInfo.AToken());
            header.Add(DeviceInfo.DUID());
            header.Add(DeviceInfo.LocalTime());
            return header as Dictionary<string, string>;
        }

        private static HttpRequestMessage CreateHttpRequest(HttpMethod method, Dictionary<string, string> header, string url)
        {
            HttpRequestMessage requestMessage = new HttpRequestMessage(method, url);

            //add common header
            foreach (var (key, value) in GetRequestCommonHeader())
            {
                requestMessage.Headers.Add(key, value);
            }

            //add other header
            if (header != null)
            {
                foreach (var (key, value) in header)
                {
                    requestMessage.Headers.Add(key, value);
                }
            }
            return requestMessage;
        }

        public static string CreateURL(string url, string strQuery)
        {
            Log.Info("CreateURL");
            // The empty second argument is passed as it is. A non-empty query is appended after
            // '&', so "a=1&b=2" gives the base URI followed by "&a=1&b=2".
            CurlManager.GetUri(url, "", out StringBuilder output);
            if (!String.IsNullOrEmpty(strQuery))
            {
                output.Append("&" + strQuery);
            }
            return output.ToString();
        }

        private static async Task<string> HandleResponse(HttpResponseMessage response)
        {
            var responseStr = await response?.Content?.ReadAsStringAsync();
            int returnCode = -1;
            if (response != null)
            {
                returnCode = Convert.ToInt32(response.StatusCode);
            }
            Log.Info("return : " + returnCode);
            Log.Info("responseStr : " + responseStr);
            return responseStr;
        }

        public static async Task<HttpResponseMessage> GetSync(string url, bool isCheckAtoken = true, Dictionary<string, string> header = null, Dictionary<string, string> query = null)
        {
            if (string.IsNullOrEmpty(url))
            {
                Log.Err("url is empty.");
                return null;
            }

            string strQuery = string.Empty;
            if (query != null)
            {
                // FormUrlEncodedContent produces application/x-www-form-urlencoded text, so {"q":
                // "a b"} becomes "q=a+b".
                using (FormUrlEncodedContent formUrlEncodedContent = new FormUrlEncodedContent(query))
                {
                    strQuery = await formUrlEncodedContent.ReadAsStringAsync();
                }
            }
            string requestUrl = CreateURL(url, strQuery);
            Log.Info("requestUrl : " + requestUrl);
            // The request is disposed when this block ends, after the retry loop has finished with
            // it.
            using (HttpRequestMessage requestMessage = CreateHttpRequest(HttpMethod.Get, header, requestUrl))
            {
                return await ExecuteRequestSync(HttpMethod.Get, requestMessage, isCheckAtoken);
            }
        }

        private static async Task<HttpResponseMessage> ExecuteRequestSync(HttpMethod method, HttpRequestMessage requestMessage, bool isCheckAtoken = true)
        {
            Log.Start();
            return await ExecuteRetry(method, requestMessage, isCheckAtoken);
        }

        private static async Task<HttpResponseMessage> ExecuteRetry(HttpMethod method, HttpRequestMessage requestMessage, bool isCheckAtoken = true)
        {
            Log.Start();
            for (int i = 0; i < RETRY; i++)
            {
                try
                {
                    // An attempt is skipped rather than sent while the network is down or, when
                    // isCheckAtoken is set, while the token is unavailable. The loop then waits
                    // and counts the attempt as used, and after six skipped or failed attempts the
                    // method returns null.
                    if (false == CommonUtil.CCommonUtil.IsNetworkEabled() || ( isCheckAtoken && VconfUtil.CheckATokenAvailable() == false))
                    {
                        Log.Err("Waiting to retry, Retry time : " + (i + 1));
                        await Task.Delay(TIMESLEEP);
                        continue;
                    }
                    // Returns the result of the send, null included, without further attempts;
                    // only exceptions from the readiness checks or the delay reach the catch
                    // below.
                    return await SendHttpRequest(method, requestMessage);
                }
                catch (Exception e)
                {
                    Log.All(e.ToString());
                    await Task.Delay(TIMESLEEP);
                }
            }
            return null;
        }

        private static async Task<HttpResponseMessage> SendHttpRequest(HttpMethod method, HttpRequestMessage requestMessage)
        {
            HttpClient httpClient = null;
            try
            {
                // Only header names are logged, not their values.
                foreach (var requestHeader in requestMessage.Headers)
                {
                    Log.Info("[" + requestHeader.Key + "]");
                }
                Log.Err("RequestUri: " + requestMessage.RequestUri);
                if (requestMessage.Content != null)
                    Log.All("Content :[" + await requestMessage.Content.ReadAsStringAsync() + "]");
                Log.Info("Method :[" + requestMessage.Method.ToString() + "]");
                httpClient = CreateHttpClient();
                // With the default completion option the body is buffered before SendAsync
                // completes, so the response stays readable after the client is disposed below.
                return await httpClient.SendAsync(requestMessage);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            finally
            {
                Log.Err("HTTP End");
                // The request and the client are disposed whether or not the send succeeded, so
                // the request cannot be sent again after this.
                requestMessage?.Dispose();
                requestMessage = null;
                httpClient?.Dispose();
            }
            return null;
        }
    }
}
