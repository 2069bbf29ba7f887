// Stand-in for the TV's account service (Tizen.TV.Service.Sso): a sign-in service that is not rebuilt. The
// enforce rule, the number of accounts and the temporary-logout rule come from the device file's "sso" section;
// the sign-in state answers signed-out unless a test's own call sets LoginStatus.
using Platform;

namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        static Sso()
        {
            Host.ResetHooks += () => LoginStatus = 0;
        }

        /// <summary>1 is signed in; only a test sets it.</summary>
        public static int LoginStatus { get; set; }

        public static bool CheckEnforceLoginCondition() => (bool?)Host.Section("sso")["enforce"] ?? false;

        public static int GetLoginStatus() => LoginStatus;

        public static int GetAccountNumber() => (int?)Host.Section("sso")["accounts"] ?? 0;

        public static bool CheckTemporaryLogoutCondition() => (bool?)Host.Section("sso")["temporaryLogout"] ?? false;

        public static string GetAccountUIApplicationPackageID() => "org.tizen.sso";
    }
}
