/*
 * Gives typed access to QuickLaunch's localized strings. One ResourceManager, made lazily, reads
 * the QuickLaunchAppTextResource.TextResource.Resources table from this assembly. Every property
 * looks up its own key with the optional Culture override. AIHintLayout and AppsListLayout also
 * read keys that have no property here, "QL_HINT_" and "QL_ITEM_" names, through ResourceManager
 * and Culture directly.
 */
namespace QuickLaunchAppTextResource.TextResource {
    /// <summary>
    ///   Strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {

        /// <summary>
        /// Null until the first read of ResourceManager creates it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null by default, in which case GetString falls back to the current thread's
        /// CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Internal, so code outside the assembly cannot create an instance; every member is static
        /// anyway.
        /// </summary>
        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // No lock is taken; the first reader that finds the field null creates the
                // manager.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's full name, namespace
                    // included; otherwise lookups throw MissingManifestResourceException instead
                    // of returning text.
                    resourceMan = new global::System.Resources.ResourceManager("QuickLaunchAppTextResource.TextResource.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Applies to every later lookup through this class, including the QL_ keys read by the
            // layouts, and not only to the current thread.
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each property reads afresh on every access, so it follows the Culture in force at that
        /// moment; a key missing from the culture and its fallbacks gives null.
        /// </summary>
        public static string COM_SID_MIX_BUTTON {
            get {
                return ResourceManager.GetString("COM_SID_MIX_BUTTON", resourceCulture);
            }
        }

        public static string COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE {
            get {
                return ResourceManager.GetString("COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE", resourceCulture);
            }
        }

        public static string SID_CANCEL {
            get {
                return ResourceManager.GetString("SID_CANCEL", resourceCulture);
            }
        }

        public static string TV_SID_CBJAN_CONNECTING_WIFI_NW {
            get {
                return ResourceManager.GetString("TV_SID_CBJAN_CONNECTING_WIFI_NW", resourceCulture);
            }
        }

        public static string TV_SID_CBJAN_NO_WIFI_CONNECTION {
            get {
                return ResourceManager.GetString("TV_SID_CBJAN_NO_WIFI_CONNECTION", resourceCulture);
            }
        }

        public static string TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION {
            get {
                return ResourceManager.GetString("TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION", resourceCulture);
            }
        }

        public static string TV_SID_CONNECT {
            get {
                return ResourceManager.GetString("TV_SID_CONNECT", resourceCulture);
            }
        }

        public static string TV_SID_CONNECTED_POINT {
            get {
                return ResourceManager.GetString("TV_SID_CONNECTED_POINT", resourceCulture);
            }
        }

        public static string TV_SID_FRAMETV_NETWORK_ERROR {
            get {
                return ResourceManager.GetString("TV_SID_FRAMETV_NETWORK_ERROR", resourceCulture);
            }
        }

        public static string TV_SID_MIX_ITEMS_KR_ITEM {
            get {
                return ResourceManager.GetString("TV_SID_MIX_ITEMS_KR_ITEM", resourceCulture);
            }
        }

        public static string TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS {
            get {
                return ResourceManager.GetString("TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS", resourceCulture);
            }
        }

        public static string TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION {
            get {
                return ResourceManager.GetString("TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION", resourceCulture);
            }
        }

        public static string TV_SID_REMOTE_CBDEC_OPEN_SETTINGS_CONTROL_PADS {
            get {
                return ResourceManager.GetString("TV_SID_REMOTE_CBDEC_OPEN_SETTINGS_CONTROL_PADS", resourceCulture);
            }
        }

        public static string TV_SID_TROUBLESHOOT {
            get {
                return ResourceManager.GetString("TV_SID_TROUBLESHOOT", resourceCulture);
            }
        }
    }
}
