// Stand-in for the installed Tizen applications and packages (Tizen.Applications: ApplicationManager,
// PackageManager): the device file's "applications" section, {appId: {Metadata, IconPath, Version, IsPreloaded,
// IsRemovable}}; an app that it lacks is not installed. Also the launch failures that a launch request can raise.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Platform;

namespace Tizen.Applications
{
    public partial class ApplicationInfo : IDisposable
    {
        private IDictionary<string, string> metadata;

        /// <summary>The app's metadata from its "applications" record (read when first asked, as the platform does).</summary>
        public IDictionary<string, string> Metadata
        {
            get => metadata ??= Host.Section("applications")[ApplicationId ?? ""]?["Metadata"]?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>();
            set => metadata = value;
        }

        public string SharedResourcePath => new DirectoryInfo(ApplicationId).SharedResource;

        public void Dispose()
        {
        }
    }

    public static partial class ApplicationManager
    {
        /// <summary>The installed application, null where the device has none of that id.</summary>
        public static ApplicationInfo GetInstalledApplication(string applicationId)
        {
            if (Host.Section("applications")[applicationId] is not JObject app)
            {
                return null;
            }
            return new ApplicationInfo(applicationId) { Metadata = app["Metadata"]?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>() };
        }
    }

    public partial class Package
    {
        public string Id { get; set; }
        public string IconPath { get; set; }
        public int InstalledTime { get; set; }
        public bool IsPreloaded { get; set; }
        public bool IsRemovable { get; set; } = true;
        public string Version { get; set; }
        public string RootPath { get; set; }
    }

    public static partial class PackageManager
    {
        public static Package GetPackage(string packageId)
        {
            if (Host.Section("applications")[packageId] is not JObject app)
            {
                return null;
            }
            Package package = app.ToObject<Package>();
            package.Id = packageId;
            package.RootPath = global::System.IO.Path.Combine(Host.Root, packageId) + "/";
            return package;
        }
    }
}

namespace Tizen.Applications.Exceptions
{
    public partial class LaunchRejectedException : Exception
    {
        public LaunchRejectedException(string message) : base(message) { }
    }

    public partial class LaunchFailedException : Exception
    {
        public LaunchFailedException(string message) : base(message) { }
    }
}
