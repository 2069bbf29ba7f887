// Stand-in for the Factory of CompEdenSetting.dll (another app's CoBA components, not in this repository): it adds no component.
namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory
    {
        public bool GetComponents(ref Tizen.TV.Service.CoBA.Core.ComponentVersionManager cvm)
        {
            return true;
        }
    }
}
