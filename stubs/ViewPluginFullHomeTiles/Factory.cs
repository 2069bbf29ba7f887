// Stand-in for the Factory of ViewPluginFullHomeTiles.dll (another app's tile plug-in, not in this repository): it adds no tile.
namespace Tizen.TV.Service.ViewPlugin
{
    public class Factory
    {
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            return true;
        }
    }
}
