// Runs examples/HomeShell the way the README starts it (a device file, a command script), loaded afresh for each
// test: the Apps tab's managers are singletons made once a program. The platform stand-in stays shared.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace Program.Tests.AppsTab
{
    public static class Shell
    {
        private static readonly string[] Shared = { "Platform", "Newtonsoft.Json" };

        public static string Run(string device, string script)
        {
            Environment.SetEnvironmentVariable("TZ_SYS_RW_APP", AppContext.BaseDirectory);
            // The tab's texts are the store's text resources in its shared res folder (the build puts them in out/).
            string built = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(built, "Program.sln"))) built = Path.GetDirectoryName(built.TrimEnd('/'));
            foreach (string file in new[] { "StoreTextResources.dll", "en-US/StoreTextResources.resources.dll" })
            {
                string target = Path.Combine(Platform.Host.Root, "com.quavilor.tv.store", "shared", "res", file);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(built, "out", "apps", "com.quavilor.tv.store", "shared", "res", file), target, true);
            }
            Assembly shell = new Fresh().LoadFromAssemblyName(new AssemblyName("HomeShell"));
            MethodInfo main = shell.GetType("HomeShell.Program").GetMethod("Main");
            return TestHost.Run(() =>
            {
                Platform.Host.In = new Script(script);
                main.Invoke(null, new object[] { new string[0] });
            }, device, "");
        }

        /// <summary>A device with two installed apps (A2 used more), the servers on this address and, when
        /// agreed, the terms accepted.</summary>
        public static string Device(string server, bool agreed = true, string vconf = "") =>
            "{\"vconf\": {\"db/comss/modelid\": \"M1\", \"db/comss/countrycode\": \"GB\", \"db/menu_widget/language\": \"en_US.UTF-8\", "
            + "\"db/smarthub/reset/apps\": 1, \"rtc/db/comss/gpmurl/apps\": \"" + server + "\", \"rtc/db/comss/gpmurl/store\": \"" + server + "\", "
            + "\"db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree\": " + (agreed ? 1 : 0) + vconf + "}, "
            + "\"systemSettings\": {\"TizenInformationLocaleCountry\": \"en_US.UTF-8\"}, \"network\": {\"gateway\": true}, "
            + "\"was\": {\"apps\": [{\"StoreId\": \"A1\", \"Title\": \"App One\", \"Category\": \"GAME\"}, "
            + "{\"StoreId\": \"A2\", \"Title\": \"App Two\", \"Category\": \"VIDEO\", \"UseCount\": 5}]}}";

        /// <summary>Lets the server's replies, which come back on other threads, be handled.</summary>
        public const string Settle = "wait 1000\nwait 1000\nwait 1000\nwait 1000\nwait 1000\n";

        /// <summary>Starts the shell and enters the Apps tab once its rows are built.</summary>
        public const string Enter = Settle + "vconf memory/eden/current_tab d/apps.tab\n" + Settle;

        /// <summary>A script whose line `until TEXT` waits, a second at a time, until the screen shows TEXT (at most
        /// 30 s): the server's replies come back on other threads.</summary>
        private sealed class Script : StringReader
        {
            public Script(string text) : base(text)
            {
            }

            public override string ReadLine()
            {
                string line = base.ReadLine();
                for (int i = 0; line != null && line.StartsWith("until ") && i < 30 && !Platform.Host.Dump().Contains(line.Substring(6)); i++)
                {
                    Platform.Host.Wait(1000);
                }
                return line != null && line.StartsWith("until ") ? "" : line;
            }
        }

        private sealed class Fresh : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return Array.IndexOf(Shared, name.Name) < 0 && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
