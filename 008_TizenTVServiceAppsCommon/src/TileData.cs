/*
 * Describes one tile of the apps tab content layer, together with its content details and
 * extension settings, and turns itself into UI JSON. The constructors give almost every property a
 * default, mostly empty strings, so the JSON carries values instead of nulls for them. TileData
 * sets its ClassID, so ComponentID joins that class with whatever InstanceID the caller assigns.
 * getUIJson serializes the whole object, including the nested DetailData and ExtensionData, with
 * System.Text.Json.
 */
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;

namespace Tizen.TV.Service.AppsCommon
{
    public class TileData : ATBaseModel
    {
        public string age { get; set; }
        public string type { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string subtitle2 { get; set; }
        public string description { get; set; }
        public string focused_icon { get; set; }
        /// <summary>
        /// limitedAge is the one tile property the constructor leaves unset, so it serializes as
        /// null until assigned.
        /// </summary>
        public string limitedAge { get; set; }
        public string genre { get; set; }
        public string genre_audio { get; set; }
        public string genre_video { get; set; }
        public int image_height { get; set; }
        public int image_width { get; set; }
        public string action_type { get; set; }
        public string extra_app_id { get; set; }
        public string action_play_url { get; set; }
        /// <summary>
        /// The constructor creates both nested objects, so they are non-null on a new tile.
        /// </summary>
        public DetailData content_detail { get; set; }
        public ExtensionData extension { get; set; }
        public bool default_focus { get; set; }
        public int install_progress { get; set;}
        public bool is_installed { get; set; }
        public bool is_lock { get; set; }
        public bool is_need_update { get; set; }
        public bool is_usb_installed { get; set; }
        public bool is_multi_screen2 { get; set; }
        public bool is_removable { get; set; }
        public bool is_hidden { get; set; }
        public bool is_reinstall { get; set; }
        public int app_featured { get; set; }
        public string app_size { get; set; }
        public bool AdminApp { get; set; }
        public int group_index { get; set; }
        public int sort_index { get; set; }
        public string app_widget_category { get; set; }

        /// <summary>
        /// Detailed content metadata. Several yes/no fields here are strings whose defaults are
        /// spelled differently ("n", "false", "no"), and they are written to JSON as strings, not
        /// booleans.
        /// </summary>
        public class DetailData
        {
            public string content_title { get; set; }
            public string year { get; set; }
            public string genre { get; set; }
            public string running_time { get; set; }
            public string release_date { get; set; }
            public string content_description { get; set; }
            public string ch_num { get; set; }
            public string ch_name { get; set; }
            public string airtime { get; set; }
            public string season { get; set; }
            public string episode { get; set; }
            public string parental_rating { get; set; }
            public bool on_air { get; set; }
            public string price { get; set; }
            public string number_of_seasons { get; set; }
            public string number_of_episodes { get; set; }
            public string default_image { get; set; }
            public string app_id { get; set; }
            public string app_name { get; set; }
            public string app_logo_url { get; set; }
            public string content_id { get; set; }
            public string content_position { get; set; }
            public string content_type { get; set; }
            public string is_installed { get; set; }
            public string is_collection_tile { get; set; }
            public string program_id { get; set; }
            public string program_title { get; set; }
            public string track_id { get; set; }
            public string row_id { get; set; }
            public string row_title { get; set; }
            public string row_position { get; set; }
            public string row_identifier { get; set; }
            public string action_info { get; set; }
            /// <summary>
            /// The constructor leaves this null, so it serializes as null rather than as an empty
            /// list.
            /// </summary>
            public List<string> logo_icon_list { get; set; }
            public int extra_logo_count { get; set; }
            public int metacritic_score { get; set; }
            public string hdr { get; set; }
            public string IsTVPlus { get; set; }
            public string source_id { get; set; }
            public string provider_id { get; set; }
            public string is_header { get; set; }
            public string row_has_live { get; set; }
            public string ratio { get; set; }

            public DetailData()
            {
                content_title = "";
                year = "";
                release_date = "";
                genre = "";
                content_description = "";
                running_time = "";
                ch_num = "";
                ch_name = "";
                airtime = "";
                season = "";
                episode = "";
                parental_rating = "";
                on_air = false;
                price = "";
                number_of_seasons = "";
                number_of_episodes = "";
                logo_icon_list = null;
                extra_logo_count = 0;
                // Defaults to -1, unlike the other numeric fields, which default to 0.
                metacritic_score = -1;
                hdr = "";
                source_id = "";
                provider_id = "";
                default_image = "";
                app_id = "";
                app_name = "";
                app_logo_url = "";
                content_id = "";
                content_position = "";
                content_type = "";
                is_installed = "";
                is_collection_tile = "n";
                program_id = "";
                program_title = "";
                track_id = "";
                row_id = "";
                row_title = "";
                row_position = "";
                row_identifier = "";
                action_info = "";
                IsTVPlus = "false";
                is_header = "false";
                row_has_live = "no";
                ratio = "";
            }
        }

        /// <summary>
        /// Extra display settings for a tile. btn_text has no default in the constructor, so it
        /// stays null.
        /// </summary>
        public class ExtensionData
        {
            public bool is_lock { get; set; }
            public string display_from { get; set; }
            public string display_until { get; set; }
            public string is_progress { get; set; }
            public string action_type { get; set; }
            public int svg_width { get; set; }
            public int svg_height { get; set; }
            public int duration { get; set; }
            public int playback { get; set; }
            public string appicon { get; set; }
            public string tooltip_text { get; set; }
            public string info_icon_resource { get; set; }
            public string game_rating { get; set; }
            public string tile_image { get; set; }
            public string tooltip_msg { get; set; }
            public string btn_text { get; set; }

            public ExtensionData()
            {
                is_lock = false;
                display_from = "";
                display_until = "";
                is_progress = "";
                action_type = "";
                svg_width = 0;
                svg_height = 0;
                duration = 0;
                playback = 0;
                appicon = "";
                tooltip_text = "";
                info_icon_resource = "";
                game_rating = "";
                tile_image = "";
                tooltip_msg = "";
            }
        }

        /// <summary>
        /// Serializes this tile through JsonValue.Create and ToJsonString. Property names are
        /// written as declared, e.g. content_detail and AdminApp, since no naming policy is set,
        /// and the [JsonIgnore] ID properties from the base class are left out. The relaxed encoder
        /// leaves non-ASCII letters and characters such as &amp; and &lt; unescaped, and
        /// DefaultJsonTypeInfoResolver supplies reflection-based metadata for the types.
        /// </summary>
        public override string getUIJson()
        {
            string ret = JsonValue.Create(this).ToJsonString(new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                TypeInfoResolver = new DefaultJsonTypeInfoResolver()
            });

            return ret;
        }

        /// <summary>
        /// A new tile is a ContentPreview whose action type is EXTRA_APP_LAUNCH, with a 16 by 9
        /// image width and height. install_progress starts at -1 instead of 0.
        /// </summary>
        public TileData()
        {
            age = "";
            type = "ContentPreview";
            title = "";
            subtitle = "";
            subtitle2 = "";
            description = "";
            focused_icon = "";
            genre = "";
            genre_audio = "";
            genre_video = "";
            action_type = "EXTRA_APP_LAUNCH";
            image_width = 16;
            image_height = 9;
            extra_app_id = "";
            action_play_url = "";
            default_focus = false;

            content_detail = new TileData.DetailData();
            extension = new TileData.ExtensionData();

            // Sets the component class used by ComponentID; InstanceID stays null until the caller
            // sets it.
            ClassID = "d/apps.tab.content.layer.tile";
            app_widget_category = "d/media.category";

            install_progress = -1;
            is_installed = false;
            is_lock = false;
            is_need_update = false;
            is_usb_installed = false;
            is_multi_screen2 = false;
            is_removable = false;
            is_hidden = false;
            is_reinstall = false;
            app_featured = 0;
            // app_size defaults to the string "1" rather than to an empty string.
            app_size = "1";
            AdminApp = false;
            group_index = 0;
            sort_index = 0;
        }
    }
}
