// Stand-in for more of Tizen.Applications.ApplicationInfo: an installed app's shared resource folder (under the
// host's root, PLAN.md "Files") and its metadata, from the device file's "apps" section
// ({"<appid>": {"metadata": {"<key>": "<value>"}}}).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.Applications
{
    public partial class ApplicationInfo : IDisposable
    {
        public string SharedResourcePath => Path.Combine(Host.Root, ApplicationId, "shared", "res") + "/";

        public IDictionary<string, string> Metadata =>
            (Host.Section("apps")[ApplicationId]?["metadata"] as JObject)?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>();

        public void Dispose() { }
    }
}
