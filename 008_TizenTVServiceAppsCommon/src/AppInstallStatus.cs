/*
 * Groups the install status names as string constants, each equal to its own name, so string
 * status fields can be compared against them by value.
 */
namespace Tizen.TV.Service.AppsCommon
{
    public class AppInstallStatus
    {
        public const string AppInstalled = "AppInstalled";
        public const string AppRemoved = "AppRemoved";
        public const string AppStartInstall = "AppStartInstall";
        public const string AppStartMultiInstall = "AppStartMultiInstall";

         public const string LockApp = "LockApp";

         public const string UpdateApp = "UpdateApp";

         public const string AppInstalling = "AppInstalling";

         public const string AppReinstall = "AppReinstall";

         public const string AppNone = "AppNone";
    }
}
