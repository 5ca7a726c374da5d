/*
 * Stand-in for the machine behind WMI (see Management.cs and README.md): the folder named by CC_WMI_DIR.
 *   firmware/get-XXXX      "a0 a1 a2 a3 a4 a5 a6" (decimal or 0x hex): the reply to a read (a0 0xFA00) of code XXXX (hex a1)
 *   firmware/set-XXXX      what the last write (a0 0xFB00) of code XXXX carried, same layout
 *   firmware.log           one line for each firmware call
 *   events/<EventClass>/*  one event a file, the EventDetail bytes in hex; taken in name order and deleted
 *   devices                one device a line: DeviceID|Name|HardwareID;HardwareID...|ConfigManagerErrorCode (22 = disabled)
 *   powerplans             one power plan a line: {GUID}|ElementName|IsActive (True/False)
 * With CC_WMI_DIR unset the machine has no firmware interface, no devices and no power plans.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace System.Management
{
    static class HostState
    {
        const string Firmware = "GMC_WMIMethod", FirmwareEvent = "GMC_WMIEvent";
        const string Devices = "Win32_PnPEntity", PowerPlans = "Win32_PowerPlan";
        static readonly object fileLock = new object();

        static string Dir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("CC_WMI_DIR");
                return string.IsNullOrEmpty(dir) ? null : dir;
            }
        }

        static string Scope(string scope)
        {
            return scope.Replace('/', '\\').ToLowerInvariant();
        }

        static bool Is(string scope, string wanted, string className, string expected)
        {
            return Scope(scope) == wanted && string.Equals(className, expected, StringComparison.OrdinalIgnoreCase);
        }

        internal static bool IsEventClass(string scope, string className)
        {
            return Dir != null && Is(scope, @"root\wmi", className, FirmwareEvent);
        }

        internal static IEnumerable<ManagementObject> Instances(string scope, string className)
        {
            // With CC_WMI_DIR unset, every class, known or not, gives no instances here, whereas
            // WMI throws InvalidClass for a class it does not have.
            if (Dir == null)
                yield break;
            if (Is(scope, @"root\wmi", className, Firmware))
            {
                var fw = new ManagementObject((method, args) =>
                {
                    if (method != "ACPIMethod")
                        throw new ManagementException(ManagementStatus.InvalidMethod, "Invalid method: " + method);
                    args[1] = CallFirmware((uint[])args[0]);
                    return 0u;
                });
                yield return fw;
            }
            else if (Is(scope, @"root\cimv2", className, Devices))
            {
                foreach (string[] f in Rows("devices", 4))
                {
                    string id = f[0];
                    var dev = new ManagementObject((method, args) =>
                    {
                        if (method != "Enable" && method != "Disable")
                            throw new ManagementException(ManagementStatus.InvalidMethod, "Invalid method: " + method);
                        Update("devices", 4, id, row => row[3] = method == "Enable" ? "0" : "22");
                        return 0u;
                    });
                    // Only DeviceID and HardwareID are set, so reading Name or
                    // ConfigManagerErrorCode throws NotFound here, though Win32_PnPEntity has
                    // both; the file's fourth field changes only through Enable and Disable.
                    dev["DeviceID"] = id;
                    dev["HardwareID"] = f[2].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    yield return dev;
                }
            }
            else if (Is(scope, @"root\cimv2\power", className, PowerPlans))
            {
                foreach (string[] f in Rows("powerplans", 3))
                {
                    string guid = f[0];
                    var plan = new ManagementObject((method, args) =>
                    {
                        if (method != "Activate")
                            throw new ManagementException(ManagementStatus.InvalidMethod, "Invalid method: " + method);
                        Update("powerplans", 3, null, r => r[2] = (r[0] == guid).ToString());
                        return 0u;
                    });
                    // Only InstanceID and IsActive are set, so reading ElementName, a property of
                    // Win32_PowerPlan, throws NotFound here even though the file holds it.
                    plan["InstanceID"] = @"Microsoft:PowerPlan\" + guid;
                    plan["IsActive"] = bool.Parse(f[2]);
                    yield return plan;
                }
            }
            else
                throw new ManagementException(ManagementStatus.InvalidClass, "Invalid class: " + className);
        }

        /// <summary>A read answers from firmware/get-XXXX; a write (a0 0xFB00) is kept in firmware/set-XXXX.</summary>
        static uint[] CallFirmware(uint[] data)
        {
            lock (fileLock)
            {
                string path = Path.Combine(Dir, "firmware");
                Directory.CreateDirectory(path);
                bool write = data[0] == 0xFB00;
                string file = Path.Combine(path, (write ? "set-" : "get-") + data[1].ToString("X4"));
                File.AppendAllText(Path.Combine(Dir, "firmware.log"), (write ? "SET " : "GET ") + string.Join(" ", data.Select(v => "0x" + v.ToString("X"))) + Environment.NewLine);
                if (write)
                {
                    File.WriteAllText(file, string.Join(" ", data.Select(v => "0x" + v.ToString("X"))) + Environment.NewLine);
                    return (uint[])data.Clone();
                }
                if (!File.Exists(file))
                    throw new ManagementException(ManagementStatus.Failed, "Firmware does not answer code 0x" + data[1].ToString("X4"));
                uint[] reply = new uint[data.Length];
                string[] words = File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < reply.Length && i < words.Length; i++)
                    reply[i] = ParseNumber(words[i]);
                return reply;
            }
        }

        static uint ParseNumber(string s)
        {
            return s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? uint.Parse(s.Substring(2), NumberStyles.HexNumber)
                : uint.Parse(s);
        }

        internal static List<ManagementBaseObject> TakeEvents(string className)
        {
            var events = new List<ManagementBaseObject>();
            if (Dir == null)
                return events;
            string path = Path.Combine(Path.Combine(Dir, "events"), className);
            if (!Directory.Exists(path))
                return events;
            // Each file is deleted once read, so when two watchers poll the same class only one of
            // them gets each event, unlike WMI, which gives every subscription its own copy.
            foreach (string file in Directory.GetFiles(path).OrderBy(f => f, StringComparer.Ordinal))
            {
                string text;
                try
                {
                    text = File.ReadAllText(file);
                    File.Delete(file);
                }
                catch (IOException)
                {
                    break;      // still being written: taken at the next poll
                }
                var ev = new ManagementBaseObject();
                ev["EventDetail"] = text.Split(new[] { ' ', ',', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                                        .Select(b => (byte)ParseNumber(b.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? b : "0x" + b)).ToArray();
                events.Add(ev);
            }
            return events;
        }

        static List<string[]> Rows(string name, int fields)
        {
            lock (fileLock)
            {
                string file = Path.Combine(Dir, name);
                if (!File.Exists(file))
                    return new List<string[]>();
                return File.ReadAllLines(file).Where(l => l.Trim().Length > 0)
                           .Select(l => l.Split('|')).Where(f => f.Length >= fields).ToList();
            }
        }

        /// <summary>Changes the rows whose first field is key (every row for null) and writes the file back.</summary>
        static void Update(string name, int fields, string key, Action<string[]> change)
        {
            lock (fileLock)
            {
                var rows = Rows(name, fields);
                foreach (string[] row in rows.Where(r => key == null || r[0] == key))
                    change(row);
                File.WriteAllLines(Path.Combine(Dir, name), rows.Select(r => string.Join("|", r)));
            }
        }

        /// <summary>The values of the HKEY_LOCAL_MACHINE key named by a RegistryKeyChangeEvent query's KeyPath, as text.</summary>
        internal static Dictionary<string, string> RegistryValues(Dictionary<string, string> conditions)
        {
            var values = new Dictionary<string, string>();
            string keyPath;
            if (!conditions.TryGetValue("KeyPath", out keyPath))
                throw new ManagementException(ManagementStatus.InvalidQuery, "RegistryKeyChangeEvent needs KeyPath");
            // The query's Hive condition is ignored: the key is always looked up under
            // HKEY_LOCAL_MACHINE, whatever hive the query names.
            lock (typeof(Microsoft.Win32.Registry)) using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath))     // as GMRegisty locks
            {
                if (key == null)
                    return values;
                foreach (string name in key.GetValueNames())
                {
                    object v = key.GetValue(name);
                    values[name] = v is byte[] ? BitConverter.ToString((byte[])v) : Convert.ToString(v, CultureInfo.InvariantCulture);
                }
            }
            return values;
        }

        internal static bool SameValues(Dictionary<string, string> a, Dictionary<string, string> b)
        {
            return a.Count == b.Count && a.All(p => b.ContainsKey(p.Key) && b[p.Key] == p.Value);
        }
    }
}
