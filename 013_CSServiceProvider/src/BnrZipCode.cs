/*
 * Newtonsoft-mapped data classes in which each JsonProperty names the JSON key; BnrRestoreData
 * nests BnrZipCode, BnrSource and MsoData under zipcode, source and mso. Every member has a
 * default, so a newly built object serializes with empty strings, -1 numbers and non-null nested
 * objects.
 */
namespace CSServiceProvider
{
	public class BnrZipCode
	{
		public BnrZipCode()
		{

		}

		[Newtonsoft.Json.JsonProperty("zipcode")]
		public string zipcode { get; set; } = string.Empty;

		[Newtonsoft.Json.JsonProperty("cityname")]
		public string cityname { get; set; } = string.Empty;
	}

    public class BnrSource
    {
		public BnrSource()
        {

        }

        /// <summary>
        /// -1 marks a value not set. When the JSON lacks the key, -1 is kept, because the
        /// initializer runs at construction, before Newtonsoft fills in the keys that are present.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("etvsource")]
        public int etvsource { get; set; } = -1;

        [Newtonsoft.Json.JsonProperty("etvsourcetype")]
        public int etvsourcetype { get; set; } = -1;

        [Newtonsoft.Json.JsonProperty("antennamode")]
        public int antennamode { get; set; } = -1;

        [Newtonsoft.Json.JsonProperty("servicemode")]
        public int servicemode { get; set; } = -1;
    }

    public class MsoData
    {
        /// <summary>
        /// Public fields rather than properties; JsonProperty maps them the same way.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string id = string.Empty;

        [Newtonsoft.Json.JsonProperty("name")]
        public string name = string.Empty;

        [Newtonsoft.Json.JsonProperty("type")]
        public string type = string.Empty;
    }

    public class BnrRestoreData
    {
		/// <summary>
		/// Has no JsonProperty, but as a public field Newtonsoft still serializes it by default
		/// under its own name.
		/// </summary>
		public bool bAllLocSelected = false;

        [Newtonsoft.Json.JsonProperty("headend")]
        public string strHeadend { get; set; } = string.Empty;

        [Newtonsoft.Json.JsonProperty("countrycode")]
        public string strCountryCode { get; set; } = string.Empty;

        [Newtonsoft.Json.JsonProperty("zipcode")]
        public BnrZipCode zipcode { get; set; } = new BnrZipCode();

        [Newtonsoft.Json.JsonProperty("source")]
        public BnrSource source { get; set; } = new BnrSource();

        [Newtonsoft.Json.JsonProperty("devicetype")]
        public string strDeviceType { get; set; } = string.Empty;

        [Newtonsoft.Json.JsonProperty("mso")]
        public MsoData mso { get; set; } = new MsoData();

        [Newtonsoft.Json.JsonProperty("mbrname")]
        public string strMbrName { get; set; } = string.Empty;

        [Newtonsoft.Json.JsonProperty("lineupid")]
        public string strLineUpID { get; set; } = string.Empty;

        [Newtonsoft.Json.JsonProperty("providername")]
        public string strProviderName { get; set; } = string.Empty;

        [Newtonsoft.Json.JsonProperty("guideact")]
        public string strGuideAct { get; set; } = string.Empty;
    }
}
