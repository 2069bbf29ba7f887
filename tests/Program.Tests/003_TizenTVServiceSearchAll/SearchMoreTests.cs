// More of the search app's jobs, run from SearchAll's start as in SearchAllTests (same setup and helpers).
using System.IO;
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
    }
}
