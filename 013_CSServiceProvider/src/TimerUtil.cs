using Tizen.NUI;

namespace CSServiceProvider
{
    /// <summary>
    /// Timer Utility Class.
    /// </summary>
    public class TimerUtil
    {
        /// <summary>
        /// Start timer.
        /// </summary>
        /// <param name="timer">The timer object.</param>
        /// <param name="milliSec">The time in milliseconds to pass before the timer fires.</param>
        /// <param name="timerTickCB">The time tick callback method.</param>
        public static void StartTimer(ref Timer timer, uint milliSec,
                EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> timerTickCB)
        {
            Log.Err($"Create Timer: {milliSec} msec.");
            // Any earlier timer is stopped and disposed first, so restarting never leaves two
            // timers firing the same callback.
            StopTimer(ref timer, timerTickCB);

            timer = new Timer(milliSec);
            // A Tick handler that returns true keeps the timer repeating, and one that returns
            // false stops it.
            timer.Tick += timerTickCB;
            timer.Start();
        }

        /// <summary>
        /// Stop timer.
        /// </summary>
        /// <param name="timer">The timer object.</param>
        public static void StopTimer(ref Timer timer, EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> timerTickCB)
        {
            if (timer != null)
            {
                Log.Err("Stop Timer");
                timer.Tick -= timerTickCB;
                timer.Stop();
                timer.Dispose();
                // The caller's reference is cleared through ref, so calling StopTimer again does
                // nothing.
                timer = null;
            }
        }
    }
}
