using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>Runs the kit's dialogs in the tests as the console and its user do.</summary>
    internal static class DialogDriver
    {
        /// <summary>
        /// Opens the dialog as the console does, adding the text of each message box it shows to
        /// messages and closing the box with answer().
        /// </summary>
        public static T Open<T>(WqlConnectionManager connection, string formData, List<string> messages, Func<DialogResult> answer) where T : SmsCustomDialog, new()
        {
            var answering = new Timer { Interval = 100 };
            answering.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                {
                    FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null && box.Tag == null)
                    {
                        box.Tag = answer();
                        messages.Add((string)text.GetValue(box));
                        box.BeginInvoke(new Action(() => box.DialogResult = (DialogResult)box.Tag));
                    }
                }
            };
            answering.Start();
            var dialog = new T();
            dialog.FormClosed += (sender, e) => answering.Dispose();
            dialog.Disposed += (sender, e) => answering.Dispose();
            dialog.Initialize(typeof(T).Assembly, new SmsFormData { Form = new SmsFormDescription { CustomData = formData } }, new SmsPageData { ConnectionManager = connection });
            dialog.Show();
            return dialog;
        }

        /// <summary>Runs the message loop until the condition holds; fails the test after a minute.</summary>
        public static void Pump(Func<bool> until)
        {
            for (DateTime end = DateTime.Now.AddSeconds(60); !until(); System.Threading.Thread.Sleep(20))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
            }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Runs the program to its end and returns its output; fails the test when it fails.</summary>
        public static string Run(string program, params string[] arguments)
        {
            var start = new ProcessStartInfo(program, string.Join(" ", arguments.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, program + " failed: " + output);
                return output;
            }
        }
    }
}
