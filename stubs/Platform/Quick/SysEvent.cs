// Stand-in for the TV's system-event service (Tizen.TV.System.SysEvent): the buses are always ready here.
namespace Tizen.TV.System.SysEvent
{
    public static partial class SysEvent
    {
        public enum BusType
        {
            SYSTEM_BUS,
            SESSION_BUS,
        }

        public static int WaitDbusReady(BusType type, int timeoutMs) => 1;
    }
}
