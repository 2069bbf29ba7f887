/*
 * Keeps a cached network connection type and state by subscribing to
 * ConnectionManager.ConnectionTypeChanged through the shared Instance. A flag prevents subscribing
 * or unsubscribing twice. GetIsNetworkChangedCallbackRegistered starts registration on a
 * background task when needed. GetCurrentNetworkState returns only what the handler last recorded.
 */
using System;
using Tizen.Network.Connection;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CommonSearch
{
    public class NetworkUtil
    {
        ConnectionState state;
        ConnectionType type;
        /// <summary>
        /// Set and cleared only after the event subscription change succeeds, so a failed attempt
        /// leaves it unchanged.
        /// </summary>
        bool isNetworkChangedCallbackRegistered = false;

        public static NetworkUtil Instance = new NetworkUtil();
        public void RegisterNetworkEvent()
        {
            try
            {
                if (isNetworkChangedCallbackRegistered)
                {
                    return;
                }
                ConnectionManager.ConnectionTypeChanged += OnConnectionTypeChanged;
                isNetworkChangedCallbackRegistered = true;
            }
            catch (Exception ex)
            {
                SearchLogger.Log("excpetion : " + ex);
            }
        }

        public void UnregisterNetworkEvent()
        {
            try
            {
                if (!isNetworkChangedCallbackRegistered)
                {
                    return;
                }
                ConnectionManager.ConnectionTypeChanged -= OnConnectionTypeChanged;
                isNetworkChangedCallbackRegistered = false;
            }
            catch (Exception ex)
            {
                SearchLogger.Log("excpetion : " + ex);
            }
        }

        /// <summary>
        /// Any connection type other than Disconnected is recorded as Connected.
        /// </summary>
        private void OnConnectionTypeChanged(object sender, ConnectionTypeEventArgs e)
        {
            type = e.ConnectionType;
            if (e.ConnectionType != ConnectionType.Disconnected)
            {
                state = ConnectionState.Connected;
            }
            else
            {
                state = ConnectionState.Disconnected;
            }
            SearchLogger.Log($"OnConnectionTypeChanged State:{state}, type:{type}");
        }

        /// <summary>
        /// Returns the flag as read right after scheduling the registration task, so it can return
        /// false while registration is still under way; nothing synchronizes the two threads.
        /// </summary>
        public bool GetIsNetworkChangedCallbackRegistered()
        {
            if (!isNetworkChangedCallbackRegistered)
            {
                Task.Run(() =>
                {
                    SearchLogger.Log("----- start NetworkUtil.Instance.RegisterNetworkEvent");
                    Instance.RegisterNetworkEvent();
                    SearchLogger.Log("----- end NetworkUtil.Instance.RegisterNetworkEvent");
                });
            }
            return isNetworkChangedCallbackRegistered;
        }

        /// <summary>
        /// Before the first type-change event this is the enum's default value, not a state queried
        /// from the system.
        /// </summary>
        public ConnectionState GetCurrentNetworkState()
        {
            return state;
        }
    }
}
