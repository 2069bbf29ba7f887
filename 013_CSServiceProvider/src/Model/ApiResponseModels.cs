/*
 * Data shapes for the service provider's JSON responses, read and written through Newtonsoft.Json
 * attributes. ResponseBase holds the fields every reply shares: a stat string, an Error object and
 * an HttpResult. ConfigurationResponse, LineupResponse and RegionListResponse extend it with their
 * own payloads. Region lists nest cities under each region.
 */
using CSSPTextResources.TextResources;
using System.Collections.Generic;
using static Tizen.TV.Service.Bnr.BnrServiceRequestStatus;

namespace CSServiceProvider.Model
{
    using Newtonsoft.Json;
    public class HttpResult
    {
        /// <summary>
        /// Starts at -1 and eHttp_OK, so these values stay until a caller assigns the real HTTP
        /// outcome.
        /// </summary>
        public long httpCode { set; get; } = -1;

        /// <summary>
        /// Unlike the other ResponseBase members, httpResult carries no JsonProperty attribute.
        /// </summary>
        public HttpStatus httpStatus { set; get; } = HttpStatus.eHttp_OK;
    }

    public class Error
    {
        [JsonProperty]
        public string desc { set; get; }

        /// <summary>
        /// These defaults hold whenever an Error is built without the JSON supplying code or msg.
        /// </summary>
        [JsonProperty]
        public string code { set; get; } = "1015401";

        [JsonProperty]
        public string msg { set; get; } = "Response error";
    }
    public class ResponseBase
    {
        /// <summary>
        /// success/failed
        /// </summary>
        [JsonProperty]
        public string stat { set; get; }

        [JsonProperty]
        public Error err { set; get; }

        public HttpResult httpResult { set; get; }
    }
    public class SpConfig
    {
        [JsonProperty]
        public bool all_lineups_queryable = false;

        [JsonProperty]
        public string sp_type;

        [JsonProperty]
        public string sample_zipcode;

        [JsonProperty]
        public string service_list;

        [JsonProperty]
        public string default_guide;
    }
    public class ConfigurationResponse : ResponseBase
    {
        [JsonProperty("sp_supported")]
        public bool sp_supported { set; get; }

        [JsonProperty]
        public SpConfig sp_config { set; get; }
    }

    public class LineupInfor
    {
        /// <summary>
        /// Each attribute maps a JSON key to a property with an str_ prefix, so the C# names differ
        /// from the wire names.
        /// </summary>
        [JsonProperty("mso_id")]
        public string str_mso_id { get; set; }

        [JsonProperty("mso_name")]
        public string str_mso_name { get; set; }

        [JsonProperty("lineup_id")]
        public string str_lineup_id { get; set; }

        [JsonProperty("lineup_name")]
        public string str_lineup_name { get; set; }

        [JsonProperty("device_type")]
        public string str_device_type { get; set; }

        [JsonProperty("mbr_name")]
        public string str_mbr_name { get; set; }
    }

    public class LineupResponse : ResponseBase
    {
        [JsonProperty]
        public List<LineupInfor> lineupList { get; set; }
    }
    public class CityInfor
    {
        [JsonProperty]
        public string zipcode { get; set; }

        [JsonProperty]
        public string name { get; set; }
    }

    public class RegionInfor
    {
        [JsonProperty]
        public string name { get; set; }

        /// <summary>
        /// The JSON key "children" fills cityList, which gives each region its own list of zipcode
        /// and name pairs.
        /// </summary>
        [JsonProperty("children")]
        public List<CityInfor> cityList { get; set; }
    }

    public class RegionListResponse : ResponseBase
    {
        [JsonProperty]
        public List<RegionInfor> regionList { get; set; }
    }
}
