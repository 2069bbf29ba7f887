// Stand-in for more of the TV's account service (Tizen.TV.Service.Sso): the login-state subscription, the signed-in
// account's info (from the device file's `sso` section, AppsCommon/CoBACommon.cs) and the account view. A test's own
// call signs in (SignIn), which tells the subscribers. The account view is another app: opening it is printed as a
// launch and answered on the host loop with the state the account then has.
using System;
using System.Collections.Generic;
using Platform;

namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        public enum LoginState
        {
            LogOut = 0,
            LogIn = 1,
        }

        public partial struct LoginInfo
        {
            public string LoginId;
            public string UserIcon;
        }

        public delegate void LoginStateChangedCallback(IntPtr userData, int result, LoginState state, string account, string userIcon);

        public delegate void AccountViewCallback(IntPtr userData, int result, int state);

        private static readonly List<KeyValuePair<LoginStateChangedCallback, IntPtr>> subscribers = Subscribers();
        private static string account = "";
        private static string userInfo;

        private static List<KeyValuePair<LoginStateChangedCallback, IntPtr>> Subscribers()
        {
            var list = new List<KeyValuePair<LoginStateChangedCallback, IntPtr>>();
            Host.ResetHooks += () => list.Clear();
            return list;
        }

        /// <summary>A test's own sign-in: the account (with its details as the service's JSON, where given) is signed
        /// in and the subscribers are told.</summary>
        public static void SignIn(string loginId, string userInfoJson = null)
        {
            LoginStatus = 1;
            account = loginId;
            userInfo = userInfoJson;
            foreach (var subscriber in subscribers.ToArray())
            {
                subscriber.Key(subscriber.Value, 0, LoginState.LogIn, loginId, "");
            }
        }

        public static int SubscribeLoginState(LoginStateChangedCallback callback, IntPtr userData)
        {
            subscribers.Add(new KeyValuePair<LoginStateChangedCallback, IntPtr>(callback, userData));
            return 0;
        }

        public static int GetLoginInfo(out LoginInfo info)
        {
            info = new LoginInfo { LoginId = LoginStatus == 1 ? account : "", UserIcon = "" };
            return LoginStatus == 1 ? 0 : -1;
        }

        /// <summary>The signed-in account's details as JSON text (its birth date among them); -1 when signed out.</summary>
        public static int GetUserInfo(out string info)
        {
            info = LoginStatus == 1 ? userInfo ?? "{\"login_id\": \"" + account + "\"}" : null;
            return info == null ? -1 : 0;
        }

        public static int ShowAccountView(string callerId, AccountViewCallback callback)
        {
            Host.PrintLaunch("account-view", null, new[] { new KeyValuePair<string, string>("caller", callerId) });
            Host.Post(() => callback?.Invoke(IntPtr.Zero, 0, LoginStatus));
            return 0;
        }
    }
}
