/*
 * Captures what PluginLogger writes to standard error and checks the level letter, the
 * SAFCommonPlugin_API tag, and how All splits long text into lines.
 */
using System;
using System.IO;
using System.Linq;
using Tizen.TV.Service.SAFCommonPluginLog;
using Xunit;

namespace Program.Tests.PluginLog
{
    [Collection("Host")]
    public class PluginLoggerTests
    {
        /// <summary>The log lines written while log runs (standard error).</summary>
        private static string[] Logged(Action log)
        {
            // Standard error is restored in finally, so a throwing log call, like All(null),
            // cannot leave later output going into this StringWriter.
            TextWriter saved = Console.Error;
            var error = new StringWriter();
            Console.SetError(error);
            try
            {
                log();
            }
            finally
            {
                Console.SetError(saved);
            }
            // Drops empty entries, so a trailing newline adds no empty line.
            return error.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The message text is whatever follows the first ") " in a line.
        /// </summary>
        private static string Text(string line) => line.Substring(line.IndexOf(") ") + 2);

        [Fact]
        public void LevelsGoToThePlatformLogUnderTheCommonTag()
        {
            string[] lines = Logged(() => { PluginLogger.D("d"); PluginLogger.I("i"); PluginLogger.E("e"); });
            Assert.Equal(new[] { "D", "I", "E" }, lines.Select(l => l.Substring(0, 1)));
            Assert.All(lines, l => Assert.Contains("/SAFCommonPlugin_API: ", l));
            Assert.Equal(new[] { "d", "i", "e" }, lines.Select(Text));
        }

        [Fact]
        public void AllCutsLongTextAtLineEndsWithin150Characters()
        {
            // The 40 a's stay whole. The 200 b's are cut at 150, giving lines of 150 and 50. The
            // 100 c's stay whole. Two ===== lines frame the result, making six lines in all.
            string[] lines = Logged(() => PluginLogger.All(new string('a', 40) + "\n" + new string('b', 200) + "\n" + new string('c', 100))).Select(Text).ToArray();
            Assert.Equal(6, lines.Length);
            Assert.StartsWith("=====", lines[0]);
            Assert.Equal(new string('a', 40), lines[1]);
            Assert.Equal(new string('b', 150), lines[2]);
            Assert.Equal(new string('b', 50), lines[3]);
            Assert.Equal(new string('c', 100), lines[4]);
            Assert.StartsWith("=====", lines[5]);
            Assert.Throws<NullReferenceException>(() => PluginLogger.All(null));
        }
    }
}
