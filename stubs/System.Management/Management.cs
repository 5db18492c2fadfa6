// Stand-in for the framework's System.Management (WMI), which Mono does not implement. It holds
// only the members TPCLDrvSetup calls and serves two WMI classes from this machine:
// Win32_OperatingSystem, one instance built from Environment and CultureInfo, and
// Win32_TCPIPPrinterPort, one registry key per port where Windows keeps its TCP/IP ports.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.Management
{
    public class ManagementScope
    {
        /// <summary>
        /// The scope path is ignored here, unlike System.Management, which connects to the
        /// namespace it names; every class is read from this machine.
        /// </summary>
        public ManagementScope(string path) { }
    }

    public class ManagementPath
    {
        /// <summary>
        /// The whole path becomes ClassName here, so a path such as
        /// \\.\root\cimv2:Win32_OperatingSystem keeps its namespace, unlike System.Management,
        /// which gives only the class part.
        /// </summary>
        public ManagementPath(string path) { ClassName = path; }
        public string ClassName { get; private set; }
    }

    public class ObjectGetOptions { }

    public class ObjectQuery
    {
        public ObjectQuery(string query) { QueryString = query; }
        public string QueryString { get; private set; }
    }

    public class ManagementObject : IDisposable
    {
        internal const string OperatingSystemClass = "Win32_OperatingSystem";
        internal const string TCPIPPrinterPortClass = "Win32_TCPIPPrinterPort";
        internal const string PortsKey = @"SYSTEM\CurrentControlSet\Control\Print\Monitors\Standard TCP/IP Port\Ports";

        internal readonly string className;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(string className) { this.className = className; }

        /// <summary>A property that was never set reads as null.</summary>
        public object this[string propertyName]
        {
            get { object value; return properties.TryGetValue(propertyName, out value) ? value : null; }
        }

        /// <summary>
        /// Any property name is accepted here, unlike System.Management, which throws a
        /// ManagementException for a property the class does not define.
        /// </summary>
        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            properties[propertyName] = propertyValue;
        }

        /// <summary>Commits a new Win32_TCPIPPrinterPort: its key is named after its Name.</summary>
        public void Put()
        {
            if (className != TCPIPPrinterPortClass)
                throw new NotSupportedException("Put of " + className);
            using (RegistryKey port = Registry.LocalMachine.CreateSubKey(PortsKey + @"\" + this["Name"]))
            {
                foreach (var p in properties)
                    port.SetValue(p.Key, p.Value.ToString());
                port.Flush();
            }
        }

        public void Dispose() { }

        /// <summary>The instances of a class, read from this machine.</summary>
        internal static ManagementObjectCollection Instances(string className)
        {
            var list = new List<ManagementObject>();
            if (className == OperatingSystemClass)
            {
                var os = new ManagementObject(className);
                Version v = Environment.OSVersion.Version;
                Match sp = Regex.Match(Environment.OSVersion.ServicePack, @"(\d+)(?:\.(\d+))?");
                os.SetPropertyValue("Caption", Environment.OSVersion.VersionString);
                os.SetPropertyValue("Version", v.ToString(3));
                os.SetPropertyValue("ServicePackMajorVersion", sp.Groups[1].Success ? ushort.Parse(sp.Groups[1].Value) : (ushort)0);
                os.SetPropertyValue("ServicePackMinorVersion", sp.Groups[2].Success ? ushort.Parse(sp.Groups[2].Value) : (ushort)0);
                os.SetPropertyValue("BuildNumber", v.Build.ToString());
                os.SetPropertyValue("Locale", CultureInfo.CurrentCulture.LCID.ToString("X4"));
                os.SetPropertyValue("OSLanguage", (uint)CultureInfo.InstalledUICulture.LCID);
                os.SetPropertyValue("OSArchitecture", Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit");
                list.Add(os);
            }
            else if (className == TCPIPPrinterPortClass)
            {
                using (RegistryKey ports = Registry.LocalMachine.OpenSubKey(PortsKey))
                {
                    foreach (string name in ports != null ? ports.GetSubKeyNames() : new string[0])
                    {
                        var port = new ManagementObject(className);
                        using (RegistryKey key = ports.OpenSubKey(name))
                        {
                            foreach (string valueName in key.GetValueNames())
                                port.SetPropertyValue(valueName, key.GetValue(valueName));
                        }
                        list.Add(port);
                    }
                }
            }
            else
            {
                throw new NotSupportedException("WMI class " + className);
            }
            return new ManagementObjectCollection(list);
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass(string path) : base(path) { }

        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options) : base(path.ClassName) { }

        /// <summary>
        /// Get does nothing here, while System.Management binds the object to WMI and throws if the
        /// class does not exist.
        /// </summary>
        public void Get() { }

        public ManagementObjectCollection GetInstances()
        {
            return Instances(className);
        }

        public ManagementObject CreateInstance()
        {
            return new ManagementObject(className);
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects) { this.objects = objects; }

        public IEnumerator GetEnumerator() { return objects.GetEnumerator(); }

        public void Dispose() { }
    }

    public class ManagementObjectSearcher
    {
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ObjectQuery query) { this.query = query; }

        /// <summary>Only "SELECT * FROM class" is understood.</summary>
        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(query.QueryString, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
                throw new NotSupportedException("WQL " + query.QueryString);
            return ManagementObject.Instances(m.Groups[1].Value);
        }
    }
}
