// Stand-in for System.Management (WMI, a Windows service that this machine lacks; Mono's assembly
// throws on every query). It answers the queries that Util's Log makes from what Linux tells:
// Win32_OperatingSystem from /etc/os-release, Win32_Processor from /proc/cpuinfo and
// Win32_VideoController from /sys/class/drm. Any other class has no instances.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match query = Regex.Match(queryString, @"^\s*select\s+(.+?)\s+from\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            // A query with a where clause fails here with ArgumentException, while WMI accepts it.
            if (!query.Success) throw new ArgumentException("Invalid query: " + queryString);
            string[] selected = query.Groups[1].Value.Split(',').Select(p => p.Trim()).ToArray();
            return new ManagementObjectCollection(Instances(query.Groups[2].Value.ToLowerInvariant())
                .Select(properties => new ManagementObject(selected[0] == "*" ? properties
                    : properties.Where(p => selected.Contains(p.Key, StringComparer.OrdinalIgnoreCase))))
                .ToList());
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// For a class not named below this stub yields nothing, where WMI throws
        /// ManagementException for an invalid class.
        /// </summary>
        private static IEnumerable<Dictionary<string, object>> Instances(string className)
        {
            if (className == "win32_operatingsystem")
            {
                string caption;
                ReadFields("/etc/os-release", '=').TryGetValue("PRETTY_NAME", out caption);
                yield return new Dictionary<string, object> { { "Caption", caption?.Trim('"') } };
            }
            else if (className == "win32_processor")
            {
                Dictionary<string, string> cpu = ReadFields("/proc/cpuinfo", ':');
                string mhz;
                cpu.TryGetValue("cpu MHz", out mhz);
                string[] versionKeys = { "cpu family", "model", "stepping", "CPU architecture", "CPU variant", "CPU revision" };
                yield return new Dictionary<string, object>
                {
                    { "CurrentClockSpeed", mhz == null ? 0u : (uint)Math.Round(double.Parse(mhz, Globalization.CultureInfo.InvariantCulture)) },
                    { "Name", First(cpu, "model name", "Processor", "CPU part") },
                    { "Manufacturer", First(cpu, "vendor_id", "CPU implementer") },
                    { "Version", string.Join(", ", versionKeys.Where(cpu.ContainsKey).Select(k => k + " " + cpu[k])) },
                };
            }
            else if (className == "win32_videocontroller" && Directory.Exists("/sys/class/drm"))
            {
                foreach (string card in Directory.GetFileSystemEntries("/sys/class/drm").Where(c => Regex.IsMatch(Path.GetFileName(c), @"^card\d+$")))
                {
                    string driver = First(ReadFields(Path.Combine(card, "device/uevent"), '='), "DRIVER");
                    string moduleVersion = "/sys/module/" + driver + "/version";
                    // An adapter that drives a framebuffer reports its depth; one with none is inactive.
                    string graphics = Path.Combine(card, "device/graphics");
                    string framebuffer = Directory.Exists(graphics) ? Directory.GetDirectories(graphics, "fb*").FirstOrDefault() : null;
                    yield return new Dictionary<string, object>
                    {
                        { "CurrentBitsPerPixel", framebuffer == null ? null : (object)uint.Parse(File.ReadAllText(framebuffer + "/bits_per_pixel").Trim()) },
                        { "Description", driver == "" ? Path.GetFileName(card) : driver },
                        { "DriverVersion", File.ReadAllText(File.Exists(moduleVersion) ? moduleVersion : "/proc/sys/kernel/osrelease").Trim() },
                        { "DeviceID", Path.GetFileName(card) },
                    };
                }
            }
        }

        /// <summary>
        /// The "key separator value" lines of a file up to its first blank line; none when the
        /// file is missing.
        /// </summary>
        private static Dictionary<string, string> ReadFields(string path, char separator)
        {
            var fields = new Dictionary<string, string>();
            if (!File.Exists(path)) return fields;
            foreach (string line in File.ReadLines(path).TakeWhile(l => l.Trim() != ""))
            {
                int at = line.IndexOf(separator);
                if (at > 0 && !fields.ContainsKey(line.Substring(0, at).Trim()))
                {
                    fields.Add(line.Substring(0, at).Trim(), line.Substring(at + 1).Trim());
                }
            }
            return fields;
        }

        private static string First(Dictionary<string, string> fields, params string[] keys)
        {
            return keys.Where(fields.ContainsKey).Select(k => fields[k]).FirstOrDefault() ?? "";
        }
    }

    /// <summary>
    /// Unlike the real collection, this one has no Count and is not IDisposable, so code using
    /// either will not compile against it.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        internal ManagementObject(IEnumerable<KeyValuePair<string, object>> properties)
        {
            Properties = new PropertyDataCollection(properties.Select(p => new PropertyData(p.Key, p.Value)));
        }

        public PropertyDataCollection Properties { get; }

        public object this[string propertyName] => GetPropertyValue(propertyName);

        public object GetPropertyValue(string propertyName)
        {
            // A missing property gives null here. In System.Management both the
            // PropertyDataCollection indexer and GetPropertyValue throw ManagementException for a
            // name the object lacks.
            return Properties[propertyName]?.Value;
        }
    }

    public class PropertyDataCollection
    {
        private readonly List<PropertyData> properties;

        internal PropertyDataCollection(IEnumerable<PropertyData> properties)
        {
            this.properties = properties.ToList();
        }

        /// <summary>
        /// The property of that name, or null where the object has none.
        /// </summary>
        public PropertyData this[string propertyName] =>
            properties.FirstOrDefault(p => string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase));
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }
}
