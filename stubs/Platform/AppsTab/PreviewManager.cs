// Stand-in for the CoBA PreviewManager: the data store the home framework shares with its components
// (UIJson text and child ID lists by ID), kept in memory; Notify and Update call the listeners of that ID.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CoBA.Core
{
    public interface IContentStatusListener
    {
        void OnUpdate(string id);
    }

    public partial class PreviewManager
    {
        static readonly Dictionary<string, string> data = new Dictionary<string, string>();
        static readonly Dictionary<string, string[]> childs = new Dictionary<string, string[]>();
        static readonly List<KeyValuePair<string, IContentStatusListener>> listeners = new List<KeyValuePair<string, IContentStatusListener>>();
        static readonly PreviewManager instance = new PreviewManager();

        static PreviewManager()
        {
            Platform.Host.ResetHooks += () => { data.Clear(); childs.Clear(); listeners.Clear(); };
        }

        public static PreviewManager GetInstance() => instance;

        public string Data(string id) => id != null && data.TryGetValue(id, out string json) ? json : null;

        public string[] Childs(string id) => id != null && childs.TryGetValue(id, out string[] list) ? list : null;

        public void Set(string id, string values, bool save)
        {
            data[id] = values;
        }

        public void Set(string id, string key, string value, bool save)
        {
            JObject json = string.IsNullOrWhiteSpace(Data(id)) ? new JObject() : JObject.Parse(Data(id));
            json[key] = value;
            data[id] = json.ToString(Newtonsoft.Json.Formatting.None);
        }

        public void SetChilds(string id, List<string> list, bool save)
        {
            childs[id] = list.ToArray();
        }

        public void Remove(string id, bool save)
        {
            data.Remove(id);
            childs.Remove(id);
        }

        public void Notify(string id)
        {
            foreach (var listener in listeners.ToArray())
            {
                if (listener.Key == id) listener.Value.OnUpdate(id);
            }
        }

        public void Update(string id) => Notify(id);

        public void RegisterContentStatusListener(IContentStatusListener listener, string id)
        {
            listeners.Add(new KeyValuePair<string, IContentStatusListener>(id, listener));
        }

        public void UnregisterContentStatusListener(IContentStatusListener listener, string id)
        {
            listeners.RemoveAll(l => l.Key == id && l.Value == listener);
        }
    }
}
