// Stand-in for the platform's trace markers (Tizen.Tracer): a value is written to the log.
using Platform;

namespace Tizen
{
    public static partial class Tracer
    {
        public static void TraceValue(int value, string name) => Host.Log("D", "TRACE", name + "=" + value);
    }
}
