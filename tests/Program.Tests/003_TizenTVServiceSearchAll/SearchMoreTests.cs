// More of the search app's jobs, run from SearchAll's start as in SearchAllTests (same setup and helpers).
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stub;
using Xunit;

namespace Program.Tests.SearchAll
{
    public partial class SearchAllTests
    {
        /// <summary>
        /// Serve swaps the shared stub server for one that serves folder. Tests that build their
        /// replies call it before writing files, because the reply text has to carry
        /// server.Address.
        /// </summary>
        private void Serve(string folder)
        {
            // The old server is disposed before the new one starts, so only one stub server
            // answers at a time.
            server.Dispose();
            server = new StubServer(folder).Start();
        }

        [Fact]
        public void ArtAndAmbientOpenInTheArtAppAndAWebResultInTheBrowser()
        {
            Serve(Path.Combine(Data, "more"));
            // Return opens the first tile, then Right and Return open the second and the third,
            // each followed by a short wait for its launch.
            string output = Run(Search + "dump\nkey Return\nwait 200\nkey Right\nkey Return\nwait 200\nkey Right\nkey Return\nwait 200\nquit\n");
            // The web result's tile shows its URL as its title.
            Assert.Contains("ThumbBaseView\n                  Layout name=MainImage\n                  TextBox name=defaultTitleText text=\"http://net.example/\"", output);
            Assert.Contains("launch org.tizen.art-app  PayLoad=art42 caller_id=com.quavilor.tv.searchall", output);
            Assert.Contains("launch org.tizen.art-app  PayLoad=amb7 caller_id=com.quavilor.tv.searchall", output);
            Assert.Contains("launch org.tizen.browser  http://net.example/ launchType=Volt", output);
        }

        [Fact]
        public void ATVPlusMovieOpensOnItsChannelAndSearchCloses()
        {
            Serve(Path.Combine(Data, "more"));
            // Three Rights move the focus to the TV Plus movie tile.
            string output = Run(Search + "key Right\nkey Right\nkey Right\nkey Return\nwait 200\ndump\nquit\n");
            Assert.Contains("launch org.tizen.tv-viewer http://tizen.org/appcontrol/operation/view channel=2001 provider_id=pv1 service_id=sv9 title=Net Movie", output);
            // No dump output appears: the launch on the channel closed search before the dump.
            Assert.DoesNotContain("Layer DefaultLayer", output);
        }

        [Fact]
        public void ARecommendedPosterIsDownloadedForItsTile()
        {
            string folder = TestHost.Folder("searchposter");
            Serve(folder);
            // The poster URL is inserted only into the recommendation titled "The Network",
            // pointing at this test's server.
            string rec = File.ReadAllText(Path.Combine(Data, "terra", "service", "v3", "rec4search"))
                .Replace("\"title\": \"The Network\",", "\"title\": \"The Network\", \"image_url\": \"" + server.Address + "/img/p1.jpg\",");
            Directory.CreateDirectory(Path.Combine(folder, "terra", "service", "v3"));
            File.WriteAllText(Path.Combine(folder, "terra", "service", "v3", "rec4search"), rec);
            Directory.CreateDirectory(Path.Combine(folder, "img"));
            File.WriteAllText(Path.Combine(folder, "img", "p1.jpg"), "poster");
            // The run only focuses the window and waits, so the poster download comes from the
            // recommendations alone.
            Run("window focus\nwait 1000\nwait 1000\nquit\n", recommendations: true);
            Assert.Contains(server.Requests, r => r.StartsWith("GET /img/p1.jpg"));
            // The image loader's completion line in the log shows that the download finished.
            Assert.Contains("[IDM] done!", log.ToString());
        }

        [Fact]
        public void ARecommendationReplyThatFailsToParseTakesTheLoadingRowAway()
        {
            // The only recommendation has no license, so its group fails to parse.
            string folder = TestHost.Folder("searchbadrec");
            Serve(folder);
            // Removing the license field leaves the only recommendation without one.
            string rec = File.ReadAllText(Path.Combine(Data, "terra", "service", "v3", "rec4search")).Replace(", \"license\": \"free\"", "");
            // CreateDirectory returns the folder's DirectoryInfo, whose FullName is the path the
            // reply file is written under.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "terra", "service", "v3")).FullName, "rec4search"), rec);
            string screen = Run("window focus\nwait 1000\ndump\nquit\n", recommendations: true);
            Assert.Contains(server.Requests, r => r.StartsWith("GET /terra/service/v3/rec4search?"));
            // The settings option is still on the landing page even though the recommendation
            // group failed.
            Assert.Contains("SearchOptionView name=Settings", screen);
            Assert.DoesNotContain("SearchLoading", screen);
        }
    
        [Fact]
        public void WithThreeViewedItemsTheLandingPageShowsOnceItsImagesLoadAndATileOpens()
        {
            // Three viewed items and two recommendations (the second with a poster): the landing page waits for its images.
            string folder = TestHost.Folder("searchlanding");
            Serve(folder);
            // The v7 search replies are copied into this server's folder so that the first run's
            // searches have results to open.
            string v7 = Directory.CreateDirectory(Path.Combine(folder, "searchall", "service", "v7")).FullName;
            foreach (string file in Directory.GetFiles(Path.Combine(Data, "searchall", "service", "v7"))) File.Copy(file, Path.Combine(v7, Path.GetFileName(file)));
            string rec = File.ReadAllText(Path.Combine(Data, "terra", "service", "v3", "rec4search"));
            // start is the first recommendation item and end is the close of the last list. For
            // example, in "[{\"content_detail\"...}]}]" the substring is the item text alone. It
            // is copied as p2 with a poster and inserted at end, after ", ", so the list holds two
            // items.
            int start = rec.IndexOf("{\"content_detail\""), end = rec.LastIndexOf("]}]");
            string poster = rec.Substring(start, end - start).Replace("\"p1\", \"title\": \"The Network\",", "\"p2\", \"title\": \"Net Force\", \"image_url\": \"" + server.Address + "/p2.jpg\",");
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "terra", "service", "v3")).FullName, "rec4search"), rec.Insert(end, ", " + poster));
            // This run opens three results one after another. The second Run finds them as viewed
            // items on its landing page.
            Run(Search + "key Return\nwait 500\nkey Down\nkey Return\nwait 500\nkey Down\nkey Return\nwait 500\nquit\n", recommendations: true);
            string output = Run("window focus\nwait 1000\ndump\nkey Return\nwait 500\ndump\nquit\n", recommendations: true);
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.DoesNotContain("Window hidden", output);
            Assert.Contains("RecentSearchSelectionList name=Recently viewed", screens[1]);
            Assert.Contains("RecentProgramThumbView focused", screens[1]);
            Assert.Contains("RecentAppsThumbView", screens[1]);
            // The two recommendations each give one UGThumbView line in the first dump.
            Assert.Equal(2, screens[1].Split('\n').Count(l => l.Trim().StartsWith("UGThumbView")));
            // Return on the focused viewed program opens its detail page, with content id p7.
            Assert.Contains("CommonTerra name=ContentsBrowserDetail\n          TextBox name=ContentId text=\"p7\"", screens[2]);
        }

        [Fact]
        public void WithFiveViewedArtItemsTheLandingPageShowsOnceTheirImagesLoad()
        {
            // Five viewed art and ambient items with thumbnails (stored as search stores them) and one recommendation:
            // the landing page waits for two image loads, which only the viewed tiles can bring.
            string folder = TestHost.Folder("searchart");
            Serve(folder);
            File.Copy(Path.Combine(Data, "terra", "service", "v3", "rec4search"), Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "terra", "service", "v3")).FullName, "rec4search"));
            Directory.CreateDirectory(Path.Combine(folder, "img"));
            var items = new JArray();
            for (int i = 1; i <= 5; i++)
            {
                string url = server.Address + "/img/a" + i + ".jpg";
                File.WriteAllText(Path.Combine(folder, "img", "a" + i + ".jpg"), "image");
                // Only the fifth item is ambient. rawData holds the item's own JSON as a string
                // with no formatting.
                var raw = new JObject { ["type"] = i == 5 ? "ambient" : "art", ["title"] = "Lake " + i, ["search_id"] = "a" + i, ["deeplink_info"] = "lake" + i, ["image_url"] = url };
                items.Add(new JObject { ["search_id"] = "a" + i, ["title"] = "Lake " + i, ["thumbnail"] = url, ["rawData"] = raw.ToString(Formatting.None) });
            }
            // The item list is stored as a JSON string inside the selection, and the selection in
            // turn as a string under its key, so the storage nests two levels of string-encoded
            // JSON.
            var selection = new JObject { ["state"] = true, ["items"] = items.ToString(Formatting.None) };
            Directory.CreateDirectory(Path.GetDirectoryName(StoragePath));
            // The storage is written before the run, so the landing page starts with the five
            // viewed items.
            File.WriteAllText(StoragePath, new JObject { ["recent_search_selection"] = selection.ToString(Formatting.None) }.ToString());
            string output = Run("window focus\nwait 1000\nwait 1000\ndump\nquit\n", recommendations: true);
            Assert.DoesNotContain("Window hidden", output);
            // Each of the five viewed items gives one RecentThumbView line.
            Assert.Equal(5, output.Split('\n').Count(l => l.Trim().StartsWith("RecentThumbView")));
            Assert.Contains("UGThumbView", output);
            // A voice search's full results left with Back (the window hidden, no longer transparent): the next launch
            // builds the landing page, which shows once its images load.
            string v7 = Directory.CreateDirectory(Path.Combine(folder, "searchall", "service", "v7")).FullName;
            foreach (string file in Directory.GetFiles(Path.Combine(Data, "searchall", "service", "v7"))) File.Copy(file, Path.Combine(v7, Path.GetFileName(file)));
            // With preloading=true, the voice search shows partial results. Saying More opens the
            // full results, Back hides them, and the app control launches search again.
            output = Run("voice search raw={\"assistant_id\":\"org.tizen.voice-client\",\"search_terms\":[{\"field\":\"title\",\"keyword\":\"net\"},{\"field\":\"utterance\",\"keyword\":\"search+net\"}]}\n"
                + "wait 1000\nwait 1000\nvoice navigate More\nwait 1000\nkey XF86Back\nappcontrol\nwait 1000\nwait 1000\ndump\nquit\n", recommendations: true, args: "preloading=true");
            Assert.Contains("LandingPageView name=landingPageScrollView", output);
            Assert.DoesNotContain("Window hidden", output);
        }

        [Fact]
        public void BixbyLaunchesAndDeeplinksOpenTheProvidersApp()
        {
            // The installed apps map store ids to app ids. The metadata gives Prime a content-id
            // template and the second app a launch link prefix.
            var installed = JObject.Parse("{\"was\": {\"apps\": [{\"StoreId\": \"111\", \"AppId\": \"prime.tv\", \"Title\": \"Prime\"}, {\"StoreId\": \"111299001912\", \"AppId\": \"youtube.tv\", \"Title\": \"YouTube\"}]}, "
                + "\"applications\": {\"prime.tv\": {\"Metadata\": {\"http://quavilor.com/tv/metadata/search.format\": \"play?id=%%CONTENT_ID%%\"}}, "
                + "\"youtube.tv\": {\"Metadata\": {\"http://quavilor.com/tv/metadata/launch_search_vq.link\": \"M?vq=\"}}}}");
            // The contentid m%2F1 is URL-encoded, so the template receives m/1.
            string output = Run("wait 1000\nwait 1000\nwait 1000\nwait 1000\nbixby TVSearchAll.Launch appid=111\nwait 200\nbixby TVSearchAll.Deeplink appid=111 contentid=m%2F1 umdProgramType=movie\nwait 200\n"
                + "bixby TVSearchAll.CPSearchDeeplink type=youtube utterance=net param=x%26launch%3Dinternalvoice intent=i\nwait 200\nquit\n", more: installed);
            Assert.Contains("launch 111  CallerId=com.quavilor.tv.searchall Operation=default", output);
            Assert.Contains("\"values\": \"play?id=m/1\"", output);
            // The payload is the link prefix M?vq=, followed by the decoded param
            // x&launch=internalvoice, which appears as launch=voice, and then va= with the intent
            // i.
            Assert.Contains("launch 111299001912  CallerId=com.quavilor.tv.searchall Operation=DeepLink RelocateBelowApp=com.quavilor.tv.searchall PayLoad=M?vq=x&launch=voice&va=i", output);
        }

        [Fact]
        public void ABixbyOpenWithAKeywordShowsItsResultsAndABixbyCloseEndsSearch()
        {
            string output = Run("wait 1000\nwait 1000\nwait 1000\nwait 1000\nbixby tvLauncher.Open keyword=net\nwait 1000\nwait 1000\ndump\n"
                + "bixby TVSearchAll.Search action=getTVStatus\nwait 200\nbixby tvLauncher.Close\nwait 200\ndump\nquit\n",
                more: JObject.Parse("{\"systemSettings\": {\"SYSTEM_SETTINGS_KEY_SYSTEM_SETTINGS_VIDEO_OPTIONS_PICTURE_OPTIONS_BLOCK_PROGRAM\": 1}}"));
            Assert.Contains("InputFieldWide name=InputFieldW text=\"net\"", output);
            Assert.Contains("ResultList name=app_Layout", output);
            // The status request is the second voice action in the script, so its reply carries
            // #2.
            Assert.Contains("bixby-reply TVSearchAll.Search#2 {\"gpmurl_eden\":\"\",\"gpmurl_search\":\"" + server.Address + "\"", output);
            Assert.Contains("\"programratinglock\":\"True\"", output);
            // Only one dump printed a layer: Close ended search before the second dump.
            Assert.Single(output.Split('\n'), l => l == "Layer DefaultLayer");
        }
    
        /// <summary>
        /// The voice search for "river" sends a title term and an utterance term, then waits two
        /// seconds for the results.
        /// </summary>
        private const string VoiceRiver = "voice search raw={\"assistant_id\":\"org.tizen.voice-client\",\"search_terms\":[{\"field\":\"title\",\"keyword\":\"river\"},{\"field\":\"utterance\",\"keyword\":\"search+river\"}]}\nwait 1000\nwait 1000\n";

        [Fact]
        public void TheVoiceGuideReadsTheItemTheFocusMovesToInThePartialResults()
        {
            Serve(Path.Combine(Data, "river"));
            // TTS support is on in the system settings, so the output records what is read.
            var tts = JObject.Parse("{\"systemSettings\": {\"SYSTEM_SETTINGS_KEY_TTS_SUPPORT\": true}}");
            string output = Run(VoiceRiver + "key Right\nwait 500\nquit\n", more: tts, args: "preloading=true");
            // The category is read as the focus moves in, then the item that the focus moves to.
            Assert.Contains("tts Search results, Best match for search river, Category, 4 items, Riverside Radio,\ntts River Painting,\n", output);
        }

        [Fact]
        public void ClosingADetailPageOpenedFromThePartialResultsSetsSearchToTheForegroundAgain()
        {
            Serve(Path.Combine(Data, "river"));
            string output = Run(VoiceRiver + "key Right\nkey Right\nkey Right\nkey Return\nwait 500\ndump\nkey Return\nwait 500\nquit\n", args: "preloading=true");
            Assert.Contains("TextBox name=ContentId text=\"p9\"", output);
            string text = log.ToString();
            // launch is where the Background line starts. The Foreground line has to come after
            // it, so the text is searched from that index, and the log is printed when the check
            // fails.
            int launch = text.IndexOf("----- UIType Background");
            Assert.True(launch > 0 && text.IndexOf("----- UIType Foreground", launch) > 0, text);
        }

        [Fact]
        public void SayingMoreOverThePartialResultsOpensTheFullResults()
        {
            string output = Run("voice search raw={\"assistant_id\":\"org.tizen.voice-client\",\"search_terms\":[{\"field\":\"title\",\"keyword\":\"net\"},{\"field\":\"utterance\",\"keyword\":\"search+net\"}]}\n"
                + "wait 1000\nwait 1000\nvoice navigate More\nwait 1000\ndump\nquit\n", args: "preloading=true");
            // Saying More writes the view-more event log line with its method set to viewmore.
            Assert.Contains("eventlog 23_search VIEWMORE EV004 {appver=7.24.04240;target_group=;method=viewmore}", output);
            Assert.Contains("ResultList name=app_Layout", output);
            // The partial list is gone once the full results show.
            Assert.DoesNotContain("PartialResultList", output);
        }
    }
}
