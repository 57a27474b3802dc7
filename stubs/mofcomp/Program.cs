// Stand-in for the WMI MOF compiler (mofcomp.exe <file.mof>): compiles the class definitions of a
// MOF file into the WMI repository of the site server, here a folder (WMI_REPOSITORY, else ./wmi)
// holding one classes.xml per namespace with a <class name=".." base=".." properties=".."/> entry
// per class, the form in which the site stand-in declares classes. Exit code 0 = compiled.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace MofComp
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string file = args.FirstOrDefault(a => !a.StartsWith("-"));
            if (file == null || !File.Exists(file))
            {
                Console.Error.WriteLine("mofcomp: no such MOF file: " + file);
                return 1;
            }
            string text = Regex.Replace(File.ReadAllText(file), @"/\*.*?\*/|//[^\n]*", "", RegexOptions.Singleline);
            Match pragma = Regex.Match(text, @"#pragma\s+namespace\s*\(\s*""((?:[^""\\]|\\.)*)""\s*\)");
            string ns = pragma.Success ? Regex.Unescape(pragma.Groups[1].Value) : @"root\default";
            ns = Regex.Replace(ns, @"^\\\\[^\\]*\\", "");
            var classes = Regex.Matches(text, @"\bclass\s+(\w+)\s*(?::\s*(\w+))?\s*\{(.*?)\}\s*;", RegexOptions.Singleline).Cast<Match>().ToList();
            if (classes.Count == 0)
            {
                Console.Error.WriteLine("mofcomp: " + file + " defines no class.");
                return 3;
            }

            string folder = Path.Combine(Environment.GetEnvironmentVariable("WMI_REPOSITORY") ?? "wmi", ns.Replace('\\', Path.DirectorySeparatorChar));
            string repository = Path.Combine(folder, "classes.xml");
            Directory.CreateDirectory(folder);
            XElement root = File.Exists(repository) ? XElement.Load(repository) : new XElement("classes", new XAttribute("namespace", ns));
            foreach (Match c in classes)
            {
                // Members are "[qualifiers] type name[] = value;"; methods (with parentheses) are skipped.
                string body = Regex.Replace(c.Groups[3].Value, @"\[[^\]]*\]", "");
                var properties = body.Split(';').Select(m => m.Split('=')[0].Trim()).Where(m => m.Length > 0 && !m.Contains("("))
                    .Select(m => Regex.Match(m, @"(\w+)\s*(?:\[\s*\])?$").Groups[1].Value);
                root.Elements("class").Where(e => (string)e.Attribute("name") == c.Groups[1].Value).Remove();
                root.Add(new XElement("class", new XAttribute("name", c.Groups[1].Value), new XAttribute("base", c.Groups[2].Value),
                    new XAttribute("properties", string.Join(" ", properties))));
                Console.WriteLine("mofcomp: class " + c.Groups[1].Value + " compiled into " + ns);
            }
            root.Save(repository);
            return 0;
        }
    }
}
