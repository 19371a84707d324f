/*
 * Appends timestamped lines to a text log file and raises LogHook with each piece of text written.
 * Init must run first: it sets the file path, trims an oversized file and turns on the
 * _initialized flag. Every write method checks that flag, so calls made before Init are dropped.
 * Each line goes through WriteLogLine, which reads a per-user registry value on every call and
 * writes only while it is 0. The line then reaches the file through WriteToLogFile, where errors
 * are shown in a message box instead of being thrown.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Diagnostics;
using System.Management;

namespace Util
{
    public static class Log
    {
        public class LogHookEventArgs : EventArgs
        {
            public string Line { get; set; }
        }

        /// <summary>
        /// Raised with a null sender and the raw text, blank lines included, before the text is
        /// appended to the file.
        /// </summary>
        public static event EventHandler<LogHookEventArgs> LogHook = null;

        private static string ProgramName;

        private static string AppName = "IC Measure";
        /// <summary>
        /// Default location under the user's application data folder; Init replaces it with
        /// path\log.txt.
        /// </summary>
        private static string LogFileName = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), $"{AppName}\\log.txt");

        private static void ReportLogError(Exception ex)
        {
            MessageBox.Show($"{ex.Message}", "Log Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Keeps the log near 1 MiB: a file over 1,048,576 bytes is replaced by its last 1,048,576
        /// bytes. The cut falls at a byte offset, so the kept text can start mid-line.
        /// </summary>
        private static void CreateLogFileDirectory()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFileName));
                if (File.Exists(LogFileName))
                {
                    FileInfo fi = new FileInfo(LogFileName);
                    if (fi.Length > 1024 * 1024)
                    {
                        string sLastBytes = string.Empty;
                        using (FileStream fs = fi.OpenRead())
                        {
                            fs.Seek(fi.Length - 1024 * 1024, SeekOrigin.Begin);
                            using (StreamReader sr = new StreamReader(fs))
                            {
                                sLastBytes = sr.ReadToEnd();
                            }
                        }
                        File.Delete(LogFileName);
                        File.AppendAllText(LogFileName, sLastBytes);
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                // If the tail cannot be held in memory, the whole log is dropped.
                File.Delete(LogFileName);
            }
            catch (Exception ex)
            {
                ReportLogError(ex);
            }
        }

        /// <summary>
        /// Returns the WMI OS caption, or "Unknown" if it is null. If the query throws,
        /// Environment.OSVersion is used instead. A newline and the version, service pack and
        /// platform joined by double underscores follow.
        /// </summary>
        public static String getOSVersion()
        {
            try
            {
                var name = (from x in new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem").Get().Cast<ManagementObject>()
                            select x.GetPropertyValue("Caption")).FirstOrDefault();
                return (name != null ? name.ToString() : "Unknown") + Environment.NewLine + GetWindwosClientVersion();
            }
            catch
            {
                return System.Environment.OSVersion.ToString() + Environment.NewLine + GetWindwosClientVersion();
            }

        }

        public static string GetWindwosClientVersion()
        {
            return Environment.OSVersion.Version.ToString() + "__" + Environment.OSVersion.ServicePack.ToString() + "__" + Environment.OSVersion.Platform.ToString();
        }

        static bool _initialized = false;

        public static void Init(string path)
        {
            // Later calls do nothing, so the log path is fixed by the first call.
            if (!_initialized)
            {
                LogFileName = Path.Combine(path, "log.txt");
                ProgramName = "IC Measure";
                CreateLogFileDirectory();
                // Set before the writes below, because every write method returns early while it
                // is false.
                _initialized = true;
                // Two blank lines separate this session from the previous one.
                WriteToLogFile(Environment.NewLine);
                WriteToLogFile(Environment.NewLine);
                WriteLogLine("--- Session Started ---");
                // Folds the two-line OS string onto one log line.
                WriteLogLine("OSVersion: " + getOSVersion().Trim().Replace(Environment.NewLine, " "));

                // Exceptions from the WMI queries below are not caught here, so they reach the
                // caller of Init with logging already enabled.
                WriteLogLine("--- GPU ---");
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController"))
                foreach (ManagementObject mo in searcher.Get())
                {
                    // Adapters without a CurrentBitsPerPixel value, the inactive ones, are skipped.
                    if (mo.Properties["CurrentBitsPerPixel"].Value != null)
                    {
                        PropertyData description = mo.Properties["Description"];
                        PropertyData driver = mo.Properties["DriverVersion"];
                        PropertyData deviceID = mo.Properties["DeviceID"];
                        // The description is written only when a driver version is also present.
                        if (driver.Value != null && description.Value != null)
                        {
                            WriteLogLine("VideoController: " + description.Value.ToString());
                        }
                        if (driver.Value != null)
                        {
                            WriteLogLine("DriverVersion: " + driver.Value.ToString());
                        }
                        if (deviceID.Value != null)
                        {
                            WriteLogLine("DeviceID: " + deviceID.Value.ToString());
                        }
                    }
                }


                WriteLogLine("--- CPU --- ");
                using (var searcherCpu = new ManagementObjectSearcher("select * from Win32_Processor"))
                using (var searcherSystem = new ManagementObjectSearcher("select * from Win32_ComputerSystem"))
                using (var searcherMem = new ManagementObjectSearcher("select * from Win32_PhysicalMemory"))
                {

                    foreach (ManagementObject mo in searcherCpu.Get())
                    {
                        WriteLogLine("ClockSpeed: " + mo["CurrentClockSpeed"].ToString());
                        WriteLogLine("Processor: " + mo["Name"].ToString());
                        WriteLogLine("Manufacturer: " + mo["Manufacturer"].ToString());
                        WriteLogLine("Version: " + mo["Version"].ToString());
                    }
                }
                WriteLogLine($"----------- ");
            }
        }

        public static void DebugLog(string str)
        {
            // Frame 1 is the caller of DebugLog, so the location written is where DebugLog was
            // called. The message goes in as an argument, so braces in it are written as they are.
            WriteLine("{0}", $"{str} // Thread: {System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() }//" + new StackTrace(true).GetFrame(1).ToString());
        }

        /// <summary>
        /// Writes the specified format string to log
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public static void WriteLine(string format, params object[] args)
        {
            if (!_initialized) return;
            // Registry.GetValue gives null for a missing key and 0 for a missing value, and both
            // convert to 0. Logging is therefore on unless a non-zero "log" value is set.
            int iLog = Convert.ToInt32(Registry.GetValue(@"HKEY_CURRENT_USER\Software\RalvoNex\" + ProgramName, "log", 0));

            // Formatting runs before the check, so a bad format string throws even when logging is
            // off.
            string s = String.Format(format, args);
            if (iLog == 0)
            {
                WriteLogLine(s);
            }
        }

        public static void WriteException(Exception ex)
        {
            if (!_initialized) return;
            WriteLogLine(ex.ToString());
        }

        private static void WriteLogLine(string line)
        {
            if (!_initialized) return;
            // Read again here because Init and WriteException call this method directly.
            int iLog = Convert.ToInt32(Registry.GetValue(@"HKEY_CURRENT_USER\Software\RalvoNex\" + ProgramName, "log", 0));
            if (iLog == 0)
            {
                // Each line is "[" + DateTime.Now in the current culture's default format + "] " +
                // text + newline.
                WriteToLogFile(string.Format("[{0}] {1}{2}", DateTime.Now, line, Environment.NewLine));
            }
        }

        private static void WriteToLogFile(string txt)
        {
            if (!_initialized) return;
            try
            {
                // A handler that throws is reported like a file error, and that text then never
                // reaches the file.
                if (LogHook != null)
                    LogHook(null, new LogHookEventArgs { Line = txt });
                // Serializes appends from several threads on the current file name string.
                lock (LogFileName)
                {
                    File.AppendAllText(LogFileName, txt);
                }
            }
            catch (Exception ex)
            {
                ReportLogError(ex);
            }
        }
    }
}
