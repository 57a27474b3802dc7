// Stand-in for the site provider's methods that the kit calls (SMS_DriverPackage.CheckSourceFolder,
// AddDriverContent, RemoveDriverContent, RefreshPkgSource; SMS_Driver.CreateFromINF, CreateFromOEM;
// SMS_TaskSequence.LoadFromXml; SMS_TaskSequencePackage.SetSequence, GetSequence), each doing its
// work on the in-memory site.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine
{
    public sealed partial class InMemorySite
    {
        private delegate WqlResultObject SiteMethod(InMemorySite site, WqlResultObject target, Dictionary<string, object> p);

        /// <summary>Methods by Class.Method; instance methods get the stored object as target.</summary>
        private static readonly Dictionary<string, SiteMethod> methods = new Dictionary<string, SiteMethod>(StringComparer.OrdinalIgnoreCase)
        {
            { "SMS_DriverPackage.CheckSourceFolder", (s, t, p) => s.CheckSourceFolder(p) },
            { "SMS_DriverPackage.AddDriverContent", (s, t, p) => s.AddDriverContent(t, p) },
            { "SMS_DriverPackage.RemoveDriverContent", (s, t, p) => s.RemoveDriverContent(t, p) },
            { "SMS_DriverPackage.RefreshPkgSource", (s, t, p) => s.RefreshPkgSource(t) },
            { "SMS_Driver.CreateFromINF", (s, t, p) => s.CreateFromInf(p) },
            { "SMS_Driver.CreateFromOEM", (s, t, p) => s.CreateFromOem(p) },
            { "SMS_TaskSequence.LoadFromXml", (s, t, p) => s.LoadFromXml(p) },
            { "SMS_TaskSequencePackage.SetSequence", (s, t, p) => s.SetSequence(p) },
            { "SMS_TaskSequencePackage.GetSequence", (s, t, p) => s.GetSequence(p) },
        };

        internal IResultObject ExecuteMethod(string objectClass, WqlResultObject target, string methodName, Dictionary<string, object> parameters)
        {
            if (!methods.TryGetValue(objectClass + "." + methodName, out SiteMethod method))
                throw new SmsQueryException("The site has no method " + objectClass + "." + methodName + ".", 0, 0x80041055);
            lock (sync)
            {
                WqlResultObject stored = target == null ? null : FindByPath(target.Path) ?? throw new SmsQueryException("Not found: " + target.Path, 0, 0x80041002);
                return method(this, stored, parameters ?? new Dictionary<string, object>());
            }
        }

        private static T Parameter<T>(Dictionary<string, object> p, string name)
            => p.TryGetValue(name, out object value) && value is T t ? t : throw new SmsQueryException("Parameter " + name + " is missing or not a " + typeof(T).Name + ".", 0, 0x80041008);

        private static WqlResultObject OutParameters(params object[] namesAndValues)
        {
            var result = new WqlResultObject(null, "__PARAMETERS");
            result.Values["ReturnValue"] = 0;
            for (int i = 0; i < namesAndValues.Length; i += 2)
                result.Values[(string)namesAndValues[i]] = namesAndValues[i + 1];
            return result;
        }

        /// <summary>Result 0 = usable, 1 = not a UNC path (\\server\share, or //server/share as Mono writes it), 2 = cannot be read or written, 4 = not empty, 8 = source of another driver package.</summary>
        private WqlResultObject CheckSourceFolder(Dictionary<string, object> p)
        {
            string folder = Parameter<string>(p, "SourceFolder");
            int result;
            if (!folder.StartsWith(@"\\", StringComparison.Ordinal) && !folder.StartsWith("//", StringComparison.Ordinal))
                result = 1;
            else if (Objects("SMS_DriverPackage").Any(d => SameFolder(d.GetValue("PkgSourcePath") as string, folder)))
                result = 8;
            else if (!Directory.Exists(folder))
                result = 2;
            else
            {
                try
                {
                    result = Directory.EnumerateFileSystemEntries(folder).Any() ? 4 : 0;
                }
                catch (UnauthorizedAccessException)
                {
                    result = 2;
                }
            }
            return OutParameters("Result", result);
        }

        private static bool SameFolder(string a, string b)
            => a != null && string.Equals(a.TrimEnd('\\', '/'), b.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Adds drivers' content to the package and copies each content's source folder into the
        /// package source, as &lt;PkgSourcePath&gt;/&lt;ContentID&gt;; a driver source folder that is gone fails
        /// with 0x40480715.
        /// </summary>
        private WqlResultObject AddDriverContent(WqlResultObject package, Dictionary<string, object> p)
        {
            int[] contentIds = Parameter<int[]>(p, "ContentIDs");
            string[] sources = Parameter<string[]>(p, "ContentSourcePath");
            foreach (string source in sources)
                if (!Directory.Exists(source))
                    throw new SmsQueryException("The driver source " + source + " is missing.", 0x40480715);
            for (int i = 0; i < contentIds.Length; i++)
            {
                int id = contentIds[i];
                if (!Objects("SMS_CIToContent").Any(c => SameValue(c.GetValue("ContentID"), id)))
                    throw new SmsQueryException("No driver content with ContentID " + id + ".", 0, 0x80041002);
                if (package.GetValue("PkgSourcePath") is string packageSource && sources.Length > 0)
                    CopyFolder(sources[Math.Min(i, sources.Length - 1)], ContentFolder(packageSource, id));
                var row = new WqlResultObject(this, "SMS_PackageToContent");
                row.Values["PackageID"] = package.GetValue("PackageID");
                row.Values["ContentID"] = id;
                Put(row);
            }
            if (p.TryGetValue("bRefreshDPs", out object refresh) && true.Equals(refresh))
                RefreshPkgSource(package);
            return OutParameters();
        }

        private WqlResultObject RemoveDriverContent(WqlResultObject package, Dictionary<string, object> p)
        {
            int[] contentIds = Parameter<int[]>(p, "ContentIDs");
            objects.RemoveAll(r => r.Class == "SMS_PackageToContent" && SameValue(r.GetValue("PackageID"), package.GetValue("PackageID"))
                && contentIds.Any(id => SameValue(r.GetValue("ContentID"), id)));
            foreach (int id in contentIds)
                if (package.GetValue("PkgSourcePath") is string packageSource && Directory.Exists(ContentFolder(packageSource, id)))
                    Directory.Delete(ContentFolder(packageSource, id), true);
            if (p.TryGetValue("bRefreshDPs", out object refresh) && true.Equals(refresh))
                RefreshPkgSource(package);
            return OutParameters();
        }

        private static string ContentFolder(string packageSource, int contentId)
            => Path.Combine(Path.GetFullPath(packageSource), contentId.ToString(CultureInfo.InvariantCulture));

        private static void CopyFolder(string source, string target)
        {
            source = Path.GetFullPath(source);
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(target, file.Substring(source.Length).TrimStart('/', '\\'));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
        }

        /// <summary>Records a refresh of the package source: a new source version and refresh time.</summary>
        private WqlResultObject RefreshPkgSource(WqlResultObject package)
        {
            package.Values["SourceVersion"] = (package.GetValue("SourceVersion") as int? ?? 0) + 1;
            package.Values["LastRefreshTime"] = DateTime.UtcNow.ToString("yyyyMMddHHmmss.000000+000", CultureInfo.InvariantCulture);
            // This stub changes only the package's SourceVersion and LastRefreshTime and then
            // calls Derive; the real RefreshPkgSource also sends the refreshed package source out
            // to its distribution points.
            Derive(package);
            return OutParameters();
        }

        /// <summary>
        /// Reads an INF and returns its SMS_Driver ("Driver"). The driver is stored at once; one the
        /// site already has (same INF content) is returned instead of being imported twice.
        /// </summary>
        private WqlResultObject CreateFromInf(Dictionary<string, object> p)
        {
            string folder = Parameter<string>(p, "DriverPath");
            string name = Parameter<string>(p, "INFFile");
            var inf = ReadInf(folder, name, out string hash);
            if (!inf.ContainsKey("Version") || !inf.ContainsKey("Manufacturer"))
                throw new SmsQueryException(name + " is not a driver information file.", 13);
            Func<string, string> resolve = text => Regex.Replace(text ?? string.Empty, "%([^%]+)%",
                m => inf.TryGetValue("Strings", out var strings) && strings.TryGetValue(m.Groups[1].Value, out string s) ? s : m.Value);
            // [Manufacturer] entries read %Mfg% = Models[,NTamd64,...]: the models section is the first of
            // Models.NTamd64, ..., Models that the file has; its first entry names the device.
            string models = null;
            foreach (string entry in inf["Manufacturer"].Values)
            {
                string[] parts = entry.Split(',').Select(x => x.Trim()).ToArray();
                models = models ?? parts.Skip(1).Select(d => parts[0] + "." + d).Append(parts[0]).FirstOrDefault(inf.ContainsKey);
            }
            var version = inf["Version"];
            string driverVer = version.TryGetValue("DriverVer", out string dv) ? dv : string.Empty;

            var driver = NewDriver(hash, folder, name, resolve(models == null ? null : inf[models].Keys.FirstOrDefault()),
                version.TryGetValue("Class", out string cls) ? cls : null, new string[0]);
            driver.Values["DriverProvider"] = resolve(version.TryGetValue("Provider", out string provider) ? provider : null);
            driver.Values["DriverDate"] = driverVer.Split(',')[0].Trim();
            driver.Values["DriverVersion"] = driverVer.Contains(",") ? driverVer.Split(',')[1].Trim() : string.Empty;
            // Unlike the real provider, whose CreateFromINF only returns an unsaved SMS_Driver
            // that the caller must Put itself, this stub saves the driver and its content row
            // during the call and returns a clone of the stored object.
            return OutParameters("Driver", StoreDriver(driver).Clone());
        }

        /// <summary>Reads a txtsetup.oem: one SMS_Driver per entry of its component sections ("Drivers").</summary>
        private WqlResultObject CreateFromOem(Dictionary<string, object> p)
        {
            string folder = Parameter<string>(p, "DriverPath");
            string name = Parameter<string>(p, "OEMFile");
            var oem = ReadInf(folder, name, out string hash);
            var drivers = new List<IResultObject>();
            foreach (string component in new[] { "computer", "display", "keyboard", "mouse", "scsi" }.Where(oem.ContainsKey))
            {
                foreach (var entry in oem[component])
                {
                    var driver = NewDriver(hash + ":" + component + ":" + entry.Key, folder, name, entry.Value.Split(',')[0].Trim().Trim('"'), component, null);
                    drivers.Add((IResultObject)StoreDriver(driver).Clone());
                }
            }
            if (drivers.Count == 0)
                throw new SmsQueryException(name + " describes no drivers.", 13);
            return OutParameters("Drivers", drivers);
        }

        /// <summary>Sections of an INF-style file: [Section] then key = value lines (; starts a comment).</summary>
        private static Dictionary<string, Dictionary<string, string>> ReadInf(string folder, string name, out string hash)
        {
            string file = Path.Combine(folder, name);
            if (!File.Exists(file))
                throw new SmsQueryException("Cannot find " + file + ".", 2, 0x80041002);
            using (var sha = SHA1.Create())
                hash = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(file))).Replace("-", string.Empty);
            var sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> section = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = Regex.Replace(raw, ";(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$).*", string.Empty).Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    sections[line.Trim('[', ']').Trim()] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                else if (line.Length > 0 && section != null)
                {
                    int eq = line.IndexOf('=');
                    string key = (eq < 0 ? line : line.Substring(0, eq)).Trim();
                    if (!section.ContainsKey(key))
                        section[key] = eq < 0 ? string.Empty : line.Substring(eq + 1).Trim().Trim('"');
                }
            }
            return sections;
        }

        private WqlResultObject NewDriver(string uniqueId, string folder, string file, string displayName, string driverClass, string[] categories)
        {
            var driver = new WqlResultObject(this, "SMS_Driver");
            driver.Values["CI_UniqueID"] = uniqueId;
            driver.Values["LocalizedDisplayName"] = displayName;
            driver.Values["DriverINFFile"] = file;
            driver.Values["DriverClass"] = driverClass;
            driver.Values["ContentSourcePath"] = folder;
            driver.Values["IsEnabled"] = false;
            driver.Values["CategoryInstance_UniqueIDs"] = categories;
            return driver;
        }

        /// <summary>The stored driver with the same unique ID, or this one stored with its content row.</summary>
        private WqlResultObject StoreDriver(WqlResultObject driver)
        {
            WqlResultObject existing = Objects("SMS_Driver").FirstOrDefault(d => SameValue(d.GetValue("CI_UniqueID"), driver.GetValue("CI_UniqueID")));
            if (existing != null)
                return existing;
            Put(driver);
            var content = new WqlResultObject(this, "SMS_CIToContent");
            content.Values["CI_ID"] = driver.GetValue("CI_ID");
            content.Values["ContentID"] = NextNumber("ContentID");
            Put(content);
            return FindByPath(driver.Path);
        }

        /// <summary>
        /// Builds an SMS_TaskSequence ("ReturnValue") from &lt;sequence&gt; XML: groups, steps of the
        /// class in their type attribute, step variables as properties, conditions.
        /// </summary>
        private WqlResultObject LoadFromXml(Dictionary<string, object> p)
        {
            XElement sequence;
            try
            {
                sequence = XElement.Parse(Parameter<string>(p, "Xml"));
            }
            catch (XmlException e)
            {
                throw new SmsQueryException("The task sequence XML cannot be read: " + e.Message, 0, 0x80041008);
            }
            var taskSequence = NewObject("SMS_TaskSequence", true);
            taskSequence.Values["Steps"] = ReadSteps(sequence);
            return OutParameters("ReturnValue", taskSequence);
        }

        private List<IResultObject> ReadSteps(XElement parent)
        {
            var steps = new List<IResultObject>();
            foreach (XElement e in parent.Elements().Where(e => e.Name == "group" || e.Name == "step"))
            {
                var step = NewObject(e.Name == "group" ? "SMS_TaskSequence_Group" : (string)e.Attribute("type"), true);
                step.Values["Name"] = (string)e.Attribute("name");
                step.Values["Description"] = (string)e.Attribute("description");
                step.Values["Enabled"] = (string)e.Attribute("disable") != "true";
                step.Values["ContinueOnError"] = (string)e.Attribute("continueOnError") == "true";
                foreach (XElement variable in e.Elements("defaultVarList").Elements("variable"))
                    step.Values[(string)variable.Attribute("property") ?? (string)variable.Attribute("name")] = variable.Value;
                if (e.Element("condition") != null)
                    step.Values["Condition"] = ReadCondition(e.Element("condition"), "SMS_TaskSequence_Condition");
                if (e.Name == "group")
                    step.Values["Steps"] = ReadSteps(e);
                steps.Add(step);
            }
            return steps;
        }

        /// <summary>A condition, operator (type and/or/not) or expression (its class in type, its variables as properties).</summary>
        private WqlResultObject ReadCondition(XElement e, string objectClass)
        {
            var condition = NewObject(objectClass, true);
            foreach (XElement variable in e.Elements("variable"))
                condition.Values[(string)variable.Attribute("name")] = variable.Value;
            if (e.Name == "operator")
                condition.Values["OperatorType"] = (string)e.Attribute("type");
            if (e.Name != "expression")
                condition.Values["Operands"] = e.Elements().Where(x => x.Name == "operator" || x.Name == "expression")
                    .Select(x => (IResultObject)ReadCondition(x, x.Name == "operator" ? "SMS_TaskSequence_ConditionOperator" : (string)x.Attribute("type"))).ToList();
            return condition;
        }

        /// <summary>Stores the sequence on the package (saving a new package first) and returns the package's path.</summary>
        private WqlResultObject SetSequence(Dictionary<string, object> p)
        {
            var taskSequence = Parameter<WqlResultObject>(p, "TaskSequence");
            var package = (WqlResultObject)Parameter<WqlResultObject>(p, "TaskSequencePackage").Clone();
            package.Site = this;
            package.Values["Sequence"] = taskSequence.Clone();
            Put(package);
            return OutParameters("SavedTaskSequencePackagePath", @"\\" + ServerName + @"\ROOT\SMS\site_" + SiteCode + ":" + package.Path);
        }

        private WqlResultObject GetSequence(Dictionary<string, object> p)
        {
            var package = Parameter<WqlResultObject>(p, "TaskSequencePackage");
            WqlResultObject stored = FindByPath(package.Path) ?? throw new SmsQueryException("Not found: " + package.Path, 0, 0x80041002);
            return OutParameters("TaskSequence", (stored.GetValue("Sequence") as WqlResultObject)?.Clone() ?? NewObject("SMS_TaskSequence", true));
        }
    }
}
