/*
 * Checks that Log.Init trims an existing log to its last megabyte and writes a session header with
 * OS and CPU details. It then checks that each later line reaches both LogHook and the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Util;
using Xunit;

namespace Tests
{
    public class LogTests
    {
        [Fact]
        public void InitCutsTheLogWritesTheHeaderAndThenLines()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "log.txt");
            // 100 A's followed by exactly 1 MiB of B's, so keeping only the last megabyte removes
            // every A.
            File.WriteAllText(file, new string('A', 100) + new string('B', 1024 * 1024));
            var hooked = new List<string>();
            Log.LogHook += (sender, e) => hooked.Add(e.Line);

            Log.WriteLine("before init");
            Assert.Empty(hooked);

            Log.Init(folder);
            string text = File.ReadAllText(file);
            Assert.StartsWith(new string('B', 1024 * 1024) + Environment.NewLine, text);
            Assert.DoesNotContain("A", text.Substring(0, 1024 * 1024));
            Assert.Contains("--- Session Started ---", text);
            // The expected OS name is PRETTY_NAME from /etc/os-release without its quotes, so this
            // test needs that file.
            string osName = File.ReadLines("/etc/os-release").First(l => l.StartsWith("PRETTY_NAME=")).Substring(12).Trim('"');
            Assert.Contains("OSVersion: " + osName + " ", text);
            Assert.Contains("--- CPU --- ", text);
            Assert.Matches(@"\] ClockSpeed: \d+", text);
            Assert.Matches(@"\] Processor: \S", text);

            Log.WriteLine("scan {0} of {1}", 2, 3);
            Assert.EndsWith("] scan 2 of 3" + Environment.NewLine, hooked.Last());
            Assert.EndsWith(hooked.Last(), File.ReadAllText(file));
            // The braces come back unchanged, so DebugLog does not format its text.
            Log.DebugLog("debug {x}");
            Assert.Contains("debug {x} // Thread: ", hooked.Last());
            Log.WriteException(new InvalidOperationException("broken"));
            Assert.Contains("System.InvalidOperationException: broken", File.ReadAllText(file));
        }
    }
}
