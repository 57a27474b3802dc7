// Stand-in for a site server and its provider: an in-memory site, seeded from a site file, that
// stores objects by class, assigns their keys the way a site does, answers WQL queries and object
// paths, and runs the provider methods the kit calls (SiteMethods.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine
{
    /// <summary>
    /// The in-memory site. Load it from a site file, then <see cref="Connect"/> (or
    /// <c>new WqlConnectionManager(..).Connect(serverName)</c>) to work with it.
    /// </summary>
    public sealed partial class InMemorySite
    {
        private static readonly List<InMemorySite> loaded = new List<InMemorySite>();

        /// <summary>Key properties of the classes the site stores. A single key left unset is assigned on Put.</summary>
        private static readonly Dictionary<string, string[]> keys = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "SMS_Site", new[] { "SiteCode" } },
            { "SMS_SystemResourceList", new[] { "RoleName", "NALPath" } },
            { "SMS_Package", new[] { "PackageID" } },
            { "SMS_DriverPackage", new[] { "PackageID" } },
            { "SMS_TaskSequencePackage", new[] { "PackageID" } },
            { "SMS_BootImagePackage", new[] { "PackageID" } },
            { "SMS_ImagePackage", new[] { "PackageID" } },
            { "SMS_OperatingSystemInstallPackage", new[] { "PackageID" } },
            { "SMS_Program", new[] { "PackageID", "ProgramName" } },
            { "SMS_DistributionPoint", new[] { "PackageID", "ServerNALPath" } },
            { "SMS_Driver", new[] { "CI_ID" } },
            { "SMS_CIToContent", new[] { "CI_ID", "ContentID" } },
            { "SMS_PackageToContent", new[] { "PackageID", "ContentID" } },
            { "SMS_CategoryInstance", new[] { "CategoryInstanceID" } },
            { "SMS_ObjectContainerNode", new[] { "ContainerNodeID" } },
            { "SMS_ObjectContainerItem", new[] { "MemberID" } },
        };

        private readonly object sync = new object();
        private readonly List<WqlResultObject> objects = new List<WqlResultObject>();
        private readonly Dictionary<string, string[]> declaredClasses = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> counters = new Dictionary<string, int>();
        private readonly Dictionary<string, XElement> loadedObjects = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);

        private InMemorySite(string serverName, string siteCode)
        {
            ServerName = serverName;
            SiteCode = siteCode;
        }

        public string ServerName { get; }

        public string SiteCode { get; }

        /// <summary>
        /// Reads a site file: &lt;site server=".." code=".."&gt; holding &lt;class name=".." properties=".."/&gt;
        /// declarations (classes the kit's MOF files add) and one element per object, named after its class.
        /// </summary>
        public static InMemorySite Load(string siteFile)
        {
            XElement root = XDocument.Load(siteFile).Root;
            var site = new InMemorySite((string)root.Attribute("server"), (string)root.Attribute("code"));
            foreach (XElement declaration in root.Elements("class"))
                site.declaredClasses[(string)declaration.Attribute("name")] = ((string)declaration.Attribute("properties")).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            foreach (XElement element in root.Elements().Where(e => e.Name != "class"))
                site.Put(site.ReadObject(element, false));
            foreach (var o in site.objects)
                site.loadedObjects[o.Path] = WriteObject(o);
            lock (loaded)
                loaded.Add(site);
            return site;
        }

        /// <summary>The site of that server loaded last in this process, or null.</summary>
        internal static InMemorySite Find(string server)
        {
            string name = (server ?? string.Empty).TrimStart('\\');
            lock (loaded)
                return loaded.LastOrDefault(s => s.ServerName.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        public WqlConnectionManager Connect() => new WqlConnectionManager(this);

        /// <summary>
        /// The objects created, changed and deleted since the site was loaded (and the given
        /// embedded objects, such as an edited task-sequence step), as readable XML.
        /// </summary>
        public XElement Changes(params IResultObject[] embedded)
        {
            var created = new XElement("created");
            var changed = new XElement("changed");
            var deleted = new XElement("deleted");
            lock (sync)
            {
                foreach (var o in objects)
                {
                    XElement now = WriteObject(o);
                    if (!loadedObjects.TryGetValue(o.Path, out XElement before))
                        created.Add(now);
                    else if (!XNode.DeepEquals(before, now))
                        changed.Add(now);
                }
                foreach (var before in loadedObjects.Where(l => FindByPath(l.Key) == null))
                    deleted.Add(before.Value);
            }
            return new XElement("changes", new XAttribute("server", ServerName), new XAttribute("site", SiteCode),
                created, changed, deleted, new XElement("embedded", embedded.Cast<WqlResultObject>().Select(WriteObject)));
        }

        internal WqlResultObject NewObject(string objectClass, bool embedded)
        {
            var o = new WqlResultObject(embedded ? null : this, objectClass);
            if (declaredClasses.TryGetValue(objectClass, out string[] properties))
                foreach (string p in properties)
                    o.Values[p] = null;
            return o;
        }

        internal WqlQueryResultsObject Query(string text)
        {
            WqlQuery query = WqlQuery.Parse(text);
            lock (sync)
            {
                var rows = Objects(query.ClassName).Where(query.Matches).Select(o => (IResultObject)Project(o, query.Properties)).ToList();
                return new WqlQueryResultsObject(rows);
            }
        }

        private static WqlResultObject Project(WqlResultObject o, List<string> properties)
        {
            if (properties == null)
                return (WqlResultObject)o.Clone();
            var row = new WqlResultObject(null, o.Class);
            foreach (string p in properties)
                row.Values[p] = WqlResultObject.CopyValue(o.GetValue(p));
            return row;
        }

        internal IResultObject GetInstance(string objectPath)
        {
            lock (sync)
                return (IResultObject)FindByPath(objectPath)?.Clone();
        }

        internal void Reload(WqlResultObject o)
        {
            lock (sync)
            {
                WqlResultObject stored = FindByPath(o.Path) ?? throw new SmsQueryException("Not found: " + o.Path, 0, 0x80041002);
                o.Values.Clear();
                foreach (var v in stored.Values)
                    o.Values[v.Key] = WqlResultObject.CopyValue(v.Value);
            }
        }

        /// <summary>Creates or updates the stored object and gives the caller's copy its key and path.</summary>
        internal void Put(WqlResultObject o)
        {
            lock (sync)
            {
                // Any class missing from the key table is refused here with an exception, whereas
                // a real site provider accepts every class its schema defines.
                if (!keys.TryGetValue(o.Class, out string[] keyNames))
                    throw new SmsQueryException("The site does not store objects of class " + o.Class + ".", 0, 0x80041010);
                WqlResultObject stored = o.Path != null ? FindByPath(o.Path) : null;
                if (stored == null && keyNames.All(k => IsSet(o.GetValue(k))))
                    stored = Objects(o.Class).FirstOrDefault(s => keyNames.All(k => SameValue(s.GetValue(k), o.GetValue(k))));
                if (stored == null)
                {
                    if (keyNames.Length == 1 && !IsSet(o.GetValue(keyNames[0])))
                        o.Values[keyNames[0]] = keyNames[0] == "PackageID" ? (object)NextPackageId() : NextNumber(keyNames[0]);
                    stored = new WqlResultObject(this, o.Class);
                    objects.Add(stored);
                }
                stored.Values.Clear();
                foreach (var v in o.Values)
                    stored.Values[v.Key] = WqlResultObject.CopyValue(v.Value);
                foreach (string k in keyNames)
                    o.Values[k] = stored.Values[k];
                Derive(stored);
                stored.Path = o.Path = PathOf(stored, keyNames);
            }
        }

        /// <summary>Deletes the object; a package takes its content, distribution and folder entries with it.</summary>
        internal void Delete(WqlResultObject o)
        {
            lock (sync)
            {
                WqlResultObject stored = FindByPath(o.Path) ?? throw new SmsQueryException("Not found: " + o.Path, 0, 0x80041002);
                objects.Remove(stored);
                if (keys[o.Class][0] == "PackageID")
                {
                    object id = stored.GetValue("PackageID");
                    objects.RemoveAll(r => (r.Class == "SMS_PackageToContent" || r.Class == "SMS_DistributionPoint") && SameValue(r.GetValue("PackageID"), id)
                        || r.Class == "SMS_ObjectContainerItem" && SameValue(r.GetValue("InstanceKey"), id));
                }
                o.Path = null;
            }
        }

        /// <summary>Values the site works out itself when an object is saved.</summary>
        private static void Derive(WqlResultObject stored)
        {
            if (stored.Class == "SMS_CategoryInstance")
            {
                var names = stored.GetArrayItems("LocalizedInformation");
                var english = names.FirstOrDefault(n => n["LocaleID"].IntegerValue == 1033) ?? names.FirstOrDefault();
                stored.Values["LocalizedCategoryInstanceName"] = english?["CategoryInstanceName"].StringValue;
            }
            // The stub sets PackageSize at save time, as the whole kilobytes of all files under
            // PkgSourcePath, and leaves it unchanged when that folder does not exist; a real site
            // works the size out later, when it processes the package content.
            if (stored.GetValue("PkgSourcePath") is string source && Directory.Exists(source))
                stored.Values["PackageSize"] = (int)(new DirectoryInfo(source).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) / 1024);
        }

        private IEnumerable<WqlResultObject> Objects(string objectClass)
            => objects.Where(o => o.Class.Equals(objectClass, StringComparison.OrdinalIgnoreCase));

        /// <summary>The object path: Class.Key="value"[,Key2=2] (quotes and backslashes escaped with \\).</summary>
        private static string PathOf(WqlResultObject o, string[] keyNames)
            => o.Class + "." + string.Join(",", keyNames.Select(k => k + "=" + (o.GetValue(k) is int i
                ? i.ToString(CultureInfo.InvariantCulture)
                : "\"" + Format(o.GetValue(k))?.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")));

        /// <summary>Finds a stored object by path: [\\server\root\sms\site_XXX:]Class.Key="value"[,Key2='value'].</summary>
        private WqlResultObject FindByPath(string path)
        {
            if (path == null)
                return null;
            if (path.StartsWith(@"\\", StringComparison.Ordinal) && path.IndexOf(':') > 0)
                path = path.Substring(path.IndexOf(':') + 1);
            int dot = path.IndexOf('.');
            var pairs = new List<KeyValuePair<string, string>>();
            for (int i = dot + 1; dot > 0 && i < path.Length; i++)
            {
                int equals = path.IndexOf('=', i);
                if (equals < 0)
                    break;
                string key = path.Substring(i, equals - i).Trim();
                var value = new StringBuilder();
                i = equals + 1;
                char quote = i < path.Length && (path[i] == '"' || path[i] == '\'') ? path[i++] : ',';
                for (; i < path.Length && path[i] != quote; i++)
                    value.Append(path[i] == '\\' && quote != ',' && i + 1 < path.Length ? path[++i] : path[i]);
                if (quote != ',')
                    i++;
                pairs.Add(new KeyValuePair<string, string>(key, value.ToString()));
            }
            if (pairs.Count == 0)
                throw new SmsQueryException("Invalid object path: " + path, 0, 0x8004103A);
            return Objects(path.Substring(0, dot)).FirstOrDefault(o => pairs.All(p => SameValue(o.GetValue(p.Key), p.Value)));
        }

        private static bool IsSet(object value) => value != null && !"".Equals(value) && !0.Equals(value);

        private static bool SameValue(object a, object b) => a != null && b != null && string.Equals(Format(a), Format(b), StringComparison.OrdinalIgnoreCase);

        private int NextNumber(string property)
        {
            if (!counters.TryGetValue(property, out int last))
                last = objects.Select(o => o.GetValue(property)).OfType<int>().DefaultIfEmpty(0).Max();
            counters[property] = ++last;
            return last;
        }

        /// <summary>A package ID is the site code and a hexadecimal counter: ABC00012.</summary>
        private string NextPackageId()
        {
            if (!counters.TryGetValue("PackageID", out int last))
                last = objects.Select(o => o.GetValue("PackageID") as string)
                    .Where(id => id != null && id.Length == SiteCode.Length + 5 && id.StartsWith(SiteCode, StringComparison.OrdinalIgnoreCase))
                    .Select(id => int.TryParse(id.Substring(SiteCode.Length), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int n) ? n : 0)
                    .DefaultIfEmpty(0).Max();
            counters["PackageID"] = ++last;
            return SiteCode + last.ToString("X5", CultureInfo.InvariantCulture);
        }

        /// <summary>A value as text: numbers invariant, booleans true/false, arrays comma-separated.</summary>
        internal static string Format(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return s;
                case bool b: return b ? "true" : "false";
                case int i: return i.ToString(CultureInfo.InvariantCulture);
                case string[] strings: return string.Join(",", strings);
                case int[] numbers: return string.Join(",", numbers);
                case List<IResultObject> items: return string.Join(",", items);
                default: return value.ToString();
            }
        }

        // Site file and change file format: <Class><Prop type="int|bool|string[]|int[]|object|object[]|null">...</Prop></Class>

        private WqlResultObject ReadObject(XElement element, bool embedded)
        {
            var o = NewObject(element.Name.LocalName, embedded);
            foreach (XElement p in element.Elements())
            {
                switch ((string)p.Attribute("type"))
                {
                    case "int": o.Values[p.Name.LocalName] = int.Parse(p.Value, CultureInfo.InvariantCulture); break;
                    case "bool": o.Values[p.Name.LocalName] = bool.Parse(p.Value); break;
                    case "string[]": o.Values[p.Name.LocalName] = p.Elements("item").Select(x => x.Value).ToArray(); break;
                    case "int[]": o.Values[p.Name.LocalName] = p.Elements("item").Select(x => int.Parse(x.Value, CultureInfo.InvariantCulture)).ToArray(); break;
                    case "object": o.Values[p.Name.LocalName] = ReadObject(p.Elements().Single(), true); break;
                    case "object[]": o.Values[p.Name.LocalName] = p.Elements().Select(x => (IResultObject)ReadObject(x, true)).ToList(); break;
                    case "null": o.Values[p.Name.LocalName] = null; break;
                    default: o.Values[p.Name.LocalName] = p.Value; break;
                }
            }
            return o;
        }

        private static XElement WriteObject(WqlResultObject o)
        {
            var element = new XElement(o.Class);
            foreach (var v in o.Values)
            {
                switch (v.Value)
                {
                    case null: element.Add(new XElement(v.Key, new XAttribute("type", "null"))); break;
                    case string s: element.Add(new XElement(v.Key, s)); break;
                    case int i: element.Add(new XElement(v.Key, new XAttribute("type", "int"), i)); break;
                    case bool b: element.Add(new XElement(v.Key, new XAttribute("type", "bool"), b)); break;
                    case string[] strings: element.Add(new XElement(v.Key, new XAttribute("type", "string[]"), strings.Select(x => new XElement("item", x)))); break;
                    case int[] numbers: element.Add(new XElement(v.Key, new XAttribute("type", "int[]"), numbers.Select(x => new XElement("item", x)))); break;
                    case WqlResultObject item: element.Add(new XElement(v.Key, new XAttribute("type", "object"), WriteObject(item))); break;
                    case List<IResultObject> items: element.Add(new XElement(v.Key, new XAttribute("type", "object[]"), items.Cast<WqlResultObject>().Select(WriteObject))); break;
                    default: element.Add(new XElement(v.Key, Format(v.Value))); break;
                }
            }
            return element;
        }
    }
}
