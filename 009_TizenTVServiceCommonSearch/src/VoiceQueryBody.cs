#pragma warning disable 649


namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A VoiceQueryBody
    /// </summary>
    internal class VoiceQueryBody : JSONObject
    {
        /// <summary>
        /// A search
        /// </summary>
        public Search search;

        /// <summary>
        /// A Field
        /// </summary>
        public class Field
        {
            /// <summary>
            /// A field
            /// </summary>
            /// <value></value>
            public string field { get; set; }
            /// <summary>
            /// A keywords
            /// </summary>
            /// <value></value>
            public string keyword { get; set; }
        }

        /// <summary>
        /// A Query
        /// </summary>
        public class Query
        {
            /// <summary>
            /// A condition
            /// </summary>
            /// <value></value>
            public string condition { get; set; }
            /// <summary>
            /// A fields
            /// </summary>
            /// <value></value>
            public Field[] fields { get; set; }
        }

        /// <summary>
        /// A search
        /// </summary>
        public class Search
        {
            /// <summary>
            /// A condition
            /// </summary>
            /// <value></value>
            public string condition { get; set; }
            /// <summary>
            /// A domain
            /// </summary>
            /// <value></value>
            public string domain { get; set; }
            /// <summary>
            /// A intent
            /// </summary>
            /// <value></value>
            public string intent { get; set; }
            /// <summary>
            /// A queries
            /// </summary>
            /// <value></value>
            public Query[] queries { get; set; }
        }
    }
}
