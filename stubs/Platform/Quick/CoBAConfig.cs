// Stand-in for the CoBA home framework's config adapter (FSConfigAdapter, IConfigIntListener), the keys beyond the
// shared ones: each is a vconf key of the device, so that a `vconf` command changes it and calls the registered
// listeners.
using System;
using System.Collections.Generic;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial interface IConfigIntListener
    {
        void OnChange(FSConfigAdapter.IntKey key, int changedValue);
    }

    public partial class FSConfigAdapter
    {
        private static readonly Dictionary<string, string> VconfKeys = new Dictionary<string, string>
        {
            { "HighContrast", "db/menu/system/accessibility/highcontrast" },
            { "ScreenReaderOn", "db/setting/accessibility/tts" },
        };

        private readonly Dictionary<KeyValuePair<IntKey, IConfigIntListener>, Vconf.VconfCallBack> intListeners =
            new Dictionary<KeyValuePair<IntKey, IConfigIntListener>, Vconf.VconfCallBack>();

        /// <summary>
        /// Keys are looked up by their enum name, so an IntKey or BoolKey missing from VconfKeys
        /// throws KeyNotFoundException.
        /// </summary>
        private static string VconfKey(Enum key) => VconfKeys[key.ToString()];

        private static int VconfInt(IntKey key)
        {
            Vconf.GetInt(VconfKey(key), out int value);
            return value;
        }

        public bool GetConfigBool(BoolKey key, out bool value) => Vconf.GetBool(VconfKey(key), out value) == 0;

        public void RegisterConfigIntChanged(IntKey key, IConfigIntListener listener)
        {
            var id = new KeyValuePair<IntKey, IConfigIntListener>(key, listener);
            // Registering the same key and listener again is ignored.
            if (intListeners.ContainsKey(id)) return;
            Vconf.VconfCallBack callback = (node, userData) =>
            {
                GetConfigInt(key, out int value);
                listener.OnChange(key, value);
            };
            intListeners[id] = callback;
            Vconf.NotifyKeyChanged(VconfKey(key), callback);
        }

        public void UnregisterConfigIntChanged(IntKey key, IConfigIntListener listener)
        {
            var id = new KeyValuePair<IntKey, IConfigIntListener>(key, listener);
            // Unregistering a pair that was never registered does nothing.
            if (intListeners.Remove(id, out Vconf.VconfCallBack callback))
            {
                Vconf.IgnoreKeyChanged(VconfKey(key), callback);
            }
        }

        public enum BoolKey
        {
            ScreenReaderOn,
        }
    }
}
