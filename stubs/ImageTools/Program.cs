// Stand-in for the deployment kit's image-servicing tools that the kit's WinAIK runs (not the real
// tools): dism.exe /Mount-Wim, /Add-Driver, /Add-Package, /Unmount-Wim and imagex.exe /export, told
// apart by the file name they run under. The WIM work is done by Debian's wimlib-imagex (wimtools):
// a mount extracts the image into the mount folder (apply) and notes the WIM beside it in
// <mount folder>.dism, drivers and packages are copied into the folder, and /commit writes the
// folder back over the image (update, adding and replacing files; nothing is removed). Added
// drivers land in Windows\System32\DriverStore\FileRepository\<inf name>\, packages in
// Windows\servicing\Packages\. /LogPath: (dism) and /LOGFILE (imagex) get a line per call.
// Exit code 0 = done.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ImageTools
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string tool = Path.GetFileNameWithoutExtension(typeof(Program).Assembly.Location).ToLowerInvariant();
            int result;
            try
            {
                result = tool == "imagex" ? ImageX(args) : Dism(args);
            }
            catch (Exception e)
            {
                result = Fail(e.Message);
            }
            string log = tool == "imagex" ? Following(args, "/LOGFILE") : Option(args, "/LogPath:");
            if (log != null)
                File.AppendAllText(log, DateTime.Now + " " + tool + " " + string.Join(" ", args) + " -> " + result + Environment.NewLine);
            return result;
        }

        private static int Dism(string[] args)
        {
            if (Has(args, "/Mount-Wim"))
            {
                string mount = Option(args, "/MountDir:");
                string wim = Path.GetFullPath(Option(args, "/WimFile:"));
                string index = Option(args, "/index:") ?? "1";
                if (Directory.EnumerateFileSystemEntries(mount).Any())
                    return Fail("the mount folder " + mount + " is not empty");
                int result = WimLib(null, "apply", wim, index, mount);
                if (result == 0)
                    File.WriteAllLines(MountNote(mount), new[] { wim, index });
                return result;
            }
            if (Has(args, "/Unmount-Wim"))
            {
                string mount = Option(args, "/MountDir:");
                if (!File.Exists(MountNote(mount)))
                    return Fail("no image is mounted at " + mount);
                string[] note = File.ReadAllLines(MountNote(mount));
                int result = Has(args, "/commit") ? WimLib("add \"" + Path.GetFullPath(mount) + "\" /", "update", note[0], note[1]) : 0;
                if (result == 0)
                {
                    Directory.Delete(mount, true);
                    Directory.CreateDirectory(mount);
                    File.Delete(MountNote(mount));
                }
                return result;
            }

            string image = Option(args, "/image:");
            if (image == null || !File.Exists(MountNote(image)))
                return Fail("no image is mounted at " + image);
            if (Has(args, "/Add-Driver"))
            {
                string source = Option(args, "/Driver:");
                string[] infs = File.Exists(source) ? new[] { source }
                    : Directory.GetFiles(source, "*", Has(args, "/recurse") ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                        .Where(f => f.EndsWith(".inf", StringComparison.OrdinalIgnoreCase)).ToArray();
                if (infs.Length == 0)
                    return Fail("no driver package (.inf) in " + source);
                foreach (string inf in infs)
                    CopyFiles(Path.GetDirectoryName(inf), Path.Combine(image, "Windows", "System32", "DriverStore", "FileRepository", Path.GetFileName(inf).ToLowerInvariant()));
                return 0;
            }
            if (Has(args, "/Add-Package"))
            {
                string package = Option(args, "/PackagePath:");
                if (!File.Exists(package))
                    return Fail("no such package: " + package);
                CopyFiles(package, Path.Combine(image, "Windows", "servicing", "Packages"));
                return 0;
            }
            return Fail("unsupported command: " + string.Join(" ", args));
        }

        private static int ImageX(string[] args)
        {
            int export = Array.FindIndex(args, a => a.Equals("/export", StringComparison.OrdinalIgnoreCase));
            if (export < 0 || export + 3 >= args.Length)
                return Fail("usage: imagex /export source.wim index target.wim");
            return WimLib(null, "export", args[export + 1], args[export + 2], args[export + 3]);
        }

        /// <summary>Copies a file, or the files directly in a folder, into a folder of the image.</summary>
        private static void CopyFiles(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in File.Exists(source) ? new[] { source } : Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
        }

        private static string MountNote(string mount)
        {
            return Path.GetFullPath(mount).TrimEnd(Path.DirectorySeparatorChar) + ".dism";
        }

        private static int WimLib(string commands, params string[] arguments)
        {
            var start = new ProcessStartInfo("wimlib-imagex", string.Join(" ", arguments.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = commands != null,
            };
            using (Process process = Process.Start(start))
            {
                if (commands != null)
                {
                    process.StandardInput.WriteLine(commands);
                    process.StandardInput.Close();
                }
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static bool Has(string[] args, string name)
        {
            return args.Any(a => a.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The value of a /Name:value option, or null.</summary>
        private static string Option(string[] args, string prefix)
        {
            string arg = args.FirstOrDefault(a => a.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
            return arg?.Substring(prefix.Length);
        }

        /// <summary>The argument after /NAME, or null.</summary>
        private static string Following(string[] args, string name)
        {
            int at = Array.FindIndex(args, a => a.Equals(name, StringComparison.OrdinalIgnoreCase));
            return at >= 0 && at + 1 < args.Length ? args[at + 1] : null;
        }

        private static int Fail(string message)
        {
            Console.Error.WriteLine("Error: " + message);
            return 2;
        }
    }
}
