/*
 * Holds one app tile's id, icon path and title and turns them into JSON for the preview store.
 * getUIJson serializes the object's public properties. SetIconDataToPM writes a separate, saved
 * icon record keyed by the instance id.
 */
using System.Text.Json.Nodes;
using System.Text.Encodings.Web;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    public class AppTileData : ATBaseModel
    {
        public string IconPath { get; set; }
        public string Title { get; set; }

        public AppTileData(string instanceID, string iconPath, string title)
        {
            InstanceID = instanceID;
            IconPath = iconPath;
            Title = title;
        }

        public override string getUIJson()
        {
            var options = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                TypeInfoResolver = new global::System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver()
            };
            // UnsafeRelaxedJsonEscaping leaves non-ASCII and HTML-sensitive characters unescaped,
            // so titles keep their literal text in the JSON.
            return JsonValue.Create(this).ToJsonString(options);
        }

        /// <summary>
        /// Set the app icon info JSON to PM.
        /// </summary>
        /// <example>
        /// {
        ///     "title": "Sample App",
        ///     "extra_app_id": "sample.app.id",
        ///     "focused_icon": "/path/to/sample.app.id.png",
        ///     "stored_id": "sample.app.id"
        /// }
        /// </example>
        public void SetIconDataToPM()
        {
            AppsCommonLogger.Debug("");
            // A null, empty or whitespace-only icon path returns early, so no icon record is
            // written.
            if (string.IsNullOrWhiteSpace(IconPath))
            {
                AppsCommonLogger.Debug("IconPath data is empty!");
                return;
            }
            PreviewManager pm = PreviewManager.GetInstance();
            JsonObject data = new JsonObject
            {
                ["title"] = Title,
                ["extra_app_id"] = InstanceID,
                ["focused_icon"] = IconPath,
                ["stored_id"] = InstanceID
            };
            // The instance id serves as the record key and again as extra_app_id and stored_id;
            // true is the save flag, as in ATPreviewManager.Set.
            pm.Set(InstanceID, AppsJsonNode.ToFullString(data), true);
        }
    }
}
