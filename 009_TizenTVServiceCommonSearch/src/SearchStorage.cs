using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The plug-in's persistent key-value store (recent keywords and selections, caches, debug switches),
    /// kept as a JSON object in the search app's data file local-storage.dat. A missing key reads as "".
    /// </summary>
    public class SearchStorage
    {
        public const string STORAGE_PATH = "/home/owner/apps_rw/com.quavilor.tv.searchall/data/local-storage.dat";

        private static SearchStorage instance;
        private static readonly object instanceLock = new object();
        private readonly Dictionary<string, string> items = new Dictionary<string, string>();

        public static SearchStorage Instance
        {
            get
            {
                lock (instanceLock)
                {
                    return instance ?? (instance = new SearchStorage());
                }
            }
        }

        private SearchStorage()
        {
            try
            {
                if (File.Exists(STORAGE_PATH))
                {
                    items = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(STORAGE_PATH)) ?? items;
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("read " + STORAGE_PATH + " failed: " + e.Message);
            }
        }

        public string GetItem(string key)
        {
            lock (items)
            {
                return items.TryGetValue(key, out string value) ? value ?? "" : "";
            }
        }

        public void SetItem(string key, string value)
        {
            lock (items)
            {
                items[key] = value ?? "";
                Save();
            }
        }

        public void RemoveItem(string key)
        {
            lock (items)
            {
                if (items.Remove(key))
                {
                    Save();
                }
            }
        }

        private void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(STORAGE_PATH));
                File.WriteAllText(STORAGE_PATH, JsonSerializer.Serialize(items));
            }
            catch (Exception e)
            {
                SearchLogger.E("write " + STORAGE_PATH + " failed: " + e.Message);
            }
        }
    }
}
