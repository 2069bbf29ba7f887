// Stand-in for the TV's app manager (Tizen.TV.Application.AppManagerExtension) and its process boost
// (Tizen.TV.System.Boost): the TV's other apps are not here. Pausing another app prints `pause <appid>`; a boost
// request only logs.
using Platform;

namespace Tizen.TV.Application
{
    public static partial class AppManagerExtension
    {
        public static int PauseApp(string appId)
        {
            Host.Print("pause " + appId);
            return 0;
        }
    }
}

namespace Tizen.TV.System.Boost
{
    public enum BoostTypeFramework
    {
        BOOST_FWTYPE_NONE,
        BOOST_FWTYPE_UIKIT,
    }

    public enum BoostKeyEvent
    {
        BOOST_KEY_NONE,
        BOOST_KEY_PRESS,
    }

    public partial struct BoostParent
    {
        public BoostTypeFramework frameworkType;
    }

    public partial struct BoostKeyInfo
    {
        public BoostParent parent;
        public BoostKeyEvent keyEvent;
    }

    public partial class Boost
    {
        public int BoostRequestByAppId(string appId, int pid, ref BoostKeyInfo keyInfo)
        {
            Host.Log("I", "BOOST", "boost " + appId + " for " + pid);
            return 0;
        }
    }
}
