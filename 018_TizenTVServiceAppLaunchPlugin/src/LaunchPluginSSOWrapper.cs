/*
 * Tracks the TV account sign-in state through the platform Sso service and lets callers open the
 * account panel. Init first reads the current status, filling loginState, ssoAccount and
 * usrIconPath through UpdateAccountInfo. It then subscribes to login changes, and that callback
 * feeds the same UpdateAccountInfo so the fields follow later sign-ins and sign-outs. ShowSSOPopup
 * opens the account view only after a listener has been added with AddSsoCallback. When the view
 * reports back, LaunchSSOCallback turns the cached loginState into a small JSON result for the
 * listeners.
 */
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.SAFAPI;
using System;
using System.Text.Json.Nodes;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    // Inside Tizen.TV.Service, Sso names the namespace Tizen.TV.Service.Sso; the calls mean its class.
    using Sso = Tizen.TV.Service.Sso.Sso;

    internal class LaunchPluginSSOWrapper
    {
        public static LaunchPluginSSOWrapper Instance = new LaunchPluginSSOWrapper();
        /// <summary>
        /// Cached sign-in flag, written only by UpdateAccountInfo and read by LaunchSSOCallback to
        /// judge the outcome of the account panel.
        /// </summary>
        bool loginState;
        string ssoAccount;
        string usrIconPath;
        JsonObject userJsonInfo;
        /// <summary>
        /// Multicast delegate of listeners; ShowSSOPopup opens the panel only while this is
        /// non-null.
        /// </summary>
        Action<string> ssoCallBack = null;
        /// <summary>
        /// Passed as the user data pointer when subscribing; nothing here changes it from zero.
        /// </summary>
        private IntPtr usrdata = IntPtr.Zero;
        public JsonObject UserJsonInfo { get { return userJsonInfo; } }
        public void Init()
        {
            LaunchPluginLogger.Log("");
            // Reading the current state before subscribing gives the cache a starting value even
            // if no change event ever arrives.
            InitSSOAccountInfo();
            try
            {
                int ret = Sso.SubscribeLoginState(SSOStateChangeCallBack, usrdata);
                LaunchPluginLogger.Log("Sso.SubscribeLoginState(), ret :" + ret.ToString());
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("exception ex:" + ex);
            }
        }

        public void AddSsoCallback(Action<string> cb)
        {
            LaunchPluginLogger.Log("cb = " + cb);
            if (ssoCallBack != null)
            {
                // Removing before adding means a delegate added twice is still invoked only once;
                // removing one that is absent leaves the list unchanged.
                ssoCallBack -= cb;
            }
            ssoCallBack += cb;
        }

        public void RemoveSsoCallback(Action<string> cb)
        {
            LaunchPluginLogger.Log("cb = " + cb);
            ssoCallBack -= cb;
        }

        public bool IsSSOLogin()
        {
            LaunchPluginLogger.Log("");
            // Only status 1 counts as signed in; 0, which is also the fallback after an exception,
            // and every other value mean signed out.
            if (GetSSOLoginState() == 1)
            {
                LaunchPluginLogger.Log("signin.");
                return true;
            }
            LaunchPluginLogger.Log("need signin.");
            return false;
        }

        public int GetSSOLoginState()
        {
            // Starts at 0 so a service call that throws reads as signed out.
            var iLoginStatus = 0;
            try
            {
                iLoginStatus = Sso.GetLoginStatus();
                LaunchPluginLogger.Log("Sso.GetLoginStatus(), ret = " + iLoginStatus.ToString());
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("exception ex:" + ex);
            }
            return iLoginStatus;
        }
        
        public JsonObject GetSSOLoginInfo()
        {
            LaunchPluginLogger.Log("GetSSOLoginInfo");
            try
            {
                Sso.LoginInfo userInfo;
                // Only a 0 return builds the object with login_id and user_icon; any other code,
                // or an exception, gives null.
                var ret = Sso.GetLoginInfo(out userInfo);
                if (ret == 0)
                {
                    JsonObject jsonInfo = new JsonObject();
                    jsonInfo.Add("login_id", userInfo.LoginId);
                    jsonInfo.Add("user_icon", userInfo.UserIcon);

                    LaunchPluginLogger.Log("GetSSOLoginInfo GetSSOLoginInfo() ret = " + jsonInfo?.ToFullString());
                    return jsonInfo;
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("exception ex:" + ex);
            }
            return null;
        }

        public int GetUserJsonInfo()
        {
            int iCk = -1;
            try
            {
                // The signed-in account's details, its birth date among them, from the account service.
                if (Sso.GetUserInfo(out string info) == 0)
                {
                    // On a 0 return the account JSON is parsed and kept for UserJsonInfo; if
                    // parsing throws, the previous object stays and -1 is returned.
                    userJsonInfo = JsonNode.Parse(info).AsObject();
                    iCk = 0;
                }
                LaunchPluginLogger.Log("result" + iCk.ToString());
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("exception =" + ex.ToString());
            }
            return iCk;
        }

        void InitSSOAccountInfo()
        {
            LaunchPluginLogger.Log("InitSSOAccountInfo");
            // Status 1 loads the details through GetLoginInfo; any other status clears the cache
            // to signed out with an empty account and icon.
            int iCkLoginState = GetSSOLoginState();
            if (iCkLoginState != 1)
            {
                LaunchPluginLogger.Log("InitSSOAccountInfo SSO log out!");
                UpdateAccountInfo(null);
            }
            else
            {
                UpdateAccountInfoData();
            }
        }

        void UpdateAccountInfo(JsonObject data)
        {
            bool tmpLoginState;
            if (data != null)
            {
                LaunchPluginLogger.Log("data = " + data.ToFullString());
                LaunchPluginLogger.Log("data = " + data["login_state"].ToFullString());
                tmpLoginState = false;
                // Only the text forms "True", "true" and "1" count as signed in. Any other value is
                // treated as signed out.
                if (data["login_state"].ToFullString() == "True" || data["login_state"].ToFullString() == "true" || data["login_state"].ToFullString() == "1"){
                  tmpLoginState = true;
				}

                LaunchPluginLogger.Log("tmpLoginState = " + tmpLoginState.ToString());
                bool bChange = false;

                // The change flag compares the incoming values with the cached ones before they
                // are overwritten; it is only logged and raises no event.
                if (loginState != tmpLoginState ||
                     ssoAccount != (string)data["account"] ||
                     usrIconPath != (string)data["user_icon"])
                {
                    bChange = true;
                }

                loginState = tmpLoginState;
                ssoAccount = (string)data["account"];
                usrIconPath = (string)data["user_icon"];

                LaunchPluginLogger.Log("UpdateAccountInfo bChange =" + bChange.ToString());

                if (bChange == true)
                {
                    LaunchPluginLogger.Log("UpdateAccountInfo, sso status change, triger event.");
                }
            }
            else
            {
                // A null payload, used for sign-out, resets all three cached fields together.
                loginState = false;
                ssoAccount = "";
                usrIconPath = "";
            }
        }

        void SSOStateChangeCallBack(IntPtr data, int result, Sso.LoginState state, string account, string userIcon)
        {
            LaunchPluginLogger.Log("SSOStateChangeCallBack data = " + data.ToString()
                    + ", result =" + result.ToString() + ", state =" + state.ToString()
                    + ", account = " + account + ", userIcon =" + userIcon);
            // LogOut clears the cache. Every other state is packed into the JSON shape
            // UpdateAccountInfo reads, with the state as its integer value, so a state whose value
            // is 1 matches the "1" test and reads as signed in.
            if (state == Sso.LoginState.LogOut)
            {
                    UpdateAccountInfo(null);
            }
            else
            {
                JsonObject jsonInfo = new JsonObject();
                jsonInfo.Add("login_state", (int)state);
                jsonInfo.Add("user_icon", userIcon);
                jsonInfo.Add("account", account);

                UpdateAccountInfo(jsonInfo);
            }
        }

        public int ShowSSOPopup()
        {
            // Stays -1 when no listener is registered or the call throws; otherwise it holds
            // whatever ShowAccountView returns.
            int iCk = -1;
            if (ssoCallBack != null)
            {
                LaunchPluginLogger.Log("LaunchSSOCallback");
                try
                {
                    iCk = Sso.ShowAccountView("Tizen.TV.Service.AppLaunchPlugin", LaunchSSOCallback);
                }
                catch (Exception ex)
                {
                    LaunchPluginLogger.Log("exception ex = " + ex.ToString());
                }
            }
            return iCk;
        }
        void LaunchSSOCallback(IntPtr callBackData, int result, int state)
        {
            LaunchPluginLogger.Log("callBackData = " + callBackData.ToString()
                       + ", result =" + result.ToString() + ",state =" + state.ToString());
            var obj = new JsonObject();
            // A result of 0 means the panel ran, and the outcome comes from loginState as updated
            // by the state-change callback: 2 when signed in, 3 when not. A non-zero result gives
            // -2.
            if (result == 0)
            {
                if (loginState == true)
                {
                    LaunchPluginLogger.Log("user has logined in.");
                    obj["result"] = 2; //loginsucceed
                    obj["desc"] = "User login successed";
                }
                else
                {
                    LaunchPluginLogger.Log("user has logined in.");
                    obj["result"] = 3;
                    obj["desc"] = "User login failed";
                }
            }
            else
            {
                LaunchPluginLogger.Log("Show SSO panel failed.");
                obj["result"] = -2;
                obj["desc"] = "Show SSO panel failed";
            }

            // Every registered listener gets the same object as JSON text holding result and desc.
            ssoCallBack?.Invoke(obj?.ToFullString());
        }

        void UpdateAccountInfoData()
        {
            LaunchPluginLogger.Log("");
            // A null from GetSSOLoginInfo leaves the cache as it was.
            JsonObject jsonInfo = GetSSOLoginInfo();

            if (jsonInfo != null)
            {
                LaunchPluginLogger.Log("AccountInfo:" + (string)jsonInfo["login_id"] + " " + (string)jsonInfo["user_icon"]);

                JsonObject jsonAccOj = new JsonObject();
                // login_state is the boolean true, whose text form "true" passes the sign-in test
                // in UpdateAccountInfo.
                jsonAccOj.Add("login_state", true);
                jsonAccOj.Add("account", jsonInfo["login_id"].ToFullString());
                jsonAccOj.Add("user_icon", jsonInfo["user_icon"].ToFullString());
                UpdateAccountInfo(jsonAccOj);

            }
        }
    }

}
