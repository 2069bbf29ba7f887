/*
 * Fetches the list of search domains for the current country and language from the search server
 * through the REST utility plug-in. The request is sent asynchronously. OnDomainsReceived hands
 * the array to DomainCollection.CacheDomains only when one is present.
 */
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Asks the search server which domains (movies, apps ...) it searches in this country; the list is cached
    /// by DomainCollection, which makes the keyword field's hint of it.
    /// </summary>
    public static class DomainAPI
    {
        /// <summary>
        /// A relative path; the query string is appended to it at the "query" line.
        /// </summary>
        private const string DOMAINS_API = "searchall/service/v7/domains";

        public static void GetSearchDomains()
        {
            IUtilityPlugInBase plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn(
                CommonDefine.RestPlugin.Package,
                CommonDefine.RestPlugin.AppId,
                CommonDefine.RestPlugin.DllPath,
                CommonDefine.RestPlugin.DllName,
                CommonDefine.RestPlugin.ClassName);
            if (plugin == null)
            {
                // Without the plug-in nothing is sent, and the cache keeps what it had.
                return;
            }
            // Init, then the Country header, then the request, all go to this one plug-in object
            // in that order.
            plugin.CallAPI("Init", null);
            plugin.CallAPI("SetHeader", "Country", SystemSettingsWrapper.Instance.GetCountrycode());
            // The parameter constants sit directly before their values, with "&" between the pairs
            // and nothing escaped; with country "US" and language "en-US" the query is DOMAINS_API
            // + "?" + Country + "US" + "&" + Lang + "en-US".
            string query = DOMAINS_API + "?" + CommonDefine.Param.Parameter.Country + SystemSettingsWrapper.Instance.GetCountrycode()
                + "&" + CommonDefine.Param.Parameter.Lang + SystemSettingsWrapper.Instance.GetLanguage();
            plugin.CallAPI("SendRequestAsyncWithoutResponseLog", query, CommonDefine.Server.GET, new UIPlugInEventHandler(OnDomainsReceived));
        }

        private static void OnDomainsReceived(object sender, object obj)
        {
            SafeJsonElement reply = SafeJsonElement.Parse(obj?.ToString());
            // Any missing level of data.rsp.domains gives null through ?., and only an array is
            // cached.
            SafeJsonElement domains = reply?["data"]?["rsp"]?["domains"];
            if (domains != null && domains.IsArray)
            {
                DomainCollection.CacheDomains(domains);
            }
        }
    }
}
