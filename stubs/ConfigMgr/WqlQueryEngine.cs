// Stand-in for the provider's WQL query engine (namespace
// Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine): the connection, result
// objects and query results, working against the in-memory site (InMemorySite.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine
{
    /// <summary>A connection to a site server; here, to an in-memory site loaded in this process.</summary>
    public class WqlConnectionManager : ConnectionManagerBase
    {
        private InMemorySite site;

        public WqlConnectionManager(SmsNamedValuesDictionary namedValues)
        {
            NamedValueDictionary = namedValues;
        }

        internal WqlConnectionManager(InMemorySite site) : this(new SmsNamedValuesDictionary())
        {
            Attach(site);
        }

        private InMemorySite Site => site ?? throw new SmsException("Not connected to a site server.");

        public override QueryProcessorBase QueryProcessor => new WqlQueryProcessor(Site);

        /// <summary>Connects to the site of that server, which must have been loaded in this process.</summary>
        public override bool Connect(string server)
        {
            Attach(InMemorySite.Find(server) ?? throw new SmsException("Cannot connect to the site server " + server + "."));
            return true;
        }

        /// <summary>
        /// Close only forgets the site: nothing is released, and every later call that goes through
        /// Site throws until Connect attaches a site again. The SDK's connection manager closes its
        /// WMI connection here.
        /// </summary>
        public override void Close()
        {
            site = null;
        }

        private void Attach(InMemorySite s)
        {
            site = s;
            NamedValueDictionary["ServerName"] = s.ServerName;
            NamedValueDictionary["ConnectedSiteCode"] = s.SiteCode;
        }

        public override IResultObject CreateInstance(string objectClass) => Site.NewObject(objectClass, false);

        /// <summary>Wraps an object handed out by the provider (a method's out-parameter) as a result object.</summary>
        public override IResultObject CreateInstance(object existingObject)
            => existingObject is WqlResultObject o ? (IResultObject)o.Clone() : throw new SmsQueryException("Not a provider object: " + existingObject, 0, 0x80041008);

        public override IResultObject CreateEmbeddedObjectInstance(string objectClass) => Site.NewObject(objectClass, true);

        public override IResultObject GetInstance(string objectPath) => Site.GetInstance(objectPath);

        public override IResultObject ExecuteMethod(string methodClass, string methodName, Dictionary<string, object> methodParameters)
            => Site.ExecuteMethod(methodClass, null, methodName, methodParameters);
    }

    internal sealed class WqlQueryProcessor : QueryProcessorBase
    {
        private readonly InMemorySite site;

        internal WqlQueryProcessor(InMemorySite site)
        {
            this.site = site;
        }

        public override WqlQueryResultsObject ExecuteQuery(string query) => site.Query(query);
    }

    /// <summary>
    /// A copy of a site object (or an embedded object, or method parameters). Put writes it back to
    /// the site, Get reloads it. Property names are case-insensitive; unset properties read as null.
    /// </summary>
    public class WqlResultObject : IResultObject
    {
        internal InMemorySite Site;    // null for embedded objects, method parameters and projected rows
        internal readonly string Class;
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal string Path;          // object path once the object is stored in the site

        internal WqlResultObject(InMemorySite site, string objectClass)
        {
            Site = site;
            Class = objectClass;
        }

        public IQueryPropertyItem this[string propertyName] => new WqlPropertyItem(this, propertyName);

        public string ObjectClass => Class;

        public Dictionary<string, string> PropertyList
            => Values.ToDictionary(v => v.Key, v => InMemorySite.Format(v.Value), StringComparer.OrdinalIgnoreCase);

        public string[] PropertyNames => Values.Keys.ToArray();

        public IResultObject Properties => this;

        /// <summary>Reload the object from the site after each Put.</summary>
        public bool AutoRefresh { get; set; }

        /// <summary>Save the object to the site on each property change (once it is stored).</summary>
        public bool AutoCommit { get; set; }

        internal object GetValue(string name)
        {
            if (name.Equals("__CLASS", StringComparison.OrdinalIgnoreCase))
                return Class;
            return Values.TryGetValue(name, out object value) ? value : null;
        }

        internal void SetValue(string name, object value)
        {
            Values[name] = value;
            if (AutoCommit && Path != null)
                Put();
        }

        public void Get()
        {
            if (Site != null && Path != null)
                Site.Reload(this);
        }

        public void Put()
        {
            if (Site == null)
                throw new SmsQueryException("A " + Class + " object is not stored on its own; save the object that holds it.", 0, 0x80041024);
            Site.Put(this);
            if (AutoRefresh)
                Get();
        }

        public void Delete()
        {
            if (Site == null || Path == null)
                throw new SmsQueryException("The " + Class + " object is not stored in the site.", 0, 0x80041002);
            Site.Delete(this);
        }

        public List<IResultObject> GetArrayItems(string propertyName)
            => GetValue(propertyName) is List<IResultObject> items ? new List<IResultObject>(items) : new List<IResultObject>();

        public void SetArrayItems(string propertyName, List<IResultObject> value) => SetValue(propertyName, new List<IResultObject>(value));

        public IResultObject GetSingleItem(string propertyName) => GetValue(propertyName) as IResultObject;

        public void SetSingleItem(string propertyName, IResultObject value) => SetValue(propertyName, value);

        public IResultObject ExecuteMethod(string methodName, Dictionary<string, object> methodParameters)
        {
            if (Site == null || Path == null)
                throw new SmsQueryException("The " + Class + " object is not stored in the site.", 0, 0x80041002);
            return Site.ExecuteMethod(Class, this, methodName, methodParameters);
        }

        /// <summary>A single object enumerates itself; query results enumerate their rows.</summary>
        public virtual IEnumerator GetEnumerator()
        {
            yield return this;
        }

        /// <summary>
        /// This Dispose is empty because no provider object stands behind the values to release,
        /// unlike the SDK's result object, which disposes the WMI object it wraps.
        /// </summary>
        public void Dispose()
        {
        }

        public object Clone()
        {
            var copy = new WqlResultObject(Site, Class) { Path = Path };
            foreach (var v in Values)
                copy.Values[v.Key] = CopyValue(v.Value);
            return copy;
        }

        internal static object CopyValue(object value)
        {
            switch (value)
            {
                case WqlResultObject o: return o.Clone();
                case List<IResultObject> list: return list.Select(CopyValue).Cast<IResultObject>().ToList();
                case Array array: return array.Clone();
                default: return value;
            }
        }

        public override string ToString() => Path ?? Class;
    }

    /// <summary>Rows of a query; converts to an array of result objects.</summary>
    public sealed class WqlQueryResultsObject : WqlResultObject
    {
        private readonly List<IResultObject> rows;

        internal WqlQueryResultsObject(List<IResultObject> rows) : base(null, "__QueryResults")
        {
            this.rows = rows;
        }

        public override IEnumerator GetEnumerator() => rows.GetEnumerator();

        public static implicit operator IResultObject[](WqlQueryResultsObject results) => results?.rows.ToArray();
    }

    internal sealed class WqlPropertyItem : IQueryPropertyItem
    {
        private readonly WqlResultObject owner;
        private readonly string name;

        internal WqlPropertyItem(WqlResultObject owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        private object Value => owner.GetValue(name);

        public PropertyDataType DataType
        {
            get
            {
                switch (Value)
                {
                    case int _: return PropertyDataType.Integer;
                    case bool _: return PropertyDataType.Boolean;
                    case string[] _: return PropertyDataType.StringArray;
                    case int[] _: return PropertyDataType.IntegerArray;
                    case IResultObject _: return PropertyDataType.Object;
                    case List<IResultObject> _: return PropertyDataType.ObjectArray;
                    default: return PropertyDataType.String;
                }
            }
        }

        public string StringValue
        {
            get => InMemorySite.Format(Value);
            set => owner.SetValue(name, value);
        }

        public int IntegerValue
        {
            get
            {
                switch (Value)
                {
                    case null: return 0;
                    case int i: return i;
                    case bool b: return b ? 1 : 0;
                    case string s when int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n): return n;
                    default: throw new SmsQueryException(name + " is not an integer: " + InMemorySite.Format(Value), 0, 0x80041005);
                }
            }
            set => owner.SetValue(name, value);
        }

        public bool BooleanValue
        {
            get
            {
                switch (Value)
                {
                    case null: return false;
                    case bool b: return b;
                    case int i: return i != 0;
                    case string s when bool.TryParse(s, out bool b): return b;
                    default: throw new SmsQueryException(name + " is not a boolean: " + InMemorySite.Format(Value), 0, 0x80041005);
                }
            }
            set => owner.SetValue(name, value);
        }

        public object ObjectValue => Value;

        public object[] ObjectArrayValue => Value is List<IResultObject> items ? items.ToArray<object>() : (object[])Value;

        public string[] StringArrayValue
        {
            get => (string[])Value;
            set => owner.SetValue(name, value?.Clone());
        }

        public override string ToString() => name + " = " + InMemorySite.Format(Value);
    }
}
