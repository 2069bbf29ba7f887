using Xunit;

namespace Program.Tests.CommonStore
{
    /// <summary>The store's last jobs without a test, from the store's start.</summary>
    public partial class CommonStoreTests
    {
        [Fact]
        public void ReinstallInTheSettingsOptionsReinstallsTheAppThroughWas_MeanwhileOnlyViewDetailsCanBeChosen()
        {
            // Chess, installed and in the catalog, is the first tile; Down goes past the disabled Lock to Reinstall.
            // While WAS installs it again every option but View Details is disabled, so Up cannot leave View Details.
            string device = Device().Replace("}],", "}, {\"StoreId\": \"333\", \"Title\": \"Chess\", \"AppId\": \"chess.app\", \"InstallState\": 3}],");
            string output = Run(device, "wait 1000\nkey Down\nkey Down\nkey Down\nkey Return\nwait 40\nkey Down\nkey Up\ndump\nwait 1000\nkey Up\ndump\n", "Sub_Menu=setting");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox text=\"View Details\" focused", screens[1]);
            // Once the install ends the options are enabled again.
            Assert.Contains("TextBox text=\"Reinstall\" focused", screens[2]);
        }
    }
}
