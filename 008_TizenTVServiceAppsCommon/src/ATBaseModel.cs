/*
 * Base for UI models: keeps a class ID and an instance ID, which Component.ComponentID joins into
 * a component ID, and gives subclasses a hook that returns their UI JSON.
 */
using System.Text.Json.Serialization;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsCommon
{
    public class ATBaseModel
    {
        public ATBaseModel()
        {

        }
        [JsonIgnore]
        public string InstanceID { get; set; }

        [JsonIgnore]
        public string ClassID { get; set; }

        [JsonIgnore]
        public string ComponentID
        {
            get
            {
                return Component.ComponentID(ClassID, InstanceID);
            }
        }

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        public virtual string getUIJson()
        {
            return null;
        }
    }
}
