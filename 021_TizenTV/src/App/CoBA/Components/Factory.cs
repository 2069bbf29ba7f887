using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Entry point that the home shell's ComponentLoader calls: registers the Apps tab components by
    /// class ID, so the host can allocate them from the IDs stored in PreviewManager.
    /// </summary>
    public sealed class Factory
    {
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            AppsCommonLogger.Debug("[AppsTab] Add Apps Tab Components");
            int ver = 3;
            cvm.Add(CompAppsTab.CLASS_ID, new ComponentAgent(CompAppsTab.Alloc, ver));
            cvm.Add(CompATCategory.CLASS_ID, new ComponentAgent(CompATCategory.Alloc, ver));
            cvm.Add(CompATCategoryLayer.CLASS_ID, new ComponentAgent(CompATCategoryLayer.Alloc, ver));
            cvm.Add(CompATCategoryTile.CLASS_ID, new ComponentAgent(CompATCategoryTile.Alloc, ver));
            return true;
        }
    }
}
