/*
 * Keeps string values under string keys in one JSON file: the file is read once when the single
 * instance is built and written out whole after every change. Instance builds that instance
 * through Init on first use, and Init chooses the app's data folder, or the temp folder when there
 * is none. Every read and write of the items is done under one lock. A failed read or write is
 * logged, not thrown: an unreadable file starts the store empty, and a failed write leaves memory
 * ahead of the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's persistent key/value store: string items kept in a JSON file in the app's data
    /// folder, written on each change, so that they outlive the process (caches, counters, the last
    /// country/language/model).
    /// </summary>
    public class StoreLocalStorage
    {
        /// <summary>
        /// Init can be called again; it builds a new instance that reloads from the file, so any
        /// change whose save failed is missing from the new one.
        /// </summary>
        private static StoreLocalStorage instance = null;
        /// <summary>
        /// Guards both the dictionary and the file write, so two changes can't interleave their
        /// saves.
        /// </summary>
        private readonly object sync = new object();
        private readonly string filePath;
        private Dictionary<string, string> items = new Dictionary<string, string>();

        public static StoreLocalStorage Instance
        {
            get
            {
                if (instance == null)
                {
                    Init();
                }
                return instance;
            }
        }

        private StoreLocalStorage(string path)
        {
            filePath = path;
            try
            {
                if (File.Exists(filePath))
                {
                    // A file holding JSON null deserializes to null, and the ?? keeps items
                    // non-null; a file whose values are not strings throws and ends in the catch
                    // below.
                    items = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath)) ?? new Dictionary<string, string>();
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("read local storage failed: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                items = new Dictionary<string, string>();
            }
        }

        public static void Init()
        {
            // Without a current application or its data folder, for example outside the app, the
            // file goes to the temp folder instead.
            string folder = Tizen.Applications.Application.Current?.DirectoryInfo?.Data ?? Path.GetTempPath();
            instance = new StoreLocalStorage(Path.Combine(folder, "StoreLocalStorage.json"));
        }

        /// <summary>The item's text, or null where there is none.</summary>
        public object GetItem(string key)
        {
            lock (sync)
            {
                // The string is returned typed as object; a missing key and a key stored with a
                // null value both give null, so a caller can't tell the two apart.
                return items.TryGetValue(key, out string value) ? value : null;
            }
        }

        public void SetItem(string key, object value)
        {
            lock (sync)
            {
                // Values are kept as text: SetItem("count", 3) stores "3", and GetItem gives back
                // the string "3", not an int.
                items[key] = value?.ToString();
                Save();
            }
        }

        public void RemoveItem(string key)
        {
            lock (sync)
            {
                // The file is rewritten only when a key was really there, so removing an unknown
                // key costs no write.
                if (items.Remove(key))
                {
                    Save();
                }
            }
        }

        public void Clear()
        {
            lock (sync)
            {
                items.Clear();
                Save();
            }
        }

        private void Save()
        {
            try
            {
                // Makes sure the folder exists; this does nothing when it already does.
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                // The whole dictionary is written each time, and every caller already holds sync
                // here.
                File.WriteAllText(filePath, JsonSerializer.Serialize(items));
            }
            catch (Exception e)
            {
                AppsLogger.Log("write local storage failed: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
    }
}
