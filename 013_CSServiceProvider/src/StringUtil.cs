/*
 * JSON helpers over Newtonsoft.Json that log failures instead of throwing, plus a newline joiner
 * for building multi-line text.
 */
using Newtonsoft.Json;
using System;

namespace CSServiceProvider
{
    internal class StringUtil
    {
        /// <summary>
        /// Any parse failure yields default(T), for example null for reference types or 0 for int,
        /// so callers must check the result rather than catch an exception.
        /// </summary>
        public static T Deserialize<T>(string obj)
        {

            T msg;

            try
            {
                msg = JsonConvert.DeserializeObject<T>(obj);

            }
            catch (Exception e)
            {
                Log.Err(e.Message + " : " + e.StackTrace);
                msg = default(T);
            }

            return msg;
        }

        public static string Serialize<T>(T obj)
        {
            JsonSerializerSettings settings;

            try
            {
                // Leaves out null members and members equal to their type's default, such as 0 or
                // false; on a serialization error an empty string is returned.
                settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore
                };

                var str = JsonConvert.SerializeObject(obj, settings);
                return str;

            }
            catch (Exception e)
            {
                Log.Err(e.Message + " : " + e.StackTrace);
            }

            return string.Empty;
        }


        /// <summary>
        /// Adds a newline only when both parts are non-empty: ("a", "") gives "a", ("", "b") gives
        /// "b", and with both empty str2 is returned as given.
        /// </summary>
        public static string SpliceMultiline(string str1, string str2)
        {
            if (string.IsNullOrEmpty(str1))
            {
                return str2;
            }
            else if(string.IsNullOrEmpty(str2))
            {
                return str1;
            }

            return str1 + "\n" + str2;
        }
    }
}
