// Stand-in for the TV's application host: the main loop that the platform runs, driven here by commands read
// from standard input, the device's state loaded from the file named by TV_DEVICE,
// and the timers and posted work of the loop's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Platform
{
    public static partial class Host
    {
        private static JObject device;
        private static readonly BlockingCollection<Action> posted = new BlockingCollection<Action>();
        private static readonly List<HostTimer> timers = new List<HostTimer>();
        private static bool quit;

        /// <summary>Commands of the host loop beyond the core ones, by their first word.</summary>
        public static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>();

        /// <summary>Where the host loop reads its commands (standard input, unless a test gives its own).</summary>
        public static TextReader In { get; set; } = Console.In;

        /// <summary>Where the host prints the screen (dump) and launch requests.</summary>
        public static TextWriter Out { get; set; } = Console.Out;

        /// <summary>The loop's virtual clock in milliseconds; `wait` moves it on.</summary>
        public static long Now { get; private set; }

        public static SynchronizationContext Context { get; } = new HostSynchronizationContext();

        /// <summary>The device's state: the JSON file named by TV_DEVICE, or an empty object.</summary>
        public static JObject Device
        {
            get
            {
                if (device == null)
                {
                    string path = Environment.GetEnvironmentVariable("TV_DEVICE");
                    device = !string.IsNullOrEmpty(path) && File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                    // The TV's file system always has the apps' folder, which the store's apps are installed in and measured on.
                    Directory.CreateDirectory("/opt/usr/apps");
                }
                return device;
            }
        }

        /// <summary>The device section of that name, created empty where the file has none.</summary>
        public static JObject Section(string name)
        {
            if (Device[name] is not JObject section)
            {
                section = new JObject();
                Device[name] = section;
            }
            return section;
        }

        /// <summary>Starts over with the device file now named by TV_DEVICE (tests run several programs in one process).</summary>
        public static void Reset()
        {
            device = null;
            lock (timers) timers.Clear();
            while (posted.TryTake(out _)) { }
            quit = false;
            Now = 0;
            ResetHooks?.Invoke();
        }

        /// <summary>Stand-ins that keep state of their own clear it here.</summary>
        public static event Action ResetHooks;

        /// <summary>The folder that stands for the device's file system (TV_ROOT, else out/apps beside the program).</summary>
        public static string Root => Environment.GetEnvironmentVariable("TV_ROOT") ?? Path.Combine(AppContext.BaseDirectory, "apps");

        public static void Post(Action action) => posted.Add(action);

        public static void Print(string line)
        {
            lock (Out) Out.WriteLine(line);
        }

        /// <summary>A launch request of another app: the TV's other apps are not here, so it is printed (its Uri after the
        /// operation, where it has one).</summary>
        public static void PrintLaunch(string appId, string operation, IEnumerable<KeyValuePair<string, string>> extras, string uri = null)
        {
            string text = "launch " + appId + " " + (operation ?? "") + (string.IsNullOrEmpty(uri) ? "" : " " + uri);
            if (extras != null)
            {
                foreach (var pair in extras)
                {
                    text += " " + pair.Key + "=" + pair.Value;
                }
            }
            Print(text.TrimEnd());
        }

        public static void Log(string level, string tag, string text) => Console.Error.WriteLine(level + "/" + tag + ": " + text);

        internal static HostTimer AddTimer(uint interval, Func<bool> tick)
        {
            var timer = new HostTimer { Interval = interval, Tick = tick, Due = Now + interval };
            lock (timers) timers.Add(timer);
            return timer;
        }

        internal static void RemoveTimer(HostTimer timer)
        {
            lock (timers) timers.Remove(timer);
        }

        /// <summary>Runs the work posted to the loop's thread until none is left.</summary>
        public static void RunPosted()
        {
            while (posted.TryTake(out Action action))
            {
                Run(action);
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Log("E", "HOST", "unhandled: " + e);
            }
        }

        /// <summary>Runs the timers and posted work that fall due in ms milliseconds of the loop's clock,
        /// giving work on other threads (network replies) up to a second of real time to come back.</summary>
        public static void Wait(int ms)
        {
            long end = Now + ms;
            DateTime realEnd = DateTime.UtcNow.AddMilliseconds(Math.Min(ms, 1000));
            while (true)
            {
                RunPosted();
                HostTimer next;
                lock (timers) next = timers.Where(t => t.Due <= end).OrderBy(t => t.Due).FirstOrDefault();
                if (next != null)
                {
                    Now = Math.Max(Now, next.Due);
                    bool again = false;
                    try
                    {
                        again = next.Tick();
                    }
                    catch (Exception e)
                    {
                        Log("E", "HOST", "timer: " + e);
                    }
                    lock (timers)
                    {
                        if (again && timers.Contains(next)) next.Due = Now + Math.Max(1, next.Interval);
                        else timers.Remove(next);
                    }
                    continue;
                }
                TimeSpan left = realEnd - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                {
                    break;
                }
                if (posted.TryTake(out Action action, left))
                {
                    Run(action);
                }
            }
            Now = end;
            RunPosted();
        }

        /// <summary>Ends the loop after the current command.</summary>
        public static void Quit() => quit = true;

        /// <summary>The host loop: one command a line until `quit` or the end of input.</summary>
        public static void Loop(TextReader input)
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            RunPosted();
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                Execute(line);
            }
            RunPosted();
        }

        public static void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            if (words[0] == "quit")
            {
                quit = true;
            }
            else if (words[0] == "wait")
            {
                Wait(words.Length > 1 ? int.Parse(words[1]) : 0);
            }
            else if (Commands.TryGetValue(words[0], out Action<string[]> command))
            {
                Run(() => command(words.Skip(1).ToArray()));
            }
            else
            {
                Log("E", "HOST", "unknown command: " + line);
            }
            RunPosted();
        }

        /// <summary>key=value words as pairs (a value may hold '=').</summary>
        public static List<KeyValuePair<string, string>> Pairs(IEnumerable<string> words)
        {
            var list = new List<KeyValuePair<string, string>>();
            foreach (string word in words)
            {
                int i = word.IndexOf('=');
                if (i > 0) list.Add(new KeyValuePair<string, string>(word.Substring(0, i), word.Substring(i + 1)));
            }
            return list;
        }

        private class HostSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Host.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    internal class HostTimer
    {
        public uint Interval;
        public long Due;
        public Func<bool> Tick;
    }
}
