using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Supplies the tile component IDs of a section, one per child that PreviewManager holds for it.
    /// </summary>
    class CompATCategoryLayerList : ComponentCache
    {
        public string InstanceID { get; set; }

        public CompATCategoryLayerList(Component component, string instanceId) : base(component)
        {
            InstanceID = instanceId;
        }

        public override bool GetItems(out string[] items)
        {
            string[] childs = PreviewManager.GetInstance().Childs(InstanceID);
            AppsCommonLogger.Debug("GetItems for " + InstanceID + ", count : " + childs?.Length);
            if (childs == null)
            {
                items = new string[0];
                return false;
            }
            items = new string[childs.Length];
            for (int i = 0; i < childs.Length; i++)
            {
                items[i] = Component.ComponentID(CompATCategoryTile.CLASS_ID, childs[i]);
            }
            return true;
        }

        public void Dispose()
        {
            InstanceID = null;
        }
    }

    /// <summary>
    /// Element of a section: its UIJson is the section data that PreviewManager holds.
    /// </summary>
    class CompATCategoryLayerElement : Element
    {
        public CompATCategoryLayerElement(Component parent, string json) : base(parent, json)
        {
        }

        public override void Update()
        {
            UIJson = PreviewManager.GetInstance().Data(Parent?.InstanceID);
        }
    }
}
