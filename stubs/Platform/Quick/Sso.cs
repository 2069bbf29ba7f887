// Stand-in for the TV's account service (Tizen.TV.Service.Sso) beyond the shared one: the number of accounts and
// the temporary-logout rule (the device file's `sso` section, AppsCommon/CoBACommon.cs), and the account app's id.
namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        public static int AccountNumber { get; set; }

        public static bool TemporaryLogout { get; set; }

        public static string GetAccountUIApplicationPackageID() => "org.tizen.sso";
    }
}
