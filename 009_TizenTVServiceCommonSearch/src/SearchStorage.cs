/*
 * Keeps string key-value pairs in memory, loaded once from a JSON object file when the store is
 * built. Every change rewrites the whole file. Instance is a lazily made shared store over
 * STORAGE_PATH, while other paths get their own instances through the constructor. Reads and
 * writes lock the dictionary, so a change and its file write happen under the same lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// A persistent key-value store kept as a JSON object in a file: the plug-in's own (Instance: recent
    /// keywords and selections, caches, debug switches, in the search app's local-storage.dat) or another
    /// (the debug TV information on a USB drive). A missing key reads as "".
    /// </summary>
    public class SearchStorage
    {
        public const string STORAGE_PATH = "/home/owner/apps_rw/com.quavilor.tv.searchall/data/local-storage.dat";

        private static SearchStorage instance;
        private static readonly object instanceLock = new object();
        private readonly Dictionary<string, string> items = new Dictionary<string, string>();
        private readonly string storagePath;

        public static SearchStorage Instance
        {
            get
            {
                lock (instanceLock)
                {
                    // The lock makes two threads asking at once get the same store, not two stores
                    // that overwrite each other's file.
                    return instance ?? (instance = new SearchStorage(STORAGE_PATH));
                }
            }
        }

        public SearchStorage(string path)
        {
            storagePath = path;
            try
            {
                // A missing file starts empty. An unreadable or malformed file is logged and also
                // starts empty, and the next save replaces it. A file holding JSON null keeps the
                // empty dictionary.
                if (File.Exists(storagePath))
                {
                    items = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(storagePath)) ?? items;
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("read " + storagePath + " failed: " + e.Message);
            }
        }

        public string GetItem(string key)
        {
            lock (items)
            {
                // A stored null and an absent key both read as "".
                return items.TryGetValue(key, out string value) ? value ?? "" : "";
            }
        }

        public void SetItem(string key, string value)
        {
            lock (items)
            {
                // Null is stored as "", so GetItem never returns null. Every set writes the whole
                // file, even when the value is unchanged.
                items[key] = value ?? "";
                Save();
            }
        }

        public void RemoveItem(string key)
        {
            lock (items)
            {
                // Removing an absent key writes nothing.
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
                // The folder is created first so that the first save on a new path can succeed. A
                // write error is only logged, which leaves the memory changed and the file as it
                // was.
                Directory.CreateDirectory(Path.GetDirectoryName(storagePath));
                File.WriteAllText(storagePath, JsonSerializer.Serialize(items));
            }
            catch (Exception e)
            {
                SearchLogger.E("write " + storagePath + " failed: " + e.Message);
            }
        }
    }
}
