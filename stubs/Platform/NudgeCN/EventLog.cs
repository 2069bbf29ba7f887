// Stand-in for the TV's usage log (Tizen.TV.Logger.Logger): an event log is printed to standard output as
// `eventlog <service> <name> <category> <description>`.
namespace Tizen.TV.Logger
{
    public static partial class Logger
    {
        public static void AddEventLogSync(string serviceName, string eventName, string category, string description)
        {
            Platform.Host.Print("eventlog " + serviceName + " " + eventName + " " + category + " " + description);
        }
    }
}
