// 022 CNCapsule through its start (Main, a device file and `message` commands carrying the voice engine's
// messages), and the device-status, feature-gate and pinyin rules it rests on.
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Platform;
using Stub;
using Tizen.TV.Service.CNCapsule;
using Xunit;

namespace Program.Tests.CNCapsule
{
    [Collection("Host")]
    public class CNCapsuleTests
    {
        /// <summary>
        /// The default assistant id keeps the app running (see AnotherDefaultAssistantEndsTheApp).
        /// The iot_app JSON names JD, which picks the IoT domain's label and icon.
        /// </summary>
        private const string Device = @"{""vconf"": {""db/multi-assistant/default_assistant_appid"": ""org.tizen.voice-app"",
            ""db/cnmedia/iot_app"": ""{\""iot_app\"":\""JD\""}""}}";

        private static string Run(string script, string device = Device)
        {
            // The entry point of the assembly holding PinYinConverter is the app's Main. It runs
            // inside TestHost.Run with the device file and the command script, and the test gets
            // the host's text output.
            MethodInfo main = typeof(PinYinConverter).Assembly.EntryPoint;
            return TestHost.Run(() => main.Invoke(null, new object[] { new string[0] }), device, script);
        }

        /// <summary>A `message` command carrying a voice-engine result of type 65535 with this iflytek block.</summary>
        private static string Result(string uitype, string iflytek) =>
            "message cnvoice_ui_port data={\"type\":\"65535\",\"viv\":{\"session_id\":\"s1\",\"uitype\":\"" + uitype + "\",\"vivdata\":{},\"params\":{\"iflytek\":" + iflytek + "}}}\n";

        [Fact]
        public void ResultsChooseTheirViewDomainAndIcon()
        {
            string output = Run(
                Result("qna", "{\"domain\":\"IoT\",\"text\":\"打开空调\",\"params\":{\"text\":\"好的\"}}") + "dump\n" +
                Result("qna", "{\"domain\":\"Utility_Calculator\",\"text\":\"一加一\",\"params\":{\"text\":\"2\"}}") + "dump\n");

            // With iot_app JD, the IoT domain shows "JD Smart Home" and the jdiot icon. The spoken
            // reply comes from the inner params.text.
            Assert.Contains("TextLabel name=UiType text=\"text\"\n    TextLabel name=Domain text=\"JD Smart Home\"\n    ImageView name=DomainIcon text=\"/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/res/images/domain/icon_domain_jdiot.png\"\n    TextLabel name=Text text=\"好的\"", output);
            // The Utility_Calculator domain switches the view type to utility and shows its short
            // name.
            Assert.Contains("TextLabel name=UiType text=\"utility\"\n    TextLabel name=Domain text=\"Calculator\"", output);
        }

        [Fact]
        public void NoResultThatSoundsLikeContentGoesToSearch()
        {
            // 店 sounds like 电 (DIAN4): the pinyin match still hears 电影 (film).
            string output = Run(Result("textandimage", "{\"domain\":\"no result\",\"text\":\"我想看店影\",\"params\":{\"text\":\"\"}}"));

            // The search launch carries the whole utterance as its keyword.
            Assert.Contains("launch com.quavilor.tv.searchall http://tizen.org/appcontrol/operation/default keyword=我想看店影", output);
        }

        [Fact]
        public void NoResultHintsKeepTheirDomainUnlessItIsForbiddenAndAnAnswerWithoutDataShowsTheNoResultMessage()
        {
            string output = Run(
                Result("textandimage", "{\"domain\":\"no result\",\"text\":\"明天天气\",\"params\":{\"text\":\"\"}}") + "dump\n" +
                Result("textandimage", "{\"domain\":\"no result\",\"text\":\"今天股票\",\"params\":{\"text\":\"\"}}").Replace("\"vivdata\":{},", "") + "dump\n");

            // Splitting on the layer header leaves the text before the first dump in dumps[0], so
            // dumps[1] and dumps[2] are the two dumps in order.
            string[] dumps = output.Split("Layer DefaultLayer");
            Assert.Contains("TextLabel name=Hint text=\"明天天气\"", dumps[1]);
            // The second result also has its vivdata removed. Its dump shows no hint but a message
            // view with non-empty text.
            Assert.DoesNotContain("Hint", dumps[2]);
            Assert.Contains("TextLabel name=UiType text=\"message\"", dumps[2]);
            Assert.Matches("TextLabel name=Text text=\"[^\"]+\"", dumps[2]);
            // Neither utterance sounds like content, so unlike the previous test nothing is
            // launched.
            Assert.DoesNotContain("launch ", output);
        }

        [Fact]
        public void ToastAndSpeechEnd()
        {
            string output = Run(
                "message cnvoice_ui_port data={\"type\":\"14\",\"viv\":{\"ClientFunctionCall\":{\"actionId\":\"NoWakeupUnSupport.ShowToast\"}}}\ndump\n" +
                "message cnvoice_ui_port data={\"type\":\"2\",\"event\":\"finishTTS\"}\ndump\n");

            // The trailing newline matches only the visible toast, before the next dump marks it
            // hidden.
            Assert.Contains("TextLabel name=Toast text=\"This function is not supported in continuous dialogue.\"\n", output);
            // finishTTS is forwarded to the voice client's IoT port.
            Assert.Contains("message org.tizen.voice-client vc_client_iot_port data=finishTTS", output);
            Assert.Contains("TextLabel name=Toast text=\"This function is not supported in continuous dialogue.\" hidden", output);
        }

        [Fact]
        public void DeviceNavigationAndOrdinalReachTheView()
        {
            string output = Run(
                "message cnvoice_ui_port data={\"type\":\"14\",\"viv\":{\"ClientFunctionCall\":{\"actionId\":\"IoT.SendNavCommand\",\"argumentsJson\":\"{\\\"uri\\\":\\\"iot://nav?NavCommand=LEFT\\\"}\"}}}\ndump\n" +
                "message cnvoice_ui_port data={\"type\":\"14\",\"viv\":{\"ClientFunctionCall\":{\"actionId\":\"IoT.SendOrdinalNumber\",\"argumentsJson\":\"{\\\"uri\\\":\\\"iot://sel?OrdinalNumber=3\\\"}\"}}}\ndump\n");

            // The navigation uri gives the number 0 with its command.
            Assert.Contains("TextLabel name=Selection text=\"0 LEFT\"", output);
            // The ordinal uri gives the number 3.
            Assert.Contains("TextLabel name=Selection text=\"3 iot\"", output);
        }

        [Fact]
        public void SpokenNumberOnTheSearchPage()
        {
            // Builds a Navigation TV_1 result whose value is the spoken number, followed by a
            // dump.
            string select(int n) => Result("", "{\"domain\":\"Navigation\",\"Action\":\"TV_1\",\"params\":{\"value\":\"" + n + "\"}}") + "dump\n";
            string output = Run(
                "message cnvoice_ui_port uidata={\"listData\":[{\"id\":\"1\",\"bMultiCp\":\"False\",\"title\":\"Film One\"},{\"id\":\"2\",\"bMultiCp\":\"True\"}]}\n" +
                select(1) + select(2) + select(3) +
                "message cnvoice_ui_port uidata={\"bSourcePicker\":\"True\",\"listData\":[{\"id\":\"1\",\"bMultiCp\":\"True\"}]}\n" + select(1) +
                "message cnvoice_ui_port data={\"type\":\"1000\",\"sSessionState\":{\"state\":\"finished\"}}\n" + select(7));

            // In range, on a multi-provider entry, out of range, on a source picker, after the session finished.
            Assert.Equal(new[] { "1 False", "2 True", "3 True", "1 False", "7 False" },
                Regex.Matches(output, "Selection text=\"([^\"]*)\"").Select(m => m.Groups[1].Value));
            // Choosing entry 1 shows that entry's full JSON.
            Assert.Contains("TextLabel name=Entry text=\"{\"id\":\"1\",\"bMultiCp\":\"False\",\"title\":\"Film One\"}\"", output);
        }

        [Fact]
        public void WeatherResultAsksTheWeatherServer()
        {
            string data = TestHost.Folder("weather");
            Directory.CreateDirectory(Path.Combine(data, "ciel/voice/v3"));
            // The stub serves this file at the weather path. Its body is gzip-compressed, as the
            // plug-in expects a success body to be.
            using (var gzip = new GZipStream(File.Create(Path.Combine(data, "ciel/voice/v3/weather")), CompressionLevel.Fastest))
            {
                gzip.Write(Encoding.UTF8.GetBytes("{\"city\":\"Beijing\",\"temp\":20}"));
            }
            using StubServer server = new StubServer(data).Start();
            // Adds the weather server's address as the first vconf key of the device file.
            string device = Device.Replace("{\"vconf\": {", "{\"vconf\": {\"rtc/db/comss/gpmurl/ciel\": \"" + server.Address + "\", ");

            string ask = Result("weather", "{\"domain\":\"Weather\",\"Action\":\"Weather_1\",\"text\":\"北京天气\",\"params\":{\"location\":\"北京\"}}") + "dump\n";
            string output = Run(ask, device);

            Assert.Contains("TextLabel name=UiType text=\"weather_today\"", output);
            // The decompressed body is shown after SUCCESS.
            Assert.Contains("TextLabel name=Weather text=\"SUCCESS {\"city\":\"Beijing\",\"temp\":20}\"", output);
            // The first request has the fixed service, action, language and country parameters,
            // then a signature.
            Assert.StartsWith("GET /ciel/voice/v3/weather?serviceid=YOUR_SERVICE_ID&action=retrieve&vdlangcode=zh_CN&countrycode=CN&sig=", server.Requests[0]);
            // The location is sent UTF-8 percent-encoded. Hex case may differ, so the comparison
            // ignores case.
            Assert.EndsWith("&location_name=%E5%8C%97%E4%BA%AC", server.Requests[0], System.StringComparison.OrdinalIgnoreCase);

            // A plain (not gzip) body, as a 200 and as the server's 404, gives ERROR and the view still shows it.
            File.WriteAllText(Path.Combine(data, "ciel/voice/v3/weather"), "{\"city\":\"Beijing\",\"temp\":20}");
            Assert.Contains("TextLabel name=Weather text=\"ERROR ", Run(ask, device));
            // With the file gone the stub answers 404.
            File.Delete(Path.Combine(data, "ciel/voice/v3/weather"));
            Assert.Contains("TextLabel name=Weather text=\"ERROR ", Run(ask, device));
        }

        [Fact]
        public void AnotherDefaultAssistantEndsTheApp()
        {
            // The start's TVStatusGetter.Instance watches the key from the first launch in a process; this shared test
            // process made it for an earlier test, before the host was reset, so the test makes one as that launch would.
            MethodInfo main = typeof(PinYinConverter).Assembly.EntryPoint;
            string output = TestHost.Run(() =>
            {
                new TVStatusGetter();
                main.Invoke(null, new object[] { new string[0] });
            }, Device, "vconf db/multi-assistant/default_assistant_appid com.other.assistant\ndump\n");

            // Once the key names another assistant, the output has no layer at all.
            Assert.DoesNotContain("Layer", output);
        }

        [Fact]
        public void DeviceStatusFollowsSettings()
        {
            TestHost.Start(@"{""vconf"": {""db/setting/accessibility/tts"": false, ""db/menu/system/accessibility/highcontrast"": 0,
                ""db/multi-assistant/aov_mode_setter"": ""{\""org.tizen.voice-app\"":\""on\""}"", ""db/multi-assistant/aov_normal_off"": true},
                ""systemInfo"": {""com.quavilor/featureconf/luxo.lighthome_support"": true}}");
            // The getter reads the vconf keys and system info that TestHost.Start set just before.
            var status = new TVStatusGetter();

            Assert.False(status.GetTtsSupport());
            Assert.Equal(0, status.GetHighContrast());
            // vconf changes made through the host are visible on the next call, without a new
            // getter.
            Host.Execute("vconf db/setting/accessibility/tts 1");
            Host.Execute("vconf db/menu/system/accessibility/highcontrast 1");
            Assert.True(status.GetTtsSupport());
            Assert.Equal(1, status.GetHighContrast());
            // No-screen mode is on while aov_mode_setter marks the voice app "on" and
            // aov_normal_off is true. Clearing aov_normal_off turns it off below.
            Assert.True(status.IsNoScreenMode());
            Assert.Equal("com.quavilor.tv.csfs", status.GetEdenAppName());
            Host.Execute("vconf db/multi-assistant/aov_normal_off false");
            Assert.False(status.IsNoScreenMode());
        }

        [Fact]
        public void FeatureFlagsForbidDomains()
        {
            TestHost.Start(@"{""systemInfo"": {""com.quavilor/featureconf/product.smart_monitor_feature_support"": true,
                ""com.quavilor/featureconf/ambient_screen_support"": true}}");

            // With these two features on, Gallery, IoT and LifeService_Food are forbidden, while
            // Ambient and Weather stay allowed.
            Assert.True(SystemManager.IsForbiddenDomain("Gallery"));
            Assert.True(SystemManager.IsForbiddenDomain("IoT"));
            Assert.True(SystemManager.IsForbiddenDomain("LifeService_Food"));
            Assert.False(SystemManager.IsForbiddenDomain("Ambient"));
            Assert.False(SystemManager.IsForbiddenDomain("Weather"));
        }

        [Fact]
        public void PinyinMatchingIgnoresTonesAndRetroflexes()
        {
            PinYinConverter pinyin = PinYinConverter.Instance;

            // A syllable comes back upper case with its tone number.
            Assert.Equal("ZHONG1", pinyin.GetPinYin('中'));
            // 国 and 果 differ only in tone, and tones are ignored.
            Assert.True(pinyin.FullMatch("中国", "中果"));
            // 知 and 资 differ only by retroflex, and that is ignored too.
            Assert.True(pinyin.FullMatch("知", "资"));
            // A digit matches its Chinese numeral.
            Assert.True(pinyin.FullMatch("1", "一"));
            // A full match needs the same number of syllables.
            Assert.False(pinyin.FullMatch("中国", "中"));
            // A partial match finds 北京's syllables inside a longer text, here in 背景.
            Assert.True(pinyin.PartialMatch("北京", "我在背景里"));
            Assert.False(pinyin.PartialMatch("北京", "上海"));
            // 背 sounds like 北 but 影 does not sound like 京, and the distance is 1.
            Assert.Equal(1, pinyin.MinDist("北京", "背影"));
        }
    }
}
