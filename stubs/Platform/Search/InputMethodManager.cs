// Stand-in for the input method manager (Tizen.Uix.InputMethodManager): there is no on-screen keyboard process to
// start, so a prelaunch is only logged.
using Platform;

namespace Tizen.Uix.InputMethodManager
{
    public static partial class Manager
    {
        public static void PrelaunchIME() => Host.Log("I", "IME", "prelaunch");
    }
}
