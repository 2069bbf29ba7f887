// Runs the search app (003 SearchAll, which loads 009 CommonSearch.dll) the way the README starts it: dotnet
// out/SearchAll.dll with a device file and a command script, against stubs/Server serving data/ as the search
// server, and reads the screen (`dump`), the launches and the assistant's replies that it prints.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Stub;
using Xunit;

namespace Program.Tests.SearchAll
{
    [Collection("Host")]
    public partial class SearchAllTests : IDisposable
    {
        /// <summary>
        /// The app's local storage file. Several tests read it after a run to check saved keywords,
        /// items and switches.
        /// </summary>
        private const string StoragePath = "/home/owner/apps_rw/com.quavilor.tv.searchall/data/local-storage.dat";
        /// <summary>
        /// Folder of server responses under the test assembly's folder. Two tests restart the
        /// server on its noresults or kinds subfolder.
        /// </summary>
        private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "003_TizenTVServiceSearchAll", "data");
        /// <summary>
        /// Not readonly because two tests dispose this server and start another one. Dispose then
        /// ends whichever server is current.
        /// </summary>
        private StubServer server = new StubServer(Data).Start();
        /// <summary>
        /// Collects the app's standard error lines. It is locked because the error handler runs on
        /// a thread other than the test's.
        /// </summary>
        private readonly StringBuilder log = new StringBuilder();

        /// <summary>
        /// xUnit creates a fresh instance for each test, so every test starts without saved
        /// storage. The two Run calls inside one test still share it, which lets a first run
        /// prepare history for the second.
        /// </summary>
        public SearchAllTests()
        {
            if (File.Exists(StoragePath)) File.Delete(StoragePath);
        }

        public void Dispose() => server.Dispose();

        /// <summary>
        /// Walks up from the test assembly's folder to the first ancestor that holds
        /// out/SearchAll.dll. Reaching the root of the file system without finding it throws
        /// FileNotFoundException.
        /// </summary>
        private static string SearchAllDll()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "out", "SearchAll.dll");
                if (File.Exists(path)) return path;
            }
            throw new FileNotFoundException("out/SearchAll.dll");
        }

        /// <summary>
        /// Builds the device file the app reads through TV_DEVICE. The searchall URL key points at
        /// the current server, the locale is US English and the terms are agreed. The gateway flag
        /// makes the network up or down, and the running apps and USB drives default to empty
        /// arrays.
        /// </summary>
        private string Device(bool network = true, JArray runningApps = null, JArray usbStorage = null, bool recommendations = false, JObject more = null)
        {
            var device = new JObject
            {
                ["vconf"] = new JObject { ["rtc/db/comss/gpmurl/searchall"] = server.Address },
                ["systemSettings"] = new JObject { ["LocaleCountry"] = "en_US", ["SYSTEM_SETTINGS_LOCALE_COUNTRY"] = "US", ["SYSTEM_SETTINGS_LOCALE_LANGUAGE"] = "en_US", ["TERMS_AND_CONDITION"] = 1, ["SYSTEM_SETTING_KEY_SMARTHUB_RESET_SEARCH_ALL"] = 1 },
                ["network"] = new JObject { ["gateway"] = network },
                ["runningApps"] = runningApps ?? new JArray(),
                ["usbStorage"] = usbStorage ?? new JArray(),
            };
            // Only with recommendations is the terra URL key added, pointing at the same server,
            // together with a guide config that marks the country as supported.
            if (recommendations)
            {
                device["vconf"]["rtc/db/comss/gpmurl/terra"] = server.Address;
                device["systemSettings"]["SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG"] = "{\"SupportUGCountry\":\"true\"}";
            }
            // Merge lays the test's JSON over these defaults. Objects merge key by key and a
            // matching value is replaced, so more can override TERMS_AND_CONDITION or add was,
            // applications, broadcast or source sections. Arrays given in more are appended rather
            // than replaced.
            if (more != null) device.Merge(more);
            // Every run overwrites the same device.json. This works because the Host collection
            // makes xUnit run these tests one at a time.
            string path = Path.Combine(TestHost.Folder("search"), "device.json");
            File.WriteAllText(path, device.ToString());
            return path;
        }

        /// <summary>Runs SearchAll with the arguments and script; returns what it printed (its log goes to log).</summary>
        private string Run(string script, bool network = true, JArray runningApps = null, JArray usbStorage = null, bool recommendations = false, JObject more = null, params string[] args)
        {
            // All three streams are redirected: standard input carries the script, standard output
            // is returned, and standard error goes to log.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(SearchAllDll());
            // Extra arguments follow the dll path, as with preloading=true.
            foreach (string arg in args) start.ArgumentList.Add(arg);
            // The path of the device file reaches the app only through the TV_DEVICE environment
            // variable.
            start.Environment["TV_DEVICE"] = Device(network, runningApps, usbStorage, recommendations, more);
            using Process process = Process.Start(start);
            // Standard error is read asynchronously while standard output is read to the end on
            // this thread. Reading both synchronously could block once the unread pipe fills.
            process.ErrorDataReceived += (sender, e) => { lock (log) log.AppendLine(e.Data); };
            process.BeginErrorReadLine();
            // Carriage returns are removed so each command stays on its own LF line. Closing input
            // ends the script.
            process.StandardInput.Write(script.Replace("\r", ""));
            process.StandardInput.Close();
            // ReadToEnd returns only when the app closes its output, that is once it exits.
            string output = process.StandardOutput.ReadToEnd();
            // Fails the test if the app has not exited within 120000 ms, which is two minutes.
            Assert.True(process.WaitForExit(120000));
            // The parameterless WaitForExit also waits until the asynchronous standard error
            // handler has seen the end of the stream, so log is complete when Run returns.
            process.WaitForExit();
            return output;
        }

        /// <summary>
        /// The shared search prefix. It focuses the window, moves Up to the keyword field and opens
        /// it, types net, waits for suggestions, then sends the keyboard's Select. Tests append
        /// keys after it, starting from the focused first result.
        /// </summary>
        private const string Search = "window focus\nkey Up\nkey Return\ntype net\nwait 1000\nime Select\nwait 1000\n";

        [Fact]
        public void LaunchShowsTheLandingPageWithTheSearchField()
        {
            // The dump comes straight after start, with no window focus command.
            string screen = Run("dump\nquit\n");
            Assert.Contains("LandingPageView name=landingPageScrollView", screen);
            Assert.Contains("SearchOptionView name=Settings", screen);
            Assert.Contains("InputFieldWide name=InputFieldW", screen);
        }

        [Fact]
        public void AKeywordIsSearchedOnTheServerAndItsResultsShownByCategory()
        {
            string screen = Run(Search + "dump\nquit\n");
            // server.Requests holds the request lines the server received. The search must send
            // sentence=net to programs and also query keywords.
            Assert.Contains(server.Requests, r => r.StartsWith("GET /searchall/service/v7/programs?") && r.Contains("sentence=net"));
            Assert.Contains(server.Requests, r => r.StartsWith("GET /searchall/service/v7/keywords?"));
            Assert.Contains("ResultList name=best_match_Layout", screen);
            Assert.Contains("ResultList name=umd_movie_Layout", screen);
            Assert.Contains("text=\"Netflix Kids\"", screen);
            Assert.Contains("AppsThumbView focused", screen);
        }

        [Fact]
        public void ChoosingAnAppThatIsNotInstalledOpensItInTheStore()
        {
            // Return on the first focused result, an app the device file does not list, opens its
            // detail page in the store by id.
            string output = Run(Search + "key Return\nwait 1000\nwait 1000\nquit\n");
            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=3201907018807", output);
        }

        [Fact]
        public void AnotherAppsLaunchWithAKeywordShowsItsResults()
        {
            // appcontrol launches the app as another caller would, with a keyword. The field takes
            // net and app results appear without any typing.
            string screen = Run("window focus\nappcontrol keyword=net caller=com.quavilor.tv.store\nwait 1000\ndump\nquit\n");
            Assert.Contains("InputFieldWide name=InputFieldW text=\"net\"", screen);
            Assert.Contains("ResultList name=app_Layout", screen);
        }

        [Fact]
        public void AServerErrorShowsTheErrorPopup()
        {
            // Status maps a path to the HTTP status the server answers with. A 500 on programs
            // must give the maintenance popup and no result rows.
            server.Status["/searchall/service/v7/programs"] = 500;
            string screen = Run(Search + "dump\nquit\n");
            Assert.Contains("PopupBottom name=MessageBoxPopup", screen);
            Assert.Contains("text=\"Server is under maintenance\"", screen);
            Assert.DoesNotContain("ResultList", screen);
        }

        [Fact]
        public void WithoutNetworkTheSearchOffersTheConnectionTest()
        {
            // network: false turns the gateway flag off. The trailing Return presses the popup's
            // button, which launches the connection test app.
            string screen = Run(Search + "wait 1000\ndump\nkey Return\nwait 200\nquit\n", network: false);
            // The output is passed as the message, so a failure shows the whole screen.
            Assert.True(screen.Contains("TextBox name=Message text=\"Internet\""), screen);
            Assert.Contains("launch org.tizen.smarthub-connection-test", screen);
        }

        [Fact]
        public void TheNetworkDroppingWhileAKeywordIsTypedShowsTheNetworkPopupAndSearchesNoMore()
        {
            // oak is typed while the network is up. The network command then drops it, and typing
            // oaks must send no request but show the Internet popup instead.
            string screen = Run("window focus\nkey Up\nkey Return\ntype oak\nwait 1000\nwait 1000\nnetwork gateway=false online=Offline\ntype oaks\nwait 1000\nwait 1000\ndump\nquit\n");
            // The trailing & makes the match exactly sentence=oak, not the later sentence=oaks.
            Assert.Contains(server.Requests, r => r.Contains("/keywords?") && r.Contains("sentence=oak&"));
            Assert.DoesNotContain(server.Requests, r => r.Contains("sentence=oaks"));
            Assert.Contains("PopupBottom name=MessageBoxPopup\n      TextBox name=Title text=\"Error\"\n      TextBox name=Message text=\"Internet\"", screen);
        }

        [Fact]
        public void TheSearchKeyClosesSearch()
        {
            // No layer header means the dump printed no window, so the search key has closed the
            // app before it.
            string output = Run("window focus\nkey XF86Search\ndump\nquit\n");
            Assert.DoesNotContain("Layer DefaultLayer", output);
        }

        [Fact]
        public void BixbyGetsItsStateAndSearchActionsAnswered()
        {
            // Four one-second waits come before the first assistant command, so the app is fully
            // up when asked for its state and then for a search.
            string output = Run("wait 1000\nwait 1000\nwait 1000\nwait 1000\nbixby state\nbixby TVSearchAll.Search action=search keyword=net\nwait 1000\nquit\n");
            Assert.Contains("bixby-state SUCCESS", output);
            Assert.Contains("bixby-reply TVSearchAll.Search#1", output);
        }

        [Fact]
        public void TheKeywordOfAChosenResultIsKeptInTheHistory()
        {
            // Choosing the first result must write the keyword net into the storage file, which
            // the constructor had removed.
            Run(Search + "key Return\nwait 500\nquit\n");
            Assert.Contains("net", File.ReadAllText(StoragePath));
        }
    
        [Fact]
        public void AVoiceSearchPostsItsQueryAndShowsTheResults()
        {
            // The title term net goes into the POST body. The field shows the utterance search+net
            // with the + read as a space.
            string screen = Run("window focus\nvoice search raw={\"assistant_id\":\"org.tizen.voice-client\",\"search_terms\":[{\"field\":\"title\",\"keyword\":\"net\"},{\"field\":\"utterance\",\"keyword\":\"search+net\"}]}\nwait 1000\nwait 1000\ndump\nquit\n");
            Assert.Contains(server.Requests, r => r.StartsWith("POST /searchall/service/v7/programs?") && r.Contains("\"keyword\":\"net\""));
            Assert.Contains("InputFieldWide name=InputFieldW text=\"search net\"", screen);
            Assert.Contains("ResultList name=umd_movie_Layout", screen);
        }

        [Fact]
        public void APreloadBuildsNoScreenUntilTheLaunch()
        {
            // preloading=true starts the app hidden, so the first dump has no search root. The
            // appcontrol launch then builds the landing page, and the two dumps split into three
            // pieces.
            string output = Run("dump\nappcontrol caller=com.quavilor.tv.coba\nwait 200\ndump\nquit\n", args: "preloading=true");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Equal(3, screens.Length);
            Assert.DoesNotContain("searchRootView", screens[1]);
            Assert.Contains("LandingPageView name=landingPageScrollView", screens[2]);
        }

        [Fact]
        public void ALanguageChangeStopsTheVideoPlayerAndCloses()
        {
            // With the video player among the running apps, a language change terminates it. The
            // app then ends before the dump prints a window.
            string output = Run("language ko_KR\ndump\nquit\n", runningApps: new JArray("org.tizen.mycontent-video-player-tv"));
            Assert.Contains("terminate org.tizen.mycontent-video-player-tv", output);
            Assert.DoesNotContain("Layer DefaultLayer", output);
        }
    
        [Fact]
        public void TheFilesOfAUsbDriveThatMatchTheKeywordGetARowAndOpenInThePlayer()
        {
            // One drive with four files. Three of the titles contain net and holiday.jpg does not,
            // so exactly three thumbnails must appear.
            var usb = JArray.Parse("[{\"name\": \"USB\", \"mountPath\": \"/opt/media/USBDriveA1\", \"files\": ["
                + "{\"title\": \"network.mp4\", \"path\": \"/opt/media/USBDriveA1/network.mp4\", \"mediaType\": 3, \"width\": 1920, \"height\": 1080},"
                + "{\"title\": \"network.jpg\", \"path\": \"/opt/media/USBDriveA1/network.jpg\", \"mediaType\": 2, \"width\": 1920, \"height\": 1080},"
                + "{\"title\": \"holiday.jpg\", \"path\": \"/opt/media/USBDriveA1/holiday.jpg\", \"mediaType\": 2, \"width\": 1920, \"height\": 1080},"
                + "{\"title\": \"netsong.mp3\", \"path\": \"/opt/media/USBDriveA1/netsong.mp3\", \"mediaType\": 5}]}]");
            // Five Downs from the first result reach the drive's row and Return opens the first
            // file. Each later Down and Return opens the next one, giving the video, photo and
            // music launches asserted below.
            string screen = Run(Search + "wait 1000\ndump\nkey Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Return\nwait 500\n"
                + "key Down\nkey Return\nwait 500\nkey Down\nkey Return\nwait 500\nquit\n", usbStorage: usb);
            Assert.Contains("ResultList name=USB_PHOTO_Layout", screen);
            // Counts lines that are exactly the thumbnail's type name: one for each matching file,
            // so 3.
            Assert.Equal(3, screen.Split('\n').Count(l => l.Trim() == "USBThumbView"));
            Assert.Contains("launch org.tizen.mycontent-video-player-tv  app_id=searchall", screen);
            Assert.Contains("content_path=/opt/media/USBDriveA1/network.mp4", screen);
            Assert.Contains("launch org.tizen.mycontent-photo-player-tv  app_id=searchall", screen);
            Assert.Contains("content_path=/opt/media/USBDriveA1/network.jpg", screen);
            Assert.Contains("launch com.quavilor.tv.mycontents  caller_id=com.quavilor.tv.searchall deeplink_type=music_player music_info=/opt/media/USBDriveA1/netsong.mp3", screen);
        }

        [Fact]
        public void TheLandingPageShowsTheRecommendationsAndAChosenOneOpensItsProvider()
        {
            // With recommendations on, the landing page asks the terra path for the US. Return on
            // the focused recommendation opens its detail page in the store.
            string output = Run("window focus\nwait 1000\ndump\nkey Return\nwait 500\nquit\n", recommendations: true);
            Assert.Contains(server.Requests, r => r.StartsWith("GET /terra/service/v3/rec4search?country=US"));
            Assert.Contains("UgList name=Popular movies", output);
            Assert.Contains("UGThumbView focused", output);
            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=111", output);
        }

        [Fact]
        public void ThePrivacySettingsSwitchOffSavingRecentSearches()
        {
            string screen = Run("window focus\nkey Down\nkey Return\nwait 100\nkey Down\nkey Return\ndump\nquit\n");
            Assert.Contains("PopupBottom name=Settings", screen);
            Assert.Contains("TextTileSingleLine text=\"Show recent searches\" focused\n          Layout name=ComponentArea\n            Switch text=\"off\"", screen);
            Assert.Contains("\\u0022state\\u0022:false,\\u0022keywords", File.ReadAllText(StoragePath));
        }

        [Fact]
        public void ClearingTheRecentSearchesEmptiesTheirRowAndTheStore()
        {
            // A first run searches and chooses a result, so the second run starts with a recent
            // keyword and a recently viewed item already in storage.
            Run(Search + "wait 1000\nkey Return\nwait 1000\nquit\n");
            // Down and Right reach the keyword row's clear button. The first Return opens the
            // question and the second confirms it, leaving only the viewed row.
            string screen = Run("window focus\nwait 1000\nkey Down\nkey Right\nkey Return\ndump\nkey Return\nwait 200\ndump\nquit\n");
            string[] screens = screen.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Message text=\"Clear your recent searches from your screen?\"", screens[1]);
            Assert.DoesNotContain("RecentSearchKeywordList", screens[2]);
            Assert.Contains("RecentSearchSelectionList", screens[2]);
            Assert.Contains("\\u0022keywords\\u0022:\\u0022\\u0022", File.ReadAllText(StoragePath));
        }

        [Fact]
        public void TheKeyboardsCommandsEmptyTheFieldAndClearTheRecentSearches()
        {
            Run(Search + "wait 1000\nkey Return\nwait 1000\nquit\n");
            // Clear_current_str empties the typed oak and leaves one space in the field while the
            // history stays. IME_F34 then clears the recent searches, and Cancel closes the
            // keyboard before the second dump.
            string screen = Run("window focus\nwait 1000\nkey Up\nkey Return\ntype oak\nime command Clear_current_str\ndump\nime command IME_F34\nime Cancel\nwait 200\ndump\nquit\n");
            string[] screens = screen.Split("Layer DefaultLayer");
            Assert.Contains("InputFieldWide name=InputFieldW text=\" \" focused", screens[1]);
            Assert.Contains("RecentSearchKeywordList", screens[1]);
            Assert.DoesNotContain("RecentSearchKeywordList", screens[2]);
            Assert.Contains("\\u0022keywords\\u0022:\\u0022\\u0022", File.ReadAllText(StoragePath));
        }

        [Fact]
        public void ClearingTheRecentlyViewedEmptiesTheirRowAndTheStore()
        {
            Run(Search + "wait 1000\nkey Return\nwait 1000\nquit\n");
            string screen = Run("window focus\nwait 1000\nkey Right\nkey Return\ndump\nkey Return\nwait 200\ndump\nquit\n");
            string[] screens = screen.Split("Layer DefaultLayer");
            Assert.Contains("TextBox name=Message text=\"Clear recently viewed items from your screen?\"", screens[1]);
            Assert.DoesNotContain("RecentSearchSelectionList", screens[2]);
            Assert.Contains("RecentSearchKeywordList", screens[2]);
            Assert.Contains("\\u0022items\\u0022:\\u0022\\u0022", File.ReadAllText(StoragePath));
        }

        [Fact]
        public void ACancelledClearPopupGivesTheFocusBackToTheClearButtonOfItsRow()
        {
            Run(Search + "wait 1000\nkey Return\nwait 1000\nquit\n");
            // Each block opens a clear popup and cancels it with Right and Return: first on the
            // viewed row, then after Down on the keyword row. The TTS setting makes the app print
            // what the voice guide reads.
            string screen = Run("window focus\nwait 1000\nkey Right\nkey Return\nkey Right\nkey Return\ndump\n"
                + "key Down\nkey Right\nkey Return\nkey Right\nkey Return\ndump\nquit\n",
                more: JObject.Parse("{\"systemSettings\": {\"SYSTEM_SETTINGS_KEY_TTS_SUPPORT\": true}}"));
            string[] screens = screen.Split("Layer DefaultLayer");
            // The voice guide reads the landing page, the row and its focused item.
            Assert.Contains("tts Search,Find your favorite content,Search video content from around the world,Recently viewed,Category,1 item, Netflix,", screen);
            Assert.Contains("SearchOptionView name=deleteRsButton text=\"Clear all\" focused", screens[1]);
            Assert.Contains("TipIconButton name=clearHsButton focused", screens[2]);
        }

        [Fact]
        public void TheHiddenKeySequenceShowsTheSearchVersion()
        {
            // The digit sequence 1 2 3 2 1 opens the version popup. The version it shows comes
            // from the app itself.
            string screen = Run("window focus\nwait 100\nkey 1\nkey 2\nkey 3\nkey 2\nkey 1\nwait 200\ndump\nquit\n");
            Assert.Contains("TextBox name=Title text=\"Search Version\"", screen);
            Assert.Contains("TextBox name=Message text=\"7.24.04240\"", screen);
        }

        [Fact]
        public void AMovieOfAnInstalledProviderOpensInItsAppWithTheContentAndOtherwiseInTheStore()
        {
            // Without the provider installed, the movie's choice goes to the store's detail page
            // for StoreId 111.
            string output = Run(Search + "key Down\nkey Return\nwait 1000\nquit\n");
            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=111", output);
            // Lists the provider as installed and gives its search.format template. The content id
            // m1 fills %%CONTENT_ID%% to give play?id=m1 as the deep link value.
            var installed = JObject.Parse("{\"was\": {\"apps\": [{\"StoreId\": \"111\", \"AppId\": \"prime.tv\", \"Title\": \"Prime\"}]}, "
                + "\"applications\": {\"prime.tv\": {\"Metadata\": {\"http://quavilor.com/tv/metadata/search.format\": \"play?id=%%CONTENT_ID%%\"}}}}");
            output = Run(Search + "key Down\nkey Return\nwait 1000\nquit\n", more: installed);
            Assert.Contains("launch 111  CallerId=com.quavilor.tv.searchall Operation=DeepLink", output);
            Assert.Contains("\"values\": \"play?id=m1\"", output);
        }

        [Fact]
        public void AChannelOnAirIsTuned()
        {
            // Three Downs from the first result reach the channel on air, which the viewer tunes
            // with channel 7 and source 70.
            string output = Run(Search + "key Down\nkey Down\nkey Down\nkey Return\nwait 500\nquit\n");
            Assert.Contains("launch org.tizen.tv-viewer http://tizen.org/appcontrol/operation/view channel=7 source_id=70", output);
        }

        [Fact]
        public void AShowOfSeveralProvidersOpensTheDetailPageWhichTheBackKeyCloses()
        {
            // The arrows leave the focus on the page, not on the results behind it.
            string output = Run(Search + "key Down\nkey Down\nkey Return\nwait 500\nkey Down\nkey Left\ndump\nkey XF86Back\nwait 200\ndump\nquit\n");
            string[] screens = output.Split("Layer DefaultLayer");
            // Down and Left leave the focus on the page's Back button. XF86Back then hides the
            // page and returns the focus to the result behind it.
            Assert.Contains("Layout name=detailRootLayout\n        CommonTerra name=ContentsBrowserDetail\n          TextBox name=ContentId text=\"p7\"\n          ButtonBasicText name=Back text=\"Back\" focused", screens[1]);
            Assert.Contains("Layout name=detailRootLayout hidden", screens[2]);
            Assert.Contains("UGThumbView focused", screens[2]);
        }

        [Fact]
        public void ARatedMovieAsksForThePinAndOpensOnceItIsEntered()
        {
            // A rating age of 13 with PIN 1234 makes the rated movie ask for the PIN, which keys 1
            // 2 3 4 enter.
            var locked = JObject.Parse("{\"vconf\": {\"db/menu/broadcasting/parental_rating_age\": 13, \"db/menu/system/change_pin\": \"1234\"}}");
            string output = Run(Search + "key Down\nkey Return\nwait 200\ndump\nkey 1\nkey 2\nkey 3\nkey 4\nwait 1000\nquit\n", more: locked);
            // The store launch must appear after the popup in the output, so the launch waited for
            // the PIN.
            int popup = output.IndexOf("PopupBottom name=PinPopup");
            Assert.True(popup > 0, output);
            Assert.True(output.IndexOf("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=111") > popup, output);
        }

        [Fact]
        public void AfterThePinPopupIsCancelledTheFocusIsBackOnTheRatedMovie()
        {
            var locked = JObject.Parse("{\"vconf\": {\"db/menu/broadcasting/parental_rating_age\": 13, \"db/menu/system/change_pin\": \"1234\"}}");
            // Down and Return cancel the popup, and the next Return must open the PIN popup again
            // for the same movie. The first app's id must never be launched.
            string output = Run(Search + "key Down\nkey Return\nwait 200\nkey Down\nkey Return\nwait 200\nkey Return\nwait 200\nkey 1\nkey 2\nkey 3\nkey 4\nwait 1000\nquit\n", more: locked);
            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=111", output);
            Assert.DoesNotContain("widget_id=3201907018807", output);
        }

        [Fact]
        public void TheKeywordFieldHintsTheServersSearchDomains()
        {
            // Five seconds of waiting leaves time for the domains request, whose answer becomes
            // the field's hint text.
            string screen = Run("window focus\nwait 1000\nwait 1000\nwait 1000\nwait 1000\nwait 1000\ndump\nquit\n");
            Assert.Contains(server.Requests, r => r.StartsWith("GET /searchall/service/v7/domains?country=US"));
            Assert.Contains("InputFieldWide name=InputFieldW text=\"Movies, TV shows, Apps\"", screen);
        }

        [Fact]
        public void ThePauseLiftsTheMenuLocksThatTheResumeSets()
        {
            // The menu locks and unlocks are logged on standard error, so they are checked in log
            // rather than in the returned output.
            Run("window focus\nresume\nwait 100\npause\nquit\n");
            string text = log.ToString();
            int locks = text.IndexOf("I/SETTINGS: com.quavilor.tv.searchall locks picturesize,3d,pip,resetpicture,broadcasting,setup,osd-language,self-diagnosis-reset,sm-zoom-to-fill");
            Assert.True(locks > 0, text);
            // The unlock is searched for only after the first OnPause that follows the lock, which
            // enforces the order: lock on resume, then pause, then unlock.
            Assert.True(text.IndexOf("I/SETTINGS: com.quavilor.tv.searchall unlocks its items", text.IndexOf("OnPause", locks)) > 0, text);
        }

        [Fact]
        public void AKeywordWithNoResultsShowsTheNoResultPage()
        {
            // Replaces the server with one serving the noresults folder. Dispose ends this new one
            // at the end of the test.
            server.Dispose();
            server = new StubServer(Path.Combine(Data, "noresults")).Start();
            string screen = Run(Search + "dump\nquit\n");
            Assert.Contains("SearchNoResult\n            Layout name=noResultSLayout\n              TextBox name=noResultText text=\"No search results found", screen);
            Assert.DoesNotContain("ResultList", screen);
        }

        [Fact]
        public void TheResultsSeenAndTheOneChosenAreLogged()
        {
            string output = Run(Search + "key Return\nwait 500\nquit\n");
            // The impression event names the result page and the best-match group. The selection
            // event gives location 1 in Top results and search method ime.
            Assert.Contains("eventlog 23_search GROUP_IMPRESSION EV903 {appver=7.24.04240;target_group=;previous_page=na;current_page=FULLSCREEN_RESULT_PAGE;group_tag=search_result_best_match", output);
            Assert.Contains("eventlog 23_search VW_SELECT EV003_VW {appver=7.24.04240;target_group=;type=app;screen=full;category=Top results;location=1;search_method=ime;title=Netflix;", output);
        }

        [Fact]
        public void TheVoiceGuideReadsTheResultsAndTheInfoAreaShowsTheirKind()
        {
            // A movie's info area shows its provider's logo; an installed app reads as Installed.
            var tts = JObject.Parse("{\"systemSettings\": {\"SYSTEM_SETTINGS_KEY_TTS_SUPPORT\": true}, "
                + "\"was\": {\"apps\": [{\"StoreId\": \"3201907018808\", \"AppId\": \"kids.tv\", \"Title\": \"Netflix Kids\"}]}}");
            string output = Run(Search + "key Down\nwait 500\ndump\nkey Down\nkey Down\nkey Down\nkey Right\nwait 500\ndump\nquit\n", more: tts);
            Assert.Contains("tts Search results, Search keyword, net, Best match for net, Category, 1 item, Netflix,", output);
            Assert.Contains("tts Movies, Category, 1 item, The Net, Prime, Free, 16,", output);
            // A regular expression is used because the logo's text varies; any non-empty quoted
            // value passes.
            Assert.Matches("TextBox name=titleText text=\"The Net\"\n +Layout name=infoBgLayout\n +Layout name=cpLogoListBgLayout\n +ImageBox name=cpLogos_0 text=\"[^\"]+\"\n", output);
            Assert.Contains("Netflix Kids, Installed,", output);
            Assert.Contains("TextBox name=addtionalInfoText_3 text=\"Installed\"\n", output);
        }

        [Fact]
        public void WithoutTheTermsAgreedTheSearchOffersTheirSetup()
        {
            // TERMS_AND_CONDITION 0 overrides the default 1 through Merge. The search then never
            // reaches programs, and Return launches the setup wizard.
            var terms = JObject.Parse("{\"systemSettings\": {\"TERMS_AND_CONDITION\": 0}}");
            string output = Run(Search + "dump\nkey Return\nwait 200\nquit\n", more: terms);
            Assert.Contains("TextBox name=Message text=\"Agree to the terms and conditions to use this feature now.\"", output);
            Assert.Contains("launch org.tizen.wizard  type=SMARTHUB_SETUP launcher=com.quavilor.tv.searchall", output);
            Assert.DoesNotContain(server.Requests, r => r.Contains("/programs?"));
        }

        [Fact]
        public void AVoiceOrdinalChoosesTheItemCountedFromTheFocusedOne()
        {
            // After the voice search, four Downs move the focus. voice select 2 then picks the
            // second item counted from the focused one, logged as location 2 in Apps with method
            // voice.
            string output = Run("window focus\nvoice search raw={\"assistant_id\":\"org.tizen.voice-client\",\"search_terms\":[{\"field\":\"title\",\"keyword\":\"net\"},{\"field\":\"utterance\",\"keyword\":\"search+net\"}]}\nwait 1000\nwait 1000\n"
                + "key Down\nkey Down\nkey Down\nkey Down\nvoice select 2\nwait 1000\nquit\n");
            Assert.Contains("eventlog 23_search VW_SELECT EV003_VW {appver=7.24.04240;target_group=;type=app;screen=full;category=Apps;location=2;search_method=voice;title=Netflix Kids;", output);
            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=3201907018808", output);
        }

        [Fact]
        public void AVoiceSearchWhileHiddenShowsThePartialResultsWhichBackCloses()
        {
            // Preloaded and never launched, the app answers the voice search with partial results.
            // Back closes them, so only the first dump prints a layer header.
            string output = Run("voice search raw={\"assistant_id\":\"org.tizen.voice-client\",\"search_terms\":[{\"field\":\"title\",\"keyword\":\"net\"},{\"field\":\"utterance\",\"keyword\":\"search+net\"}]}\n"
                + "wait 1000\nwait 1000\ndump\nkey XF86Back\ndump\nquit\n", args: "preloading=true");
            Assert.Contains("launch com.quavilor.tv.utterance-recommender-core  context_hint={\"app_id\":\"com.quavilor.tv.searchall\",\"state_id\":\"partialResultState\"", output);
            Assert.Contains("PartialResultList name=best_match_Layout", output);
            // Assert.Single requires exactly one matching line.
            Assert.Single(output.Split('\n'), l => l == "Layer DefaultLayer");
        }

        [Fact]
        public void TheHiddenDebugPopupSwitchesTheTunableCheckOff()
        {
            // The eight digits open the debug popup and eight Ups reach Menu 1. Return turns its
            // check off, and the choice is saved as TunableCheck OFF in storage.
            string screen = Run("window focus\nwait 100\nkey 2\nkey 0\nkey 2\nkey 0\nkey 0\nkey 7\nkey 0\nkey 6\nwait 200\nkey Up\nkey Up\nkey Up\nkey Up\nkey Up\nkey Up\nkey Up\nkey Up\nkey Return\nwait 100\ndump\nquit\n");
            Assert.Contains("TextBox name=Title text=\"Bixby Debug Popup\"", screen);
            Assert.Contains("ButtonBasicText name=Menu 1 text=\"1.Tunable check logic: OFF\" focused", screen);
            Assert.Contains("\"TunableCheck\":\"OFF\"", File.ReadAllText(StoragePath));
        }

        [Fact]
        public void TheHiddenDebugPopupExportsTheTvInfoToAUsbDrive()
        {
            // The drive's folder is a temporary directory, removed first so that the file found
            // afterwards must come from this run.
            string usb = Path.Combine(Path.GetTempPath(), "searchdebug-usb");
            if (Directory.Exists(usb)) Directory.Delete(usb, true);
            var drive = JObject.Parse("{\"source\": {\"list\": [{\"sourceType\": \"53\"}]}}");
            // The source list's uniqueKey names the folder that the export writes into.
            drive["source"]["list"][0]["uniqueKey"] = usb;
            // Menu 4 (Up from OK reaches Menu 8, the nearest) writes the TV's info to the drive the source list names.
            Run("window focus\nwait 100\nkey 2\nkey 0\nkey 2\nkey 0\nkey 0\nkey 7\nkey 0\nkey 6\nwait 200\nkey Up\nkey Up\nkey Up\nkey Up\nkey Up\nkey Return\nwait 100\nquit\n", more: drive);
            Assert.True(File.Exists(Path.Combine(usb, "searchdebug", "dummy_tvinfo.txt")));
        }

        [Fact]
        public void WhileTheAppListSyncsAChosenAppWaitsWithAMessage()
        {
            // A sync state of NONE makes the chosen app wait with the update message, and no store
            // launch happens.
            var syncing = JObject.Parse("{\"was\": {\"dbSyncState\": \"NONE\"}}");
            string output = Run(Search + "key Return\nwait 500\ndump\nquit\n", more: syncing);
            Assert.Contains("TextBox name=Message text=\"Smart Hub is being updated. Try again later.\"", output);
            Assert.DoesNotContain("launch com.quavilor.tv.store", output);
        }

        [Fact]
        public void AChoiceMadeWithTheScreenOffAsksTheAOVServiceToOpenNormally()
        {
            // power ScreenOff comes before the search, so the choice also launches the aov-service
            // app with normal_open besides the store.
            string output = Run("power ScreenOff\n" + Search + "key Return\nwait 500\nquit\n");
            Assert.Contains("launch com.quavilor.tv.store  Sub_Menu=detail widget_id=3201907018807", output);
            Assert.Contains("launch com.quavilor.tv.aov-service http://tizen.org/appcontrol/operation/default event=normal_open", output);
        }

        [Fact]
        public void WithVoiceSupportTheLandingPageSuggestsThingsToSay()
        {
            // Voice recognition support and a regional language make the recommended landing page
            // show Try saying with three hints and no promotion.
            var voice = JObject.Parse("{\"systemInfo\": {\"com.quavilor/featureconf/voice.voice_recognition_support\": true}, \"systemSettings\": {\"REGIONALINFO_LANGUAGE\": \"en_US\"}}");
            string screen = Run("window focus\nwait 500\ndump\nquit\n", recommendations: true, more: voice);
            Assert.Contains("TrySayingTextBox name=trySayingText text=\"Try saying\"", screen);
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("HintTextBox name=hintText")));
            Assert.DoesNotContain("Promotion", screen);
        }

        [Fact]
        public void AGameOpensInTheGamingHubATVPlusChannelIsTunedAndAVideoOpensInYouTubeWithItsLink()
        {
            server.Dispose();
            // The kinds folder serves results of three kinds: a game, a channel and a video.
            server = new StubServer(Path.Combine(Data, "kinds")).Start();
            // The installed app's launch_search_v.link prefix, watch?v=, joined with the video id
            // v42 gives the payload watch?v=v42.
            var youtube = JObject.Parse("{\"was\": {\"apps\": [{\"StoreId\": \"111299001912\", \"AppId\": \"youtube.tv\", \"Title\": \"YouTube\"}]}, "
                + "\"applications\": {\"youtube.tv\": {\"Metadata\": {\"http://quavilor.com/tv/metadata/launch_search_v.link\": \"watch?v=\"}}}}");
            // Return opens the game, Right and Return tune the channel, and Down and Return open
            // the video.
            string output = Run(Search + "key Return\nwait 500\nkey Right\nkey Return\nwait 500\nkey Down\nkey Return\nwait 1000\nquit\n", more: youtube);
            Assert.Contains("launch com.quavilor.tv.gaminghub  __K_SPLASH_SCREEN=LA_UI_DEFAULT DeeplinkType=detail DeeplinkId=g9", output);
            Assert.Contains("launch org.tizen.tv-viewer http://tizen.org/appcontrol/operation/view channel=1041", output);
            Assert.Contains("launch 111299001912  CallerId=com.quavilor.tv.searchall Operation=DeepLink RelocateBelowApp=com.quavilor.tv.searchall PayLoad=watch?v=v42", output);
        }

        [Fact]
        public void ABixbyTuneTunesOnlyAChannelTheTVReceives()
        {
            // Only channel 7 is in the broadcast list. The tune to 9 therefore launches nothing,
            // and the tune to 7 is the single viewer launch.
            var channels = JObject.Parse("{\"broadcast\": {\"channels\": [{\"ChannelName\": \"News 7\", \"ChannelNumber\": \"7\"}]}}");
            string output = Run("wait 1000\nwait 1000\nwait 1000\nwait 1000\nbixby TVSearchAll.Tune type=umd_channel channelnumber=9\nwait 200\n"
                + "bixby TVSearchAll.Tune type=umd_channel channelnumber=7\nwait 200\nquit\n", more: channels);
            Assert.Single(output.Split('\n'), l => l.StartsWith("launch org.tizen.tv-viewer"));
            Assert.Contains("launch org.tizen.tv-viewer http://tizen.org/appcontrol/operation/view channel=7", output);
        }
    }
}
