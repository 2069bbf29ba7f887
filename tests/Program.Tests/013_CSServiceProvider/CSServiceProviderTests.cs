// 013 CSServiceProvider as the README starts it: the program in a process of its own (its pages and services are
// singletons), a device file, the launch arguments of the setup wizard, a command script on standard input, and
// the provider server's data served by the stub server. What it prints (dump, messages to the wizard, launches,
// speech, backups, usage logs) is the result.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Stub;
using Xunit;

namespace Program.Tests.CSServiceProvider
{
    /// <summary>
    /// With no Collection attribute, this class forms its own xUnit collection, so its tests run
    /// one after another and never share the cssp folder or /dev/shm file at the same time.
    /// </summary>
    public class CSServiceProviderTests
    {
        /// <summary>
        /// A script command that sends a message into the program's own message port; key=value
        /// pairs follow.
        /// </summary>
        private const string Port = "message org.tizen.wizard_CSServiceProvider_MessagePort ";
        /// <summary>
        /// The prefix the program prints when it messages the wizard's port. Tests search for it
        /// followed by the page and message fields.
        /// </summary>
        private const string ToWizard = "message org.tizen.wizard org.tizen.wizard_UGProviderSetup_MessagePort ";
        /// <summary>
        /// Shows the ZIP code page as step 1 of 3, then waits two seconds in two steps.
        /// </summary>
        private const string ShowZip = Port + "Message_Type=Show_Page_Name Show_Page_Name=ZipCodePage First_Showing_Page=ZipCodePage Page_Direction=next Total_Step_Count=3 Current_Step_Num=1\nwait 1000\nwait 1000\n";
        private const string ShowProvider = Port + "Message_Type=Show_Page_Name Show_Page_Name=ProviderSelPage First_Showing_Page=ZipCodePage Page_Direction=next Total_Step_Count=3 Current_Step_Num=2\nwait 1000\nwait 1000\n";
        /// <summary>
        /// Shows the complete page as step 3 of 3, with only one wait after it.
        /// </summary>
        private const string ShowComplete = Port + "Message_Type=Show_Page_Name Show_Page_Name=ProviderCompletePage First_Showing_Page=ZipCodePage Page_Direction=next Total_Step_Count=3 Current_Step_Num=3\nwait 1000\n";
        /// <summary>
        /// Return opens the field. number_pad_show 1 opens the pad, keys 1 0 0 0 1 type 10001, and
        /// number_pad_show 2 closes the pad with that code, after which the server is asked.
        /// </summary>
        private const string NumberPad = "key Return\nvconf memory/function-osd/number_pad_show 1\nkey 1\nkey 0\nkey 0\nkey 0\nkey 1\nvconf memory/function-osd/number_pad_show 2\nwait 1000\nwait 1000\n";

        /// <summary>
        /// device.json sits here, and the server's files sit under its server folder.
        /// </summary>
        private static string Data => Path.Combine(AppContext.BaseDirectory, "013_CSServiceProvider", "data");

        /// <summary>
        /// Parsed anew on every call, so each test can edit its copy freely.
        /// </summary>
        private static JObject Device() => JObject.Parse(File.ReadAllText(Path.Combine(Data, "device.json")));

        /// <summary>Runs the program with the wizard's launch arguments (entry type: 6 provider setup, 5 remote
        /// setup, 7 phone setup, 8 provider recommendation) and returns what it printed, then the server's requests;
        /// its log, where asked for, goes to <paramref name="log"/>; <paramref name="status"/> is a server path's refusal.</summary>
        private static string Run(JObject device, string script, int entryType = 6, StringBuilder log = null, (string Path, int Code) status = default)
        {
            // A new stub server for each run, disposed when Run returns, after the process has
            // ended.
            using var server = new StubServer(Path.Combine(Data, "server")).Start();
            // When given, the server answers that path with the given code, for example 503 for
            // /meta/v1/US/lineups/55555.
            if (status.Path != null) server.Status[status.Path] = status.Code;
            // Sets the device's server url to this run's server, so tests never handle addresses
            // themselves.
            device["server"] = new JObject { ["url"] = server.Address };
            string folder = TestHost.Folder("cssp");
            string deviceFile = Path.Combine(folder, "device.json");
            File.WriteAllText(deviceFile, device.ToString());
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Program.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add(Path.Combine(root, "out", "CSServiceProvider.dll"));
            // These are the launch arguments as the wizard gives them; only Wizard_Entry_Type
            // varies between tests.
            foreach (string arg in new[] { "Native_AppID=org.tizen.wizard", "CSharp_AppID=com.quavilor.tv.CSSP", "Wizard_Entry_Type=" + entryType, "Oobe_Restart_Case=0", "Wizard_Step_Visible=1" })
            {
                start.ArgumentList.Add(arg);
            }
            // TV_DEVICE names the device file and TV_ROOT the run's folder.
            start.Environment["TV_DEVICE"] = deviceFile;
            start.Environment["TV_ROOT"] = folder;
            using Process process = Process.Start(start);
            // Standard error is read asynchronously so it cannot block the process while standard
            // output is read to the end. Lines are kept only when a log was passed.
            process.ErrorDataReceived += (o, e) => log?.Append(e.Data).Append('\n');
            process.BeginErrorReadLine();
            // Every script starts with a one-second wait. Closing standard input marks the end of
            // the script.
            process.StandardInput.Write("wait 1000\n" + script);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            // Fails the test if the program has not exited within 60 seconds. The second
            // WaitForExit, with no timeout, waits until the asynchronous error output has been
            // fully delivered, so log is complete.
            Assert.True(process.WaitForExit(60000));
            process.WaitForExit();
            // Appends each server request as "server " plus the request after the program's
            // output. This is why tests can cut at the first "server " to see only what the
            // program printed.
            lock (server.Requests) return output + string.Concat(server.Requests.ConvertAll(r => "server " + r + "\n"));
        }

        [Fact]
        public void ZipCodeTypedOnTheNumberPadIsCheckedWithTheServerAndTheWizardGoesOn()
        {
            // Dumps once when the page appears and once after the number pad, so both the page
            // text and the pad launch can be checked.
            string output = Run(Device(), ShowZip + "dump\n" + NumberPad + "dump\n");
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=Support", output);
            Assert.Contains("TextBox text=\"Find your service provider\"", output);
            // Opening the field launches the function OSD number pad of type NUM_ZIP.
            Assert.Contains("launch org.tizen.function-osd  launch_mode=launch_no_toggle skipdone=skip type=NUM_ZIP", output);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=Goto_Next", output);
            // The typed 10001 and the device's country US form the lineups request, sent with
            // lang=en.
            Assert.Contains("server GET /meta/v1/US/lineups/10001?lang=en", output);
        }

        [Fact]
        public void ProviderChosenFromTheFilteredListIsBackedUpAndShownOnTheCompletePage()
        {
            // Enters 10001, shows the provider page, moves down once and chooses. It then shows
            // the complete page and presses Return.
            string output = Run(Device(), ShowZip + NumberPad + ShowProvider + "dump\nkey Down\nkey Return\nwait 1000\n" + ShowComplete + "dump\nkey Return\n");
            // Only text from the provider list onward is searched, so earlier screens cannot
            // satisfy these checks.
            string list = output.Substring(output.IndexOf("ListV name=providerlistV"));
            Assert.Contains("ProviderListTile text=\"Sat Two Box\"", list);
            Assert.DoesNotContain("Air Three", list);
            Assert.Contains("ProviderListTile text=\"I have no provider\"", list);
            // Choosing the second entry, Sat Two Box, logs a PROVIDER event with autoselected=N,
            // and lineup L12 appears in the output.
            Assert.Contains("eventlog 21_tvpnp PROVIDER EV006 {zc=Y;provider=Sat Two Box;device=X;autoselected=N}", output);
            Assert.Contains("\"lineupid\":\"L12\"", output);
            // The \\n in the literal matches a backslash and n in the dumped text, which joins
            // location, provider and source.
            Assert.Contains("text=\"Location: 10001\\nService provider: Sat Two Box\\nSource: Cable or satellite box\"", output);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ProviderCompletePage Message_From_Csharp=Goto_Next", output);
        }

        [Fact]
        public void SkippingTheZipCodeAsksFirstAndThenTellsTheWizardThereIsNoProviderStep()
        {
            // Closing the pad with state 3 instead of 2 enters no code, and the skip question
            // appears; Right then Return confirm the skip.
            string output = Run(Device(), ShowZip + "key Return\nvconf memory/function-osd/number_pad_show 3\nkey Right\ndump\nkey Return\nwait 500\n");
            Assert.Contains("TextBox name=Message text=\"If you skip this step some broadcast features are not available. Skip?\"", output);
            // The two messages must follow each other directly: Goto_Next for the ZIP page, then
            // NotSupport for the provider page.
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=Goto_Next\n" + ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=NotSupport\n", output);
        }

        [Fact]
        public void ACountryWithoutProviderServiceTakesBothPagesOutOfTheWizard()
        {
            JObject device = Device();
            device["vconf"]["db/comss/countrycode"] = "DE";
            // The script is empty: with DE as the country, both pages are withdrawn before any
            // page is shown.
            string output = Run(device, "");
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=NotSupport", output);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=NotSupport", output);
        }

        [Fact]
        public void DisplayOnlySourceWithdrawsTheProviderStepUntilASourceReturns()
        {
            string output = Run(Device(), "vconf db/wizard/pnp_source DISPLAY_ONLY\nvconf db/wizard/pnp_source HDMI\n");
            // NotSupport must appear, and Support must appear after it, once the source is back to
            // HDMI.
            int notSupport = output.IndexOf(ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=NotSupport");
            Assert.True(notSupport > 0);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=Support", output.Substring(notSupport));
        }

        [Fact]
        public void HiddenKeysShowTheVersionAndExitKeyAsksTheWizardToClose()
        {
            // The keys 0 0 1 1 4 make the program speak its version and show a toast. The exit key
            // then sends Exit_App with an empty page name.
            string output = Run(Device(), "key 0\nkey 0\nkey 1\nkey 1\nkey 4\ndump\nkey XF86Exit\n");
            Assert.Contains("tts com.quavilor.tv.CSSP:1.2.3", output);
            Assert.Contains("PopupToast", output);
            Assert.Contains(ToWizard + "Current_Csharp_Page= Message_From_Csharp=Exit_App", output);
        }

        [Fact]
        public void AppEndsWhenTheWizardsPortGoesAwayOrItIsToldTo()
        {
            // Neither run prints a layer, because the program ends before the dump: once when the
            // wizard's port goes off, and once on Exit_Csharp_App.
            Assert.DoesNotContain("Layer", Run(Device(), "port org.tizen.wizard_UGProviderSetup_MessagePort off\ndump\n"));
            Assert.DoesNotContain("Layer", Run(Device(), Port + "Message_Type=Exit_Csharp_App\ndump\n"));
        }

        [Fact]
        public void PhoneSetupSendsTheAddressAndGetsTheProviderList()
        {
            // Entry type 7 is phone setup. Each message carries a JSON step holding either a
            // request or a submit.
            string mobile = Port + "Message_Type=Mobile_Oobe_Setup Show_Page_Name=";
            string output = Run(Device(),
                mobile + "ZipCodePage Mobile_Oobe_Setup={\"step\":\"ZipCodePage\",\"submit\":{\"action\":\"setAddress\",\"data\":{\"strZipCode\":\"10001\",\"strCityName\":\"\"}}}\nwait 1000\nwait 1000\n" +
                mobile + "ProviderSelPage Mobile_Oobe_Setup={\"step\":\"ProviderSelPage\",\"request\":{\"action\":\"getUiData\"}}\nwait 500\n", 7);
            Assert.Contains("{\"step\":\"ZipCodePage\",\"response\":{\"action\":\"setAddress\",\"data\":\"\",\"status\":\"OK\"", output);
            // After setAddress with 10001, the provider page's getUiData answer lists MSO_ID 12
            // for Sat Two Box.
            Assert.Contains("\"MSO_ID\": \"12\"", output);
            Assert.Contains("\"DEVICE_DISPLAY_NAME\": \"Sat Two Box\"", output);
        }

        [Fact]
        public void RestoredBackupFillsTheZipCodePage()
        {
            JObject device = Device();
            // The backup is a JSON string with the ZIP code and city, the country, and empty
            // source and mso objects. "bnr restore" in the script restores it before the page is
            // shown.
            device["bnr"] = new JObject { ["backup"] = "{\"zipcode\":{\"zipcode\":\"10001\",\"cityname\":\"New York\"},\"countrycode\":\"US\",\"source\":{},\"mso\":{}}" };
            string output = Run(device, "bnr restore\nwait 500\n" + ShowZip + "dump\n");
            // With a restored code, the page asks to confirm the area and prefills 10001.
            Assert.Contains("TextBox text=\"Is the area you entered correct?\"", output);
            Assert.Contains("CSSPInputFieldS text=\"10001\"", output);
        }

        [Fact]
        public void RemoteSetupFollowsTheBoxToItsNewHdmiSource()
        {
            // Entry type 5 is remote setup; an mbr event moving the box to source 14 is saved as
            // etvsource 14.
            string output = Run(Device(), "mbr {\"EventType\":1,\"OnTVValue\":1,\"SourceType\":14}\nwait 200\n", 5);
            Assert.Contains("\"source\":{\"etvsource\":14,", output);
        }

        [Fact]
        public void RemoteSetupEmptiesTheLineupOfTheHdmiSourceTheBoxLeavesForTheTv()
        {
            JObject device = DeviceWithProvider();
            // HDMI 1 starts with lineup L12. After the box moves to source 0, the log must show
            // that key set to an empty string.
            device["vconf"]["db/provider_setup/hdmi1_lineup_info"] = "{\"strLineUpID\":\"L12\"}";
            var log = new StringBuilder();
            Run(device, "mbr {\"EventType\":1,\"OnTVValue\":1,\"SourceType\":0}\nwait 200\n", 5, log);
            Assert.Matches(@"SetString\(\d+\) db/provider_setup/hdmi1_lineup_info: \n", log.ToString());
        }

        [Fact]
        public void KoreanLocationIsPickedFromTheRegionAndCityLists()
        {
            JObject device = Device();
            device["vconf"]["db/comss/countrycode"] = "KR";
            // For KR, Return opens region and city lists instead of the number pad. The dump must
            // show Busan, and choosing the next entry speaks Jung before Goto_Next.
            string output = Run(device, ShowZip + "key Return\nwait 500\ndump\nkey Return\nkey Down\nkey Return\nwait 1000\nwait 1000\n");
            Assert.Contains("LocationPopupListTile text=\"Busan\"", output);
            Assert.Contains("tts Jung", output);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=Goto_Next", output);
        }
    
        [Fact]
        public void KoreanLocationPopupsCancelStandsRightOfTheCityList()
        {
            JObject device = Device();
            device["vconf"]["db/comss/countrycode"] = "KR";
            // Right, Down, Right from the region list must leave focus on Cancel.
            string output = Run(device, ShowZip + "key Return\nwait 500\nkey Right\nkey Down\nkey Right\ndump\n");
            Assert.Contains("ButtonBasicText name=Button1 text=\"Cancel\" focused", output);
        }

        [Fact]
        public void PostalCodeWithLettersIsTypedOnTheOnScreenKeyboardWhoseClearCommandEmptiesTheField()
        {
            JObject device = Device();
            device["vconf"]["db/comss/countrycode"] = "CA";
            // The code has letters for CA, so the on-screen keyboard is used. Z and 9 are erased
            // by Clear_current_str, then H2X1Y4 is typed, and the counter shows 6 of 20.
            string output = Run(device, ShowZip + "key Return\nkey Z\nkey 9\nime command Clear_current_str\nkey H\nkey 2\nkey X\nkey 1\nkey Y\nkey 4\ndump\nkey Return\nwait 1000\nwait 1000\n");
            Assert.Contains("InputFieldWide name=C_InputFieldW_01 text=\"H2X1Y4\" focused", output);
            Assert.Contains("TextBox text=\"6/20\"", output);
            // The code goes into the lineups path exactly as typed.
            Assert.Contains("server GET /meta/v1/CA/lineups/H2X1Y4?lang=en", output);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=Goto_Next", output);
        }

        [Theory]
        [InlineData("00000", 200, "The ZIP code is invalid. Try again.")]
        [InlineData("55555", 200, "Unable to connect to the server. Check the network. Error code: 1015500")]
        [InlineData("55555", 503, "The server is under maintenance.")]
        public void RejectedZipCodeShowsWhyInAPopup(string zipCode, int status, string message)
        {
            // Makes one key line per digit; for example, 00000 becomes five "key 0" lines.
            string keys = string.Concat(Array.ConvertAll(zipCode.ToCharArray(), c => "key " + c + "\n"));
            string output = Run(Device(), ShowZip + "key Return\nvconf memory/function-osd/number_pad_show 1\n" + keys + "vconf memory/function-osd/number_pad_show 2\nwait 1000\nwait 1000\ndump\n",
                status: ("/meta/v1/US/lineups/" + zipCode, status));
            Assert.Contains("TextBox name=Message text=\"" + message + "\"", output);
            // No rejected code may move the wizard on.
            Assert.DoesNotContain("Message_From_Csharp=Goto_Next", output);
        }
    
        [Fact]
        public void StepArrowsTakeTheWizardBackAndOn()
        {
            // Touching arrow 1 sends Goto_Prev and arrow 2 sends Goto_Next; the page is shown
            // again before the second touch.
            string output = Run(Device(), ShowComplete + "touch ArrowImageBox 1\nwait 200\n" + ShowComplete + "touch ArrowImageBox 2\nwait 200\n");
            Assert.Contains(ToWizard + "Current_Csharp_Page=ProviderCompletePage Message_From_Csharp=Goto_Prev\n", output);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ProviderCompletePage Message_From_Csharp=Goto_Next\n", output);
        }

        [Fact]
        public void TunerRecommendationSetsZipCodeAndProviderWithoutAsking()
        {
            JObject device = Device();
            // Entry type 8 is provider recommendation. The tuner reports port 13 and one provider
            // for ZIP 10001, and the test hides the ZIP page and shows the provider page with no
            // keys pressed.
            device["serviceProvider"] = JObject.Parse("{\"selectedPort\": 13, \"status\": \"SUCCESS\", \"providers\": [{\"mso_id\": 41, \"mso_name\": \"Tuner Cable\", \"headend_id\": 410, \"headend_name\": \"Tuner Cable Box\", \"headend_mbr_name\": \"TunerCable\", \"headend_device_type\": \"X\", \"zip_code\": \"10001\", \"zip_city_name\": \"New York\"}]}");
            string output = Run(device, ShowZip + Port + "Message_Type=Hide_Csharp_App Hide_Page_Name=ZipCodePage\n" + ShowProvider, 8);
            // The ZIP code is logged as entered automatically and the provider as autoselected=Y,
            // and the backup carries the code and city.
            Assert.Contains("eventlog 21_tvpnp INPUTZIP EV082 {fnlzip=10001;input=auto}", output);
            Assert.Contains("eventlog 21_tvpnp PROVIDER EV006 {zc=Y;provider=Tuner Cable Box;device=X;autoselected=Y}", output);
            Assert.Contains("\"zipcode\":{\"zipcode\":\"10001\",\"cityname\":\"New York\"}", output);
        }
    
        [Fact]
        public void LosingTheWindowFocusClosesThePopupAndRegainingItResumesThePage()
        {
            // Opens the skip question, then takes the window focus away and gives it back, with a
            // dump at each step.
            string output = Run(Device(), ShowZip + "key Return\nvconf memory/function-osd/number_pad_show 3\nkey Right\ndump\nwindow unfocus\ndump\nwindow focus\ndump\n");
            // Index 0 holds the text before the first dump, so screens 1 to 3 are the three dumps:
            // popup shown, popup gone with nothing focused, then the field focused again.
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("CSSPPopup", screens[1]);
            Assert.DoesNotContain("CSSPPopup", screens[2]);
            Assert.DoesNotContain("focused", screens[2]);
            Assert.Contains("CSSPInputFieldS text=\"Press the Select button.\" focused", screens[3]);
        }

        [Fact]
        public void ChangedTermsCountryAsksTheServerForThatCountry()
        {
            // After the country becomes DE and the terms country follows, a DE configuration
            // request is expected.
            string output = Run(Device(), "vconf db/comss/countrycode DE\nsetting WizardTermsCountryCode DE\nwait 1000\nwait 1000\n");
            Assert.Contains("server GET /meta/v1/DE/configuration/2024?lang=en", output);
        }
    
        [Fact]
        public void MessageToAWizardNotYetListeningIsSentOnceItsPortIsUp()
        {
            JObject device = Device();
            // An empty messagePorts list means the wizard's port is not up at start. The Support
            // message is held until the port comes on, so it is printed right after the first
            // dump.
            device["messagePorts"] = new JArray();
            string output = Run(device, "dump\nport org.tizen.wizard_UGProviderSetup_MessagePort on\nwait 1500\n");
            Assert.StartsWith("Layer DefaultLayer\n" + ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=Support\n", output);
        }

        [Fact]
        public void SpeechIsSilentUntilTheScreenReaderIsSwitchedOn()
        {
            JObject device = Device();
            // With tts off, the version requested before the dump must not be spoken. The only tts
            // line comes later, after tts is switched on.
            device["vconf"]["db/setting/accessibility/tts"] = 0;
            const string Version = "key 0\nkey 0\nkey 1\nkey 1\nkey 4\nwait 200\n";
            string output = Run(device, Version + "dump\nvconf db/setting/accessibility/tts 1\nwait 200\n" + Version);
            Assert.True(output.IndexOf("tts com.quavilor.tv.CSSP:1.2.3") > output.IndexOf("Layer DefaultLayer"));
        }

        [Fact]
        public void EachFinishedPageIsLoggedWithHowItEnded()
        {
            // Up then Return on the provider page finishes that page as well.
            string output = Run(Device(), ShowZip + NumberPad + ShowProvider + "key Up\nkey Return\nwait 1000\n");
            // Each page's PG event is logged right before its Goto_Next, and \d+ accepts any du
            // value.
            Assert.Matches(@"eventlog 21_tvpnp L01_LOCATION PG024 \{du=\d+;type=menu;terminate=complete\}\n" + ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=Goto_Next", output);
            Assert.Matches(@"eventlog 21_tvpnp P02_PROVIDER PG014 \{du=\d+;type=menu;terminate=complete\}", output);
        }

        [Fact]
        public void PhoneSetupGetsTheZipCodePageDataAndSetsTheProvider()
        {
            string mobile = Port + "Message_Type=Mobile_Oobe_Setup Show_Page_Name=";
            string output = Run(Device(),
                mobile + "ZipCodePage Mobile_Oobe_Setup={\"step\":\"ZipCodePage\",\"request\":{\"action\":\"getUiData\"}}\nwait 1000\nwait 1000\n" +
                mobile + "ZipCodePage Mobile_Oobe_Setup={\"step\":\"ZipCodePage\",\"submit\":{\"action\":\"setAddress\",\"data\":{\"strZipCode\":\"10001\",\"strCityName\":\"\"}}}\nwait 1000\nwait 1000\n" +
                mobile + "ProviderSelPage Mobile_Oobe_Setup={\"step\":\"ProviderSelPage\",\"request\":{\"action\":\"getUiData\"}}\nwait 500\n" +
                mobile + "ProviderSelPage Mobile_Oobe_Setup={\"step\":\"ProviderSelPage\",\"submit\":{\"action\":\"setProvider\",\"data\":{\"index\":0,\"size\":4,\"item\":{\"MSO_ID\":\"11\"}}}}\nwait 500\n", 7);
            // Four messages arrive in order: ZIP page data, the address, provider page data, and
            // the choice of MSO_ID 11. The data answer is pretty-printed, hence the newlines and
            // indent in the check.
            Assert.Contains("\"action\": \"getUiData\",\n    \"data\": {\n      \"pnp_notice_result\"", output);
            Assert.Contains("\"sample_zipcode\": \"10001\"", output);
            // Choosing MSO_ID 11 stores lineup L11 with provider Cable One Box.
            Assert.Contains("\"lineupid\":\"L11\",\"providername\":\"Cable One Box\"", output);
            Assert.Contains("{\"step\":\"ProviderSelPage\",\"response\":{\"action\":\"setProvider\",\"data\":\"\",\"status\":\"OK\"", output);
        }

        [Fact]
        public void KoreanPhoneSetupGetsTheRegionListAsAFile()
        {
            JObject device = Device();
            device["vconf"]["db/comss/countrycode"] = "KR";
            string output = Run(device, Port + "Message_Type=Mobile_Oobe_Setup Show_Page_Name=ZipCodePage Mobile_Oobe_Setup={\"step\":\"ZipCodePage\",\"request\":{\"action\":\"getUiData\"}}\nwait 1000\nwait 1000\nwait 1000\n", 7);
            // For KR the region list goes by file: the wizard is told to read
            // /dev/shm/regionlist.txt, and that file must hold Busan.
            Assert.Contains(ToWizard + "Current_Csharp_Page=Mobile_Oobe_Setup Message_From_Csharp=ReadFromFile:/dev/shm/regionlist.txt", output);
            Assert.Contains("Busan", File.ReadAllText("/dev/shm/regionlist.txt"));
        }

        [Fact]
        public void WizardBecomingVisibleGroupsThisProcessWithItOnce()
        {
            JObject device = Device();
            // callerPid makes 4242 the wizard's process. Other pids, other states and repeated
            // visibility must still give exactly one grouping line in the log.
            device["callerPid"] = 4242;
            var log = new StringBuilder();
            Run(device, "appstate 4242 OnBackground\nappstate 77 OnVisible\nappstate 4242 OnVisible\nappstate 4242 OnForeground\nresume\nappstate 4242 OnVisible\n", log: log);
            Assert.Single(Regex.Matches(log.ToString(), "process group 4242 "));
        }

        [Fact]
        public void TurningTheScreenLaysTheStepArrowsOutAgain()
        {
            var log = new StringBuilder();
            Run(Device(), ShowComplete + "resize 1280 720\nresize 1080 1920\n", log: log);
            // The phrase must occur exactly once. The arrow at x 1836 is logged before it, and at
            // x 996 after it, once the screen becomes 1080 by 1920.
            string[] runs = log.ToString().Split("Window is not rotated");
            Assert.Equal(2, runs.Length);
            Assert.Contains("ArrowR Position 1836 36", runs[0]);
            Assert.Contains("ArrowR Position 996 172", runs[1]);
        }
    

        [Fact]
        public void AllLocationsCheckedAsksForEveryProviderOfTheCountry()
        {
            JObject device = Device();
            device["vconf"]["db/comss/countrycode"] = "MX";
            // For MX, Right then Return choose all locations instead of a code. The full country
            // lineup list is requested, the backup stores all_location_case as the ZIP code, and
            // the provider is picked automatically.
            string output = Run(device, ShowZip + "key Right\nkey Return\nwait 1000\nwait 1000\n" + ShowProvider);
            Assert.Contains("server GET /meta/v1/MX/lineups?lang=en", output);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=Goto_Next", output);
            Assert.Contains("bnr backup {\"zipcode\":{\"zipcode\":\"all_location_case\"", output);
            Assert.Contains("eventlog 21_tvpnp PROVIDER EV006 {zc=Y;provider=Cable Mx Box;device=X;autoselected=Y}", output);
        }

        [Fact]
        public void SavedProviderIsOfferedForChangeAndKeptWhenTheViewerSaysNoTwice()
        {
            // Sets Sat Two Box, then shows the ZIP page again, which offers the saved provider.
            // Right and Return decline, a warning follows, and Return on it keeps the provider.
            string output = Run(Device(), ShowZip + NumberPad + ShowProvider + "key Down\nkey Return\nwait 1000\n" + ShowZip + "dump\nkey Right\nkey Return\ndump\nkey Return\nwait 500\n");
            string[] screens = output.Split("Layer DefaultLayer");
            Assert.Contains("TextBox text=\"Current provider: Cable or satellite box, Sat Two Box\"", screens[1]);
            Assert.Contains("TextBox name=Message text=\"Without a new service provider some device features are not available.\"", screens[2]);
            // Declining moves the wizard on and withdraws the provider page.
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=Goto_Next\n" + ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=NotSupport", screens[2]);
        }

        [Fact]
        public void CompletePageWithoutProviderAsksAndCancelGoesBack()
        {
            string output = Run(Device(), ShowZip + "key Return\nvconf memory/function-osd/number_pad_show 3\nkey Right\nkey Return\nwait 500\n" + ShowComplete + "dump\nkey Right\nkey Return\nwait 200\n");
            Assert.Contains("TextBox name=title text=\"No service provider\"", output);
            Assert.Contains("ButtonBasicText text=\"Cancel\"", output);
            // Only the program's output before the server requests is checked, and it must end
            // with Goto_Prev, so Cancel's message is the last one sent.
            Assert.EndsWith(ToWizard + "Current_Csharp_Page=ProviderCompletePage Message_From_Csharp=Goto_Prev\n", output.Substring(0, output.IndexOf("server ")));
        }
    

        [Fact]
        public void FirstSetupWithoutNetworkLeavesThePagesOutAndKeepsTheExitKey()
        {
            JObject device = Device();
            // Offline, with a provider setting stored for US and entry type 0, both pages are
            // withdrawn, the exit key sends nothing, and no request is made.
            device["vconf"]["db/menu/network/internet_status"] = "OFFLINE";
            device["vconf"]["db/ontv/support_setting"] = "{\"strCountry\":\"US\",\"strProSetting\":\"Yes\"}";
            var log = new StringBuilder();
            string output = Run(device, "key XF86Exit\n" + ShowZip, 0, log);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=NotSupport\n" + ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=NotSupport\n", output);
            Assert.DoesNotContain("Exit_App", output);
            Assert.DoesNotContain("server ", output);
            // The log must show priority Level1 for this run.
            Assert.Contains("priority Level1", log.ToString());
        }

        [Fact]
        public void NetworkComingUpAsksForTheConfigurationUntilOneIsStored()
        {
            JObject device = Device();
            // The country starts empty. Once it is US and the network comes up, the configuration
            // is requested; changing the duid afterwards must not request it again.
            device["vconf"]["db/comss/countrycode"] = "";
            string output = Run(device, "vconf db/comss/countrycode US\nsetting NetworkState 1\nwait 1000\nwait 1000\nvconf db/comss/duid duid-2\nwait 1000\n");
            Assert.Single(Regex.Matches(output, "server GET /meta/v1/US/configuration/2024"));
        }

        [Theory]
        [InlineData("", "\"status\":\"FAIL\",\"statusDescription\":\"You need to enter a ZIP code.\"},\"error\":\"100\"}")]
        [InlineData("00000", "\"status\":\"FAIL\",\"statusDescription\":\"Unable to connect to the server. Check the network. Error code: 1015401\"},\"error\":\"1015401\"}")]
        public void PhoneSetupRefusesAnAddressWithoutProviders(string zipCode, string answer)
        {
            // The code is spliced into the JSON, so the empty case sends strZipCode "" and must
            // get FAIL with error 100.
            string output = Run(Device(), Port + "Message_Type=Mobile_Oobe_Setup Show_Page_Name=ZipCodePage Mobile_Oobe_Setup={\"step\":\"ZipCodePage\",\"submit\":{\"action\":\"setAddress\",\"data\":{\"strZipCode\":\"" + zipCode + "\",\"strCityName\":\"\"}}}\nwait 1000\nwait 1000\nwait 1000\n", 7);
            Assert.Contains("{\"step\":\"ZipCodePage\",\"response\":{\"action\":\"setAddress\",\"data\":\"\"," + answer, output);
        }
    

        /// <summary>A device whose provider is set: a box on HDMI 1 (source 13) with lineup L12 for ZIP code 10001.</summary>
        private static JObject DeviceWithProvider()
        {
            JObject device = Device();
            device["vconf"]["db/provider_setup/entered_zipcode"] = "10001";
            device["vconf"]["db/ontv/support_setting"] = "{\"strCountry\":\"US\",\"strProSetting\":\"Yes\"}";
            // AdditionalInfoWithJsonFormat is itself a JSON string, holding lineup L12.
            device["broadcast"] = JObject.Parse("{\"country\": \"US\", \"liveConfig\": {\"SourceType\": 13, \"Headend\": \"H12\", \"ZipCode\": \"10001\", \"AdditionalInfoWithJsonFormat\": \"{\\\"strLineUpID\\\":\\\"L12\\\"}\"}}");
            return device;
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(2, true)]
        public void ProviderStepWithoutNetworkForgetsABoxWhoseInputIsUnplugged(int hdmiState, bool forgotten)
        {
            JObject device = DeviceWithProvider();
            device["vconf"]["db/menu/network/internet_status"] = "OFFLINE";
            // HDMI state 2 must forget the box, logged as live config Unknown, while state 1 keeps
            // it; offline, the provider page is withdrawn in both cases.
            device["vconf"]["memory/sysman/hdmi1"] = hdmiState;
            var log = new StringBuilder();
            string output = Run(device, Port + "Message_Type=Show_Page_Name Show_Page_Name=ProviderSelPage First_Showing_Page=ZipCodePage Page_Direction=next Total_Step_Count=3 Current_Step_Num=2\nwait 1000\n", 0, log);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=NotSupport", output);
            Assert.Equal(forgotten, log.ToString().Contains("I/LIVE: config Live Unknown"));
        }

        [Fact]
        public void ClosingGivesTheBoxsOtherRemoteActivitiesAnId()
        {
            JObject device = DeviceWithProvider();
            // Two Box activities, on sources 13 and 14, are set up; at close, the one on 14 is
            // given an id by its source.
            device["mbr"] = JObject.Parse("{\"activities\": [{\"activityName\": \"Box\", \"videoSource\": 13}, {\"activityName\": \"Box\", \"videoSource\": 14}]}");
            var log = new StringBuilder();
            Run(device, "", log: log);
            // Only the log from OnTerminate onward is searched, so these lines must come while
            // closing.
            string closing = log.ToString().Substring(log.ToString().IndexOf("OnTerminate"));
            Assert.Contains("strActivity2: Box,videoSource: 14", closing);
            Assert.Contains("AllocateActivityIDBySourceID called !", closing);
        }
    

        [Fact]
        public void WizardHidesThePageItNames()
        {
            string output = Run(Device(), ShowZip + Port + "Message_Type=Hide_Csharp_App Hide_Page_Name=ZipCodePage\ndump\n");
            // After the hide, the dump shows an empty layer and a hidden window, and the program
            // prints nothing after that.
            Assert.EndsWith("Layer DefaultLayer\nWindow hidden\n", output.Substring(0, output.IndexOf("server ")));
        }

        [Theory]
        [InlineData(6, "Exit_App")]
        [InlineData(5, "Goto_Prev")]
        public void BackOnTheZipCodePageLeavesTheSetupOnlyWhenItWasStartedForTheProvider(int entryType, string message)
        {
            // Back on the ZIP page exits for entry type 6 (provider setup) but goes back a step
            // for entry type 5 (remote setup).
            string output = Run(Device(), ShowZip + "key XF86Back\nwait 100\n", entryType);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=" + message, output);
        }

        [Fact]
        public void LeftOnTheProviderListGoesBack()
        {
            // Left on the provider list sends Goto_Prev.
            string output = Run(Device(), ShowZip + NumberPad + ShowProvider + "key Left\nwait 200\n");
            Assert.Contains(ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=Goto_Prev", output);
        }

        [Fact]
        public void ReturnOnTheProviderPagesServerErrorGoesBack()
        {
            JObject device = Device();
            device["bnr"] = new JObject { ["backup"] = "{\"zipcode\":{\"zipcode\":\"55555\",\"cityname\":\"\"},\"countrycode\":\"US\",\"source\":{},\"mso\":{}}" };
            // The restored ZIP code 55555 gets 503 from the server. The error popup's Return
            // button is focused, and pressing it goes back, never forward.
            string output = Run(device, "bnr restore\nwait 500\n" + ShowProvider + "dump\nkey Return\nwait 500\n", status: ("/meta/v1/US/lineups/55555", 503));
            Assert.Contains("ButtonBasicText name=Button1 text=\"Return\" focused", output);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=Goto_Prev", output);
            Assert.DoesNotContain("Current_Csharp_Page=ProviderSelPage Message_From_Csharp=Goto_Next", output);
        }

        [Fact]
        public void EmergencyAlertCountryAsksOnlyForTheZipCode()
        {
            JObject device = Device();
            device["vconf"]["db/comss/countrycode"] = "ID";
            // For ID with ewbs_support on, only the ZIP page is kept, with an emergency alert
            // prompt.
            device["systemInfo"]["com.quavilor/featureconf/ewbs_support"] = 1;
            string output = Run(device, ShowZip + "dump\n");
            Assert.Contains("TextBox text=\"Enter your ZIP code for emergency alerts.\"", output);
            Assert.Contains(ToWizard + "Current_Csharp_Page=ZipCodePage Message_From_Csharp=Support\n" + ToWizard + "Current_Csharp_Page=ProviderSelPage Message_From_Csharp=NotSupport\n", output);
        }
    

        [Fact]
        public void MoreKeyOpensTheNumberPadOnce()
        {
            // Two More presses must launch the number pad only once.
            string output = Run(Device(), ShowZip + "key XF86More\nkey XF86More\nwait 100\n");
            Assert.Single(Regex.Matches(output, "launch org.tizen.function-osd  launch_mode=launch_no_toggle skipdone=skip type=NUM_ZIP\n"));
        }
    }
}
