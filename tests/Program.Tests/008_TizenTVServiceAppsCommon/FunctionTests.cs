/*
 * Tests the shared apps library, reached only by name through the Apps helper: Get reads a member,
 * Call invokes a method, Type resolves a type, and On subscribes to an event. Each test first
 * calls TestHost.Start with JSON that seeds settings (vconf, comss, the WAS app list, system
 * info). Where output matters, the returned writer captures the launch and KPI lines. Tests that
 * need replies to service commands register Service with the ServiceManager singleton and read
 * what it received.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Platform;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Xunit;

namespace Program.Tests.AppsCommon
{
    /// <summary>008's device info, policy checks and helpers, as 021, 010 and 001 call them.</summary>
    [Collection("Host")]
    public class FunctionTests
    {
        /// <summary>
        /// Three store entries shared by several tests: A1 with an age limit of 18, the browser,
        /// and B9, which is built in and carries a package name, version and target group.
        /// </summary>
        private const string Apps2 = "\"was\": {\"apps\": [{\"StoreId\": \"A1\", \"Title\": \"App One\", \"Featured\": 1, \"AgeLimit\": \"18\"}, "
            + "{\"StoreId\": \"org.tizen.browser\", \"Title\": \"Browser\", \"Featured\": 2}, "
            + "{\"StoreId\": \"B9\", \"Title\": \"Beta\", \"IsBuiltIn\": true, \"PackageName\": \"org.b9\", \"Version\": \"2\", \"TargetGroupTag\": \"TG\", \"TargetGroupType\": \"CB\"}]}";

        /// <summary>
        /// Records the values of every command it receives and never calls back.
        /// </summary>
        private sealed class Service : IHandleService
        {
            public readonly List<Dictionary<string, string>> Calls = new List<Dictionary<string, string>>();

            /// <summary>
            /// Only the values are kept, so the tests read fields such as type and extraParams from
            /// each call.
            /// </summary>
            public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback) => Calls.Add(values);
        }

        [Fact]
        public void InitReadsTheDeviceAndALanguageChangeRaisesChanged()
        {
            TestHost.Start("{\"vconf\": {\"db/menu_widget/language\": \"en_US\", \"db/comss/countrycode\": \"GB\", \"db/smarthub/reset/apps\": 1}, "
                + "\"comss\": {\"ageLock\": \"12,0,16\", \"updateNotification\": \"1\"}}");
            var apps = new Apps();
            dynamic info = apps.Get("AppsDeviceInfo", "Instance");
            int changed = 0;
            // Counts OnChangedEvent raises, so the language change below can be checked to fire
            // exactly once.
            Apps.On((object)info, "OnChangedEvent", () => changed++);
            info.Init("Business Process");
            // The age-lock text list that Init builds from the ageLock setting above.
            Assert.Equal(new[] { "OFF", "16+", "12+" }, (string[])info.AgeLockTextArray);
            // Init writes the auto-update setting.
            Assert.Equal("0", Vconf.GetString("db/apps/auto_update"));
            Assert.False((bool)info.IsReversed);

            Vconf.SetString("db/menu_widget/language", "ar_EG");
            Assert.Equal(1, changed);
            // Switching to an Arabic locale raises the change event once and flips IsReversed.
            Assert.True((bool)info.IsReversed);
        }

        [Fact]
        public void TextsComeFromTheStoresTextResourcesAndAnUnknownIdStaysItself()
        {
            TestHost.Start("{\"vconf\": {\"db/menu_widget/language\": \"en_US\"}}");
            string built = AppContext.BaseDirectory;
            // Walks up from the build output to the folder holding Program.sln, to find the built
            // resource library.
            while (!File.Exists(Path.Combine(built, "Program.sln")))
            {
                built = Path.GetDirectoryName(built.TrimEnd('/'));
            }
            string target = Path.Combine(Host.Root, "com.quavilor.tv.store", "shared", "res", "StoreTextResources.dll");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // Copies the library into the host root, to the path where the language resources are
            // loaded from.
            File.Copy(Path.Combine(built, "out", "apps", "com.quavilor.tv.store", "shared", "res", "StoreTextResources.dll"), target, true);
            var apps = new Apps();
            // Before loading, GetText returns the id unchanged.
            Assert.Equal("COM_SID_CANCEL", (string)apps.Call("AppsLanguageResources", "GetText", "COM_SID_CANCEL"));
            apps.Call("AppsLanguageResources", "LoadAppsLanguageResource");
            Assert.Equal("Cancel", (string)apps.Call("AppsLanguageResources", "GetText", "COM_SID_CANCEL"));
            // An id missing from the loaded resources also comes back as itself.
            Assert.Equal("NO_SUCH_SID", (string)apps.Call("AppsLanguageResources", "GetText", "NO_SUCH_SID"));
        }

        [Fact]
        public void OptionsFollowTheAppAndDeviceRules()
        {
            TestHost.Start("{\"vconf\": {\"db/menu/security/parental-lock\": true}, " + Apps2 + "}");
            var apps = new Apps();
            // OptionType is nested, so its value 1 is made through reflection from the type name
            // AppsCommonFunction+OptionType.
            object delete = Enum.ToObject(apps.Type("AppsCommonFunction+OptionType"), 1);
            Assert.True((bool)apps.Call("AppsCommonFunction", "CheckOptionAvailable", delete, "A1"));
            // Option 1 is allowed for A1 but not for the browser entry.
            Assert.False((bool)apps.Call("AppsCommonFunction", "CheckOptionAvailable", delete, "org.tizen.browser"));

            apps.Get("AppsDeviceInfo", "Instance").Init("Business Process");
            Assert.True((bool)apps.Call("AppsCommonFunction", "CheckOptionAvailable", 2, "A1"));
            Assert.True((bool)apps.Call("AppsCommonFunction", "CheckOptionAvailable", 4, "A1"));
            apps.Get("InstallingAppManager", "Instance").AddInstallingApp("A1");
            // While A1 is marked as installing, options 4 and 0 are refused.
            Assert.False((bool)apps.Call("AppsCommonFunction", "CheckOptionAvailable", 4, "A1"));
            Assert.False((bool)apps.Call("AppsCommonFunction", "CheckOptionAvailable", 0, "A1"));

            Tizen.TV.Service.Sso.Sso.EnforceLogin = true;
            apps.Get("InstallingAppManager", "Instance").RemoveInstallingApp("A1");
            // With login enforced and no login, option 0 stays refused even after A1 stops
            // installing.
            Assert.False((bool)apps.Call("AppsCommonFunction", "CheckOptionAvailable", 0, "A1"));
            Assert.False((bool)apps.Call("SSOWrapper", "IsLogin"));
            Tizen.TV.Service.Sso.Sso.LoginStatus = 1;
            Assert.True((bool)apps.Call("SSOWrapper", "IsLogin"));
            // Login status 1 makes IsLogin true, and option 0 becomes available.
            Assert.True((bool)apps.Call("AppsCommonFunction", "CheckOptionAvailable", 0, "A1"));
        }

        [Fact]
        public void TheAgeLockComparesTheAppsAgeWithTheRatingSetting()
        {
            TestHost.Start("{\"vconf\": {\"db/comss/countrycode\": \"BR\", \"db/appstore/ratingvalue\": \"16+\", \"db/smarthub/reset/apps\": 1}}");
            var apps = new Apps();
            // Init reads the Brazil country code and the 16+ rating.
            apps.Get("AppsDeviceInfo", "Instance").Init("");
            dynamic brazil = apps.Get("BrazilLockManager", "Instance");
            Assert.True((bool)brazil.IsNeedShowLockImage("18"));
            // An app rated 18 is above the 16+ setting and shows the lock. An app rated 12 does
            // not.
            Assert.False((bool)brazil.IsNeedShowLockImage("12"));
            // 16+ is at index 2 in the rating list.
            Assert.Equal(2, (int)apps.Get("AppsCommonFunction", "Instance").GetRatingIndexInVconf());
            Vconf.SetString("db/appstore/ratingvalue", "OFF");
            // With the rating OFF, no app shows the lock.
            Assert.False((bool)brazil.IsNeedShowLockImage("18"));
        }

        [Fact]
        public void AddToHomeLaunchesTheAddToHomeAppOrAsksTheMessageBoxWhy()
        {
            TextWriter output = TestHost.Start("{\"vconf\": {\"db/first_screen/add_to_home_type\": \"com.add.home\", \"db/smarthub/reset/apps\": 1, "
                + "\"db/eden/launcher/list\": \"{\\\"app_layer\\\":{\\\"list\\\":[{\\\"id\\\":\\\"org.tizen.browser\\\"}]}}\"}, " + Apps2 + "}");
            var apps = new Apps();
            var box = new Service();
            Singleton<ServiceManager>.GetInstance().RegisterCommand("AppsTabMessageBoxPopupInfo", "", box);
            apps.Get("AppsDeviceInfo", "Instance").Init("Business Process");

            apps.Call("AppsCommonFunction", "AddToHome", "A1", "App One", "/icons/a1.png");
            // A1 is not on the launcher list, so the add-to-home app is launched with the app's
            // id, title and icon.
            Assert.Contains("launch com.add.home  --root=/usr/apps/com.add.home/ type=web_app appId=A1 title=App One iconPathFocus=/icons/a1.png iconPathUnfocus=/icons/a1.png", output.ToString());

            // The browser is already on the launcher list, so the message box is asked instead,
            // with the app id in extraParams.
            apps.Call("AppsCommonFunction", "AddToHome", "org.tizen.browser", "Browser", "");
            apps.Get("AppsDeviceInfo", "Instance").IsHotelMode = true;
            // In hotel mode the message box is asked with a different type.
            apps.Call("AppsCommonFunction", "AddToHome", "A1", "App One", "");
            // Gives the queued service calls time to reach the box before they are read.
            Host.Wait(100);
            Assert.Equal(new[] { "28", "43" }, box.Calls.ConvertAll(c => c["type"]));
            Assert.Equal("{\n  \"appId\": \"org.tizen.browser\"\n}", box.Calls[0]["extraParams"]);
        }

        [Fact]
        public void BuiltInTestAppsAreKnownFromTheWasListsAndStayOnTheTv()
        {
            TestHost.Start("{" + Apps2 + "}");
            var apps = new Apps();
            dynamic list = apps.Call("WasWrapper", "GetAppListWithBetaTestApp")["applist"];
            // The list has all three WAS entries, including the beta entry.
            Assert.Equal(3, (int)list.Count);
            dynamic beta = apps.Get("BetaTestDataManager", "Instance");
            Assert.True((bool)beta.IsBuiltInApp("B9"));
            Assert.True((bool)beta.IsBetaTestApp("B9"));
            Assert.Equal("org.b9", (string)beta.GetNativeAppPackageName("B9"));
            // B9 is built in, so it cannot be removed. A1 can.
            Assert.False((bool)apps.Call("AppsCommonFunction", "CheckAppRemovable", "B9"));
            Assert.True((bool)apps.Call("AppsCommonFunction", "CheckAppRemovable", "A1"));

            Vconf.SetString("db/was/btgid", "B9:TG");
            // A btgid value naming B9 and its group keeps B9 a beta app.
            Assert.True((bool)beta.IsBetaTestApp("B9"));
            Vconf.SetString("db/was/btgid", "");
            // Once btgid is empty, B9 no longer counts as a beta app.
            Assert.False((bool)beta.IsBetaTestApp("B9"));
        }

        [Fact]
        public void ThumbnailsTakeTheSizeOfTheirTileOnThisModel()
        {
            TestHost.Start("{\"vconf\": {\"db/menu_widget/language\": \"de_DE.UTF-8\"}}");
            // Without a maximum resolution set, the {w} and {h} placeholders become 304.
            Assert.Equal("http://img/a_304x304.png", Thumbnail(new Apps(), "http://img/a_{w}x{h}.png"));
            dynamic function = new Apps().Get("AppsCommonFunction", "Instance");
            Assert.Equal("de", (string)function.GetLanguage());
            // GetLanguage keeps the language part, and GetLanguageCode drops the encoding suffix.
            Assert.Equal("de_DE", (string)function.GetLanguageCode());

            // Starts the host again with a 3840x2160 maximum resolution. The new Apps then gives
            // 448 for both sizes.
            TestHost.Start("{\"systemInfo\": {\"com.quavilor/featureconf/graphics.max_resolution_width\": 3840, \"com.quavilor/featureconf/graphics.max_resolution_height\": 2160}}");
            Assert.Equal("http://img/a_448x448.png", Thumbnail(new Apps(), "http://img/a_{w}x{h}.png"));
        }

        /// <summary>The URL of a Recommended row's icon.</summary>
        private static string Thumbnail(Apps apps, string url)
        {
            object function = apps.Get("AppsCommonFunction", "Instance");
            System.Reflection.MethodInfo method = function.GetType().GetMethod("GetReplacedThumbnailUrl");
            // The first parameter's enum type is found by reflection, and its value 1 is passed
            // with the URL.
            return (string)method.Invoke(function, new[] { Enum.ToObject(method.GetParameters()[0].ParameterType, 1), url });
        }

        [Fact]
        public void KpiEventsAreSentOnlyWithTheTermsAgreedAndTheServiceReady()
        {
            TextWriter output = TestHost.Start("{\"vconf\": {\"db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree\": 1}}");
            var apps = new Apps();
            apps.Call("AppsTabKPILogger", "Init");
            Host.Wait(10);
            // This first event is dropped, because the data service is not ready yet.
            apps.Call("AppsTabKPILogger", "AddEventLog", "P01_MAIN", null);
            Vconf.SetInt("memory/data-service/ready", 1);
            apps.Call("AppsTabKPILogger", "AddEventLog", "P01_MAIN", null);
            Vconf.SetInt("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", 0);
            // Sent with the terms no longer agreed, this event is also dropped. Only the second
            // event appears in the output.
            apps.Call("AppsTabKPILogger", "AddEventLog", "P01_MAIN", null);
            Assert.Equal("kpi 24_apps P01_MAIN PG001 \n", output.ToString().Replace("\r", ""));
        }

        [Fact]
        public void LocalStorageKeepsItsItemsInItsFileForTheNextStart()
        {
            TestHost.Start("{}");
            new Apps().Get("AppsTabLocalStorage", "Instance").SetItem("previousWeek", "7");
            // SetItem writes the storage file at once. Its first line is JSON followed by an end
            // marker.
            string line = File.ReadAllLines("/home/owner/share/AppsTab/dataCache/DataCache.dat")[0];
            Assert.Contains("\"previousWeek\":\"7\"", line);
            Assert.EndsWith("}APPSTABEND", line);
            // A new Apps object reads the item back from the file.
            Assert.Equal("7", (string)new Apps().Get("AppsTabLocalStorage", "Instance").GetItem("previousWeek"));
        }

        [Fact]
        public void InvokeServiceHandsTheCommandToItsServiceAndLaunchAppSendsTheRequest()
        {
            TextWriter output = TestHost.Start("{}");
            var apps = new Apps();
            var service = new Service();
            Singleton<ServiceManager>.GetInstance().RegisterCommand("TestCommand", "", service);
            // The command and its values are handed to the registered service.
            apps.Call("AppsServiceManager", "GetInstance").InvokeService("TestCommand", new Dictionary<string, string> { ["type"] = "1" }, null, true);
            Host.Wait(10);
            Assert.Equal("1", service.Calls[0]["type"]);
            Assert.True((bool)apps.Call("AppsServiceManager", "GetInstance").IsViewPluginReady("TestCommand"));

            var control = new Tizen.Applications.AppControl { ApplicationId = "org.some.app" };
            Assert.True((bool)apps.Call("AppsLaunchUtil", "GetInstance").LaunchApp(control, null));
            apps.Call("AppsLaunchUtil", "GetInstance").LaunchApp("org.other.app", new Dictionary<string, string> { ["k"] = "v" }, null);
            // A control launches its app id alone. The id form adds its extras after two spaces.
            Assert.Equal("launch org.some.app\nlaunch org.other.app  k=v\n", output.ToString().Replace("\r", ""));
        }

        [Fact]
        public void LauncherListChangesAreReportedAppByApp()
        {
            TestHost.Start("{\"vconf\": {\"db/eden/category/list\": \"{\\\"categories\\\":[{\\\"id\\\":\\\"d/media.category\\\"}]}\", "
                + "\"db/eden/launcher/list\": \"{\\\"app_layer\\\":{\\\"list\\\":[{\\\"id\\\":\\\"X1\\\"}]}}\"}}");
            dynamic launcher = new Apps().Get("ATEdenLauncherListAppManager", "Instance");
            var changed = new List<object>();
            Apps.On((object)launcher, "OnEdenLauncherListAppChangedEvent", changed.Add);
            // Init reports the current launcher list, X1. The change below then reports X2.
            launcher.Init();
            Vconf.SetString("db/eden/launcher/list", "{\"app_layer\":{\"list\":[{\"id\":\"X2\"}]}}");
            Assert.Equal(new object[] { "X1", "X2" }, changed);
        }

        [Fact]
        public void ATileGivesItsUiJsonWithoutItsIds()
        {
            // Built by reflection without starting the host.
            dynamic tile = Activator.CreateInstance(new Apps().Type("TileData"));
            tile.title = "App One";
            tile.extra_app_id = "A1";
            tile.InstanceID = "DOWNLOADED-0-A1";
            string json = tile.getUIJson();
            Assert.Contains("\"title\":\"App One\"", json);
            // The UI JSON keeps the title but leaves out the instance id.
            Assert.DoesNotContain("DOWNLOADED-0-A1", json);
        }
    }
}
