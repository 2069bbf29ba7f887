// More of the search app's jobs, run from SearchAll's start as in SearchAllTests (same setup and helpers).
using System.IO;
using Newtonsoft.Json.Linq;
using Stub;
using Xunit;

namespace Program.Tests.SearchAll
{
    public partial class SearchAllTests
    {
        private void Serve(string folder)
        {
            server.Dispose();
            server = new StubServer(folder).Start();
        }

        [Fact]
        public void ArtAndAmbientOpenInTheArtAppAndAWebResultInTheBrowser()
        {
            Serve(Path.Combine(Data, "more"));
            string output = Run(Search + "dump\nkey Return\nwait 200\nkey Right\nkey Return\nwait 200\nkey Right\nkey Return\nwait 200\nquit\n");
            Assert.Contains("ThumbBaseView\n                  Layout name=MainImage\n                  TextBox name=defaultTitleText text=\"http://net.example/\"", output);
            Assert.Contains("launch org.tizen.art-app  PayLoad=art42 caller_id=com.quavilor.tv.searchall", output);
            Assert.Contains("launch org.tizen.art-app  PayLoad=amb7 caller_id=com.quavilor.tv.searchall", output);
            Assert.Contains("launch org.tizen.browser  launchType=Volt", output);
        }

        [Fact]
        public void ATVPlusMovieOpensOnItsChannelAndSearchCloses()
        {
            Serve(Path.Combine(Data, "more"));
            string output = Run(Search + "key Right\nkey Right\nkey Right\nkey Return\nwait 200\ndump\nquit\n");
            Assert.Contains("launch org.tizen.tv-viewer http://tizen.org/appcontrol/operation/view channel=2001 provider_id=pv1 service_id=sv9 title=Net Movie", output);
            Assert.DoesNotContain("Layer DefaultLayer", output);
        }

        [Fact]
        public void ARecommendedPosterIsDownloadedForItsTile()
        {
            string folder = TestHost.Folder("searchposter");
            Serve(folder);
            string rec = File.ReadAllText(Path.Combine(Data, "terra", "service", "v3", "rec4search"))
                .Replace("\"title\": \"The Network\",", "\"title\": \"The Network\", \"image_url\": \"" + server.Address + "/img/p1.jpg\",");
            Directory.CreateDirectory(Path.Combine(folder, "terra", "service", "v3"));
            File.WriteAllText(Path.Combine(folder, "terra", "service", "v3", "rec4search"), rec);
            Directory.CreateDirectory(Path.Combine(folder, "img"));
            File.WriteAllText(Path.Combine(folder, "img", "p1.jpg"), "poster");
            Run("window focus\nwait 1000\nwait 1000\nquit\n", recommendations: true);
            Assert.Contains(server.Requests, r => r.StartsWith("GET /img/p1.jpg"));
            Assert.Contains("[IDM] done!", log.ToString());
        }
    
        [Fact]
        public void BixbyLaunchesAndDeeplinksOpenTheProvidersApp()
        {
            var installed = JObject.Parse("{\"was\": {\"apps\": [{\"StoreId\": \"111\", \"AppId\": \"prime.tv\", \"Title\": \"Prime\"}, {\"StoreId\": \"111299001912\", \"AppId\": \"youtube.tv\", \"Title\": \"YouTube\"}]}, "
                + "\"applications\": {\"prime.tv\": {\"Metadata\": {\"http://quavilor.com/tv/metadata/search.format\": \"play?id=%%CONTENT_ID%%\"}}, "
                + "\"youtube.tv\": {\"Metadata\": {\"http://quavilor.com/tv/metadata/launch_search_vq.link\": \"M?vq=\"}}}}");
            string output = Run("wait 1000\nwait 1000\nwait 1000\nwait 1000\nbixby TVSearchAll.Launch appid=111\nwait 200\nbixby TVSearchAll.Deeplink appid=111 contentid=m%2F1 umdProgramType=movie\nwait 200\n"
                + "bixby TVSearchAll.CPSearchDeeplink type=youtube utterance=net param=x%26launch%3Dinternalvoice intent=i\nwait 200\nquit\n", more: installed);
            Assert.Contains("launch 111  CallerId=com.quavilor.tv.searchall Operation=default", output);
            Assert.Contains("\"values\": \"play?id=m/1\"", output);
            Assert.Contains("launch 111299001912  CallerId=com.quavilor.tv.searchall Operation=DeepLink RelocateBelowApp=com.quavilor.tv.searchall PayLoad=M?vq=x&launch=voice&va=i", output);
        }

        [Fact]
        public void ABixbyOpenWithAKeywordShowsItsResultsAndABixbyCloseEndsSearch()
        {
            string output = Run("wait 1000\nwait 1000\nwait 1000\nwait 1000\nbixby tvLauncher.Open keyword=net\nwait 1000\nwait 1000\ndump\n"
                + "bixby TVSearchAll.Search action=getTVStatus\nwait 200\nbixby tvLauncher.Close\nwait 200\ndump\nquit\n");
            Assert.Contains("InputFieldWide name=InputFieldW text=\"net\"", output);
            Assert.Contains("ResultList name=app_Layout", output);
            Assert.Contains("bixby-reply TVSearchAll.Search#2 {\"gpmurl_eden\":\"\",\"gpmurl_search\":\"" + server.Address + "\"", output);
            Assert.Single(output.Split('\n'), l => l == "Layer DefaultLayer");
        }
    
        [Fact]
        public void SayingMoreOverThePartialResultsOpensTheFullResults()
        {
            string output = Run("voice search raw={\"assistant_id\":\"org.tizen.voice-client\",\"search_terms\":[{\"field\":\"title\",\"keyword\":\"net\"},{\"field\":\"utterance\",\"keyword\":\"search+net\"}]}\n"
                + "wait 1000\nwait 1000\nvoice navigate More\nwait 1000\ndump\nquit\n", args: "preloading=true");
            Assert.Contains("eventlog 23_search VIEWMORE EV004 {appver=7.24.04240;target_group=;method=viewmore}", output);
            Assert.Contains("ResultList name=app_Layout", output);
            Assert.DoesNotContain("PartialResultList", output);
        }
    }
}
