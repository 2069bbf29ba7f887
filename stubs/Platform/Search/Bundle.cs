// Stand-in for Tizen.Applications.Bundle, the platform's key-value parcel: string items kept in order.
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Applications
{
    public partial class Bundle
    {
        internal readonly List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

        public IEnumerable<string> Keys => items.Select(i => i.Key).ToList();

        /// <summary>
        /// A key added twice is kept twice here, while Tizen's Bundle throws.
        /// </summary>
        public void AddItem(string key, string value) => items.Add(new KeyValuePair<string, string>(key, value));

        public bool TryGetItem(string key, out string value)
        {
            value = items.FirstOrDefault(i => i.Key == key).Value;
            return items.Any(i => i.Key == key);
        }
    }
}
