// Stand-in for the TV's account service (Tizen.TV.Service.Sso): signed out (status 0) unless a test's own call
// sets LoginStatus.
namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        /// <summary>1 when an account is signed in.</summary>
        public static int LoginStatus { get; set; }

        public static int GetLoginStatus() => LoginStatus;
    }
}
