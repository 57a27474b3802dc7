// Stand-in for the site-management console: the kit's start program. It makes the in-memory site
// from site.xml, seeds the registry values the kit reads, opens the hosted class named on its
// command line the way the console does, and at exit writes what the run created or changed on
// the site. Run it through start.sh.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.AdminConsole.OsdCommon;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.Win32;

namespace ConsoleHost
{
    internal static class Program
    {
        private const string Usage = "usage: ./start.sh <full name of a hosted class> [form data]\n"
            + "       ./start.sh <full name of a task-sequence editor page> [Property=Value ...]   (the step to edit; none = a new step)\n"
            + "       ./start.sh <full name of a class>.<public static method> [string arguments] [+ <class>.<method> [arguments] ...]   (the installer's calls, in turn on the same site)";

        [STAThread]
        private static int Main(string[] args)
        {
            string scratch = Environment.GetEnvironmentVariable("KIT_SCRATCH");
            if (args.Length == 0 || scratch == null)
            {
                Console.Error.WriteLine(scratch == null ? "Start it with ./start.sh, which sets up the scratch folder." : Usage);
                return 2;
            }
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string root = Path.GetFullPath(Path.Combine(bin, ".."));
            string siteFile = Path.Combine(bin, "site.xml");

            Type type = FindType(bin, args[0]);
            MethodInfo method = null;
            if (type == null && args[0].LastIndexOf('.') > 0)
            {
                type = FindType(bin, args[0].Substring(0, args[0].LastIndexOf('.')));
                method = type?.GetMethod(args[0].Substring(args[0].LastIndexOf('.') + 1), BindingFlags.Public | BindingFlags.Static);
            }
            if (type == null || (method == null && !typeof(SmsCustomDialog).IsAssignableFrom(type) && !typeof(SmsOsdEditorPageControl).IsAssignableFrom(type)))
            {
                Console.Error.WriteLine(type == null
                    ? args[0] + " is not in the build (no such class in " + bin + "IXVEVO.*.dll)."
                    : args[0] + " is neither a console dialog, a task-sequence editor page nor a public static method.");
                return 1;
            }

            SeedRegistry(root, scratch);
            // Like the console, an exception that a hosted page leaves uncaught is shown, not fatal.
            Application.ThreadException += (sender, e) => MessageBox.Show(e.Exception.Message, args[0], MessageBoxButtons.OK, MessageBoxIcon.Error);
            InMemorySite site = InMemorySite.Load(siteFile);
            WqlConnectionManager connection = site.Connect();
            IResultObject step = null;
            int exitCode = 0;
            try
            {
                Application.EnableVisualStyles();
                if (method != null)
                {
                    // Running the kit's public static methods in turn on one site is this host's
                    // own mode. The console has no such command line.
                    for (int start = 0, end; start < args.Length; start = end + 1)
                    {
                        end = Array.IndexOf(args, "+", start);
                        if (end < 0)
                            end = args.Length;
                        int dot = args[start].LastIndexOf('.');
                        MethodInfo call = start == 0 ? method : dot <= 0 ? null
                            : FindType(bin, args[start].Substring(0, dot))?.GetMethod(args[start].Substring(dot + 1), BindingFlags.Public | BindingFlags.Static);
                        if (call == null)
                            throw new ArgumentException(args[start] + " is not a public static method of the kit.\n" + Usage);
                        object result = call.Invoke(null, args.Skip(start + 1).Take(end - start - 1).ToArray<object>());
                        Console.WriteLine(args[start] + " returned " + result);
                        exitCode = result is int code ? code : 0;
                    }
                }
                else if (typeof(SmsCustomDialog).IsAssignableFrom(type))
                {
                    exitCode = OpenDialog(type, connection, args.Length > 1 ? string.Join(" ", args.Skip(1)) : null);
                }
                else
                {
                    step = CreateStep(siteFile, type, connection, args.Skip(1).ToArray(), out Type optionsType);
                    if (!OpenPage(type, optionsType, connection, step))
                        step = null;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
                exitCode = 1;
            }
            finally
            {
                string changes = Path.Combine(scratch, "site-changes.xml");
                XElement written = site.Changes(step == null ? new IResultObject[0] : new[] { step });
                // The classes that MOF files compiled into the site's WMI repository (stubs/mofcomp).
                string wmi = Path.Combine(scratch, "wmi");
                if (Directory.Exists(wmi))
                {
                    written.Add(new XElement("wmi", Directory.GetFiles(wmi, "classes.xml", SearchOption.AllDirectories).Select(XElement.Load)));
                }
                written.Save(changes);
                Console.WriteLine("Objects the run created or changed on the site: " + changes);
            }
            return exitCode;
        }

        /// <summary>The class from the kit's assemblies in bin/, or null.</summary>
        private static Type FindType(string bin, string fullName)
        {
            foreach (string dll in Directory.GetFiles(bin, "IXVEVO.*.dll"))
            {
                Type type = Assembly.LoadFrom(dll).GetType(fullName, false);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>The machine settings the kit reads: install folder, debug logging, console log folders, catalog location, deployment kit.</summary>
        private static void SeedRegistry(string root, string scratch)
        {
            string logs = Path.Combine(scratch, "logs");
            string catalog = Path.Combine(scratch, "server") + Path.DirectorySeparatorChar;  // made by start.sh from stubs/DownloadServer
            Directory.CreateDirectory(logs);
            foreach (string kit in new[] { @"SOFTWARE\IXVEVO\Client\ConfigMgr Integration Kit", @"SOFTWARE\Microsoft\SMS\Deployment\IXVEVO\Client" })
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(kit))
                {
                    key.SetValue("InstallationDirectory", Path.Combine(root, "bin"));
                    key.SetValue("DebugLogging", 1, RegistryValueKind.DWord);
                    key.SetValue("DriverPackCatalogLocation", catalog);
                    key.SetValue("SDMCatalogLocation", catalog);
                }
            }
            foreach (string console in new[] { "ConfigMgr10", "ConfigMgr" })
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\" + console + @"\AdminUI"))
                    key.SetValue("AdminUILog", logs);
            }
            // The deployment kit (AIK 6.1) whose image tools the kit runs: stubs/ImageTools, laid out in bin/WAIK.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\ComponentStudio\6.1.7600.16385"))
                key.SetValue("ServicingPath", Path.Combine(root, "bin", "WAIK", "Tools", "Servicing"));
        }

        /// <summary>As the console: form data, page data with the connection, Initialize, then show.</summary>
        private static int OpenDialog(Type type, WqlConnectionManager connection, string customData)
        {
            using (var dialog = (SmsCustomDialog)Activator.CreateInstance(type))
            {
                var formData = new SmsFormData { Form = new SmsFormDescription { CustomData = customData } };
                if (!dialog.Initialize(type.Assembly, formData, new SmsPageData { ConnectionManager = connection }))
                {
                    Console.Error.WriteLine(type.FullName + ".Initialize refused the form data.");
                    return 1;
                }
                dialog.ShowDialog();
                return 0;
            }
        }

        /// <summary>
        /// The step object for an editor page: of the action class that site.xml registers the page
        /// for, new, or filled from Property=Value arguments (an existing step).
        /// </summary>
        private static IResultObject CreateStep(string siteFile, Type pageType, WqlConnectionManager connection, string[] values, out Type optionsType)
        {
            XElement page = XDocument.Load(siteFile).Root.Elements("class").Elements("page")
                .FirstOrDefault(p => (string)p.Attribute("control") == pageType.FullName)
                ?? throw new InvalidOperationException("site.xml registers no action class for the page " + pageType.FullName + ".");
            optionsType = pageType.Assembly.GetType((string)page.Attribute("options"), true);
            IResultObject step = connection.CreateEmbeddedObjectInstance((string)page.Parent.Attribute("name"));
            foreach (string value in values)
            {
                int equals = value.IndexOf('=');
                if (equals <= 0)
                    throw new ArgumentException("Property=Value expected: " + value + "\n" + Usage);
                step[value.Substring(0, equals)].StringValue = value.Substring(equals + 1);
            }
            return step;
        }

        /// <summary>
        /// As the task-sequence editor: the page as the Properties tab and its options control as the
        /// Options tab; OK applies the page and keeps the editor open when the page refuses.
        /// Returns whether the step was applied (OK) rather than cancelled.
        /// </summary>
        private static bool OpenPage(Type pageType, Type optionsType, WqlConnectionManager connection, IResultObject step)
        {
            var pageData = new SmsPageData { ConnectionManager = connection, ProviderObject = step };
            using (var editor = new TaskSequenceEditorDialog())
            {
                var page = (SmsOsdEditorPageControl)Activator.CreateInstance(pageType, pageData);
                var options = (TaskSequenceOptionControl)Activator.CreateInstance(optionsType, pageData);
                page.RootDialog = editor;
                page.ParentNode = new SmsTreeNode { Name = step.ObjectClass, Text = step["Name"].StringValue ?? step.ObjectClass };
                page.InitializePageControl();

                var tabs = new TabControl { Dock = DockStyle.Fill };
                // The editor here shows only the step's Properties and Options tabs. The real
                // task-sequence editor shows the page beside the list of the task sequence's
                // steps.
                tabs.TabPages.Add(new TabPage("Properties") { Controls = { page } });
                tabs.TabPages.Add(new TabPage(options.Title ?? "Options") { Controls = { options } });
                var ok = new Button { Text = "OK" };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36, Controls = { cancel, ok } };
                ok.Click += (sender, e) =>
                {
                    if (page.Apply(out Control errorControl, out bool showError))
                    {
                        editor.DialogResult = DialogResult.OK;
                    }
                    else if (showError && errorControl != null)
                    {
                        errorControl.Focus();
                    }
                };
                editor.Text = page.ParentNode.Text + " - Task Sequence Editor";
                editor.ClientSize = new Size(Math.Max(page.Width, 420) + 16, page.Height + 80);
                editor.Controls.Add(tabs);
                editor.Controls.Add(buttons);
                editor.AcceptButton = ok;
                editor.CancelButton = cancel;
                return editor.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
