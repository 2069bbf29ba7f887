// Runs a program or plug-in host the way the README starts it: a device file (TV_DEVICE), a command script on the
// host loop's input, and what it prints (dump, launches, callbacks) as the result. Tests that use the host are in
// the collection "Host", so they run one at a time.
using System;
using System.IO;
using System.Threading;
using Platform;
using Xunit;

namespace Program.Tests
{
    [CollectionDefinition("Host", DisableParallelization = true)]
    public class HostCollection
    {
    }

    public static class TestHost
    {
        /// <summary>A fresh folder under the test's temp folder.</summary>
        public static string Folder(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), "program-tests", name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Starts the host afresh on this device (JSON text), with this script as its input.</summary>
        public static StringWriter Start(string deviceJson, string script = "")
        {
            string device = Path.Combine(Folder("device"), "device.json");
            File.WriteAllText(device, deviceJson);
            Environment.SetEnvironmentVariable("TV_DEVICE", device);
            Host.Reset();
            Host.In = new StringReader(script);
            var output = new StringWriter();
            Host.Out = output;
            return output;
        }

        /// <summary>Runs main on this device and script; returns what it printed.</summary>
        public static string Run(Action main, string deviceJson, string script)
        {
            StringWriter output = Start(deviceJson, script);
            SynchronizationContext saved = SynchronizationContext.Current;
            try
            {
                main();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(saved);
            }
            return output.ToString();
        }
    }
}
