using Xunit;

namespace Program.Tests.CommonStore
{
    /// <summary>Jobs of the store that had no test of their own, from the store's start.</summary>
    public partial class CommonStoreTests
    {
        [Fact]
        public void InTheEuTheSettingsHeadersUserCountButtonShowsTheServersNoticeUntilBack()
        {
            // The settings page fetches the notice into the store's local storage; the header of the next start has
            // the button, which Up from the settings apps reaches.
            string folder = TestHost.Folder("store");
            string device = Device(", \"db/smarthub/reset/apps\": 1").Replace("\"US\"", "\"DE\"");
            Assert.DoesNotContain("SettingView.UserCount", Run(device, "wait 1000\ndump\n", "Sub_Menu=setting", folder));
            string output = Run(device, "wait 1000\nkey Up\nkey Return\nwait 500\ndump\nkey XF86Back\nwait 300\ndump\n", "Sub_Menu=setting", folder);
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Title text=\"Information\"", screens[1]);
            Assert.Contains("TextArea name=SettingUserCountPopupView.Content text=\"Monthly active users in the EU: 1000\"", screens[1]);
            Assert.Contains("ButtonBasicText name=Button1 text=\"OK\" focused", screens[1]);
            Assert.DoesNotContain("SettingUserCountPopupView", screens[2]);
            Assert.Contains("ButtonBasicIcon name=SettingView.UserCount focused", screens[2]);
        }
    }
}
