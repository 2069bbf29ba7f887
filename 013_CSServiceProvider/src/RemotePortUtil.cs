/*
 * Single shared wrapper around a RemotePort that ties this process's lifetime to a peer port. Init
 * creates the port and subscribes to its state changes. A Registered event sets the flag, and a
 * later Unregistered event exits the program. An Unregistered event that arrives before any
 * registration is only logged. DeInit unsubscribes and disposes the port.
 */
using Tizen.TV.Service.Bnr;
using Tizen.Applications;
using Tizen.Applications.Messages;

namespace CSServiceProvider
{
    public class RemotePortUtil
    {
        private RemotePort remotePort = null;
        /// <summary>
        /// Reset on each port creation and set only by the Registered event, so the program exits
        /// only when a port that was once seen registered goes away.
        /// </summary>
        private bool isRemotePortRegistered = false;
        public static RemotePortUtil Instance { get; } = new RemotePortUtil();

        private RemotePortUtil()
        {
            Log.Start();
        }
        public void Init()
        {
            CreateRomotePort();
        }

        public void DeInit()
        {
            // The null check and the reset to null make a second DeInit, or one before Init, do
            // nothing.
            if (remotePort != null)
            {
                remotePort.RemotePortStateChanged -= RemotePortStateChanged;
                remotePort.Dispose();
                remotePort = null;
            }
        }

        private bool CreateRomotePort()
        {
            Log.Err("nativeAppID = " + CommonData.nativeAppID + ", MessagePort_To = UGProviderSetup_MessagePort");
            // The port name is built from the native app ID plus a fixed suffix, so the peer must
            // open a port with exactly that name.
            remotePort = new RemotePort(CommonData.nativeAppID, CommonData.nativeAppID + "_UGProviderSetup_MessagePort", false); //Caution: Must not change MessagePort name
            isRemotePortRegistered = false;
            remotePort.RemotePortStateChanged += RemotePortStateChanged;

            return true;
        }
        private static void RemotePortStateChanged(object sender, RemotePortStateChangedEventArgs e)
        {
            switch (e.Status)
            {
                case State.Registered:
                    Instance.isRemotePortRegistered = true;
                    Log.Err("Remote Port Registered ");
                    break;
                case State.Unregistered:
                    Log.Err("Remote Port Unregistered ");
                    // Without this check, an initial Unregistered notification, before the peer
                    // ever appeared, would end the program.
                    if (Instance.isRemotePortRegistered)
                    {
                        Log.Err("exit CSCPP.");
                        Program.Instance.Exit();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
