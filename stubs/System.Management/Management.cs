/*
 * Stand-in for the framework's System.Management (WMI) on machines that have none (Mono): see README.md.
 * It holds only the members Control Center calls. The machine behind WMI (firmware, devices, power plans,
 * registry change events) is the folder named by the environment variable CC_WMI_DIR, read by HostState.
 */
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public enum ManagementStatus
    {
        Failed = unchecked((int)0x80041001),
        NotFound = unchecked((int)0x80041002),
        InvalidClass = unchecked((int)0x80041010),
        InvalidQuery = unchecked((int)0x80041017),
        InvalidMethod = unchecked((int)0x8004102E),
    }

    public class ManagementException : SystemException
    {
        public ManagementException(ManagementStatus code, string message) : base(message)
        {
            ErrorCode = code;
        }

        public ManagementStatus ErrorCode { get; private set; }
    }

    public class ManagementScope
    {
        public ManagementScope(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    /// <summary>Parses "SELECT * FROM Class [WHERE Prop = 'value' [AND ...]]" or a bare class name.</summary>
    public class ObjectQuery
    {
        public ObjectQuery(string queryOrClassName)
        {
            QueryString = queryOrClassName.Trim();
            Conditions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!QueryString.StartsWith("SELECT ", StringComparison.OrdinalIgnoreCase))
            {
                ClassName = QueryString;
                return;
            }
            int from = QueryString.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase);
            if (from < 0)
                throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query: " + QueryString);
            string rest = QueryString.Substring(from + 6).Trim();
            int where = rest.IndexOf(" WHERE ", StringComparison.OrdinalIgnoreCase);
            ClassName = (where < 0 ? rest : rest.Substring(0, where)).Trim();
            if (where < 0)
                return;
            // Only '=' conditions joined by AND are read here, unlike WQL; OR, other operators and
            // parentheses end up inside a key or value, or raise InvalidQuery.
            foreach (string part in System.Text.RegularExpressions.Regex.Split(rest.Substring(where + 7), @"\s+AND\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                int eq = part.IndexOf('=');
                if (eq < 0)
                    throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query: " + QueryString);
                string value = part.Substring(eq + 1).Trim();
                if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"'))
                    value = value.Substring(1, value.Length - 2).Replace(@"\\", @"\");
                Conditions[part.Substring(0, eq).Trim()] = value;
            }
        }

        public string QueryString { get; private set; }
        public string ClassName { get; private set; }
        public Dictionary<string, string> Conditions { get; private set; }
    }

    public class WqlEventQuery : ObjectQuery
    {
        public WqlEventQuery(string queryOrEventClassName) : base(queryOrEventClassName) { }
    }

    public class ManagementBaseObject
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementBaseObject()
        {
        }

        public object this[string propertyName]
        {
            get
            {
                object value;
                if (!props.TryGetValue(propertyName, out value))
                    throw new ManagementException(ManagementStatus.NotFound, "Not found: " + propertyName);
                return value;
            }
            set { props[propertyName] = value; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        readonly Func<string, object[], object> invoke;

        internal ManagementObject(Func<string, object[], object> invoke)
        {
            this.invoke = invoke;
        }

        /// <summary>Calls a method of the object; out parameters are written back into args, as WMI does.</summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            return invoke(methodName, args ?? new object[0]);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public int Count { get { return items.Count; } }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        readonly string scope;
        readonly ObjectQuery query;

        public ManagementObjectSearcher(string scope, string queryString)
        {
            this.scope = scope;
            query = new ObjectQuery(queryString);
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(new List<ManagementObject>(HostState.Instances(scope, query.ClassName)));
        }

        public void Dispose() { }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        public ManagementBaseObject NewEvent { get; private set; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>Polls the host folder (or the watched registry key) and raises EventArrived on a worker thread.</summary>
    public class ManagementEventWatcher : IDisposable
    {
        readonly string scope;
        readonly WqlEventQuery query;
        System.Threading.Timer timer;
        Dictionary<string, string> lastValues;
        readonly object gate = new object();

        public event EventArrivedEventHandler EventArrived;

        public ManagementEventWatcher(WqlEventQuery query) : this(new ManagementScope(@"root\cimv2"), query) { }

        public ManagementEventWatcher(ManagementScope scope, WqlEventQuery query)
        {
            this.scope = scope.Path;
            this.query = query;
        }

        public void Start()
        {
            lock (gate)
            {
                // RegistryKeyChangeEvent is accepted in any scope, though WMI keeps it in
                // root\default, and besides it only the firmware event class in root\wmi is
                // accepted; other event classes WMI provides, such as __InstanceCreationEvent,
                // throw InvalidClass here.
                if (query.ClassName.Equals("RegistryKeyChangeEvent", StringComparison.OrdinalIgnoreCase))
                    lastValues = HostState.RegistryValues(query.Conditions);
                else if (!HostState.IsEventClass(scope, query.ClassName))
                    throw new ManagementException(ManagementStatus.InvalidClass, "Invalid class: " + query.ClassName);
                if (timer == null)
                    timer = new System.Threading.Timer(_ => Poll(), null, 100, 100);
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                if (timer != null)
                    timer.Dispose();
                timer = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        void Poll()
        {
            var arrived = new List<ManagementBaseObject>();
            lock (gate)
            {
                if (timer == null)
                    return;
                if (lastValues != null)
                {
                    var now = HostState.RegistryValues(query.Conditions);
                    if (!HostState.SameValues(now, lastValues))
                    {
                        lastValues = now;
                        // The raised event carries no properties, so reading Hive, KeyPath or any
                        // other property of it throws NotFound, unlike WMI's
                        // RegistryKeyChangeEvent.
                        arrived.Add(new ManagementBaseObject());
                    }
                }
                else
                    arrived.AddRange(HostState.TakeEvents(query.ClassName));
            }
            var handler = EventArrived;
            foreach (var ev in arrived)
                try
                {
                    if (handler != null)
                        handler(this, new EventArrivedEventArgs(ev));
                }
                catch (Exception)
                {
                    // As WMI's event sink: an exception in a handler does not end the process.
                }
        }
    }
}
