using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace IXVEVO.Manageability.Compression
{
    /// <summary>
    /// Read access to a package archive: a .zip, a .cab, or a SoftPaq .exe carrying a cabinet.
    /// Entry names are given with '\' between folders, as the archives store them; extraction
    /// turns them into folders below the target. Cabinets are read with the cabextract command,
    /// which also finds a cabinet inside an executable.
    /// </summary>
    public class CompressionStream : IDisposable
    {
        private readonly string archivePath;
        private readonly ZipArchive zip;
        private readonly List<string> entryNames;

        private CompressionStream(string archivePath)
        {
            this.archivePath = archivePath;
            byte[] head = new byte[4];
            using (FileStream fs = File.OpenRead(archivePath))
            {
                fs.Read(head, 0, head.Length);
            }

            if (head[0] == 'P' && head[1] == 'K')
            {
                this.zip = ZipFile.OpenRead(archivePath);
                this.entryNames = this.zip.Entries.Where(e => e.Name.Length > 0).Select(e => e.FullName.Replace('/', '\\')).ToList();
            }
            else
            {
                // The listing is the "size | date time | name" table that cabextract -l prints.
                this.entryNames = RunCabextract("-l", archivePath)
                    .Split('\n')
                    .Select(line => line.Split(new[] { " | " }, 3, StringSplitOptions.None))
                    .Where(cols => cols.Length == 3 && cols[0].Trim().All(char.IsDigit) && cols[0].Trim().Length > 0)
                    .Select(cols => cols[2].TrimEnd('\r').Replace('/', '\\'))
                    .ToList();
            }
        }

        /// <summary>
        /// Opens an archive for reading; throws when the file is no archive this class reads.
        /// </summary>
        public static CompressionStream Unpack(string archivePath)
        {
            return new CompressionStream(archivePath);
        }

        /// <summary>
        /// Extracts the entries whose name the filter accepts (all when it is null) into
        /// targetDir, keeping their folders and overwriting existing files.
        /// </summary>
        public void ExtractFiles(string targetDir, Predicate<string> filter)
        {
            Directory.CreateDirectory(targetDir);
            if (this.zip != null)
            {
                foreach (ZipArchiveEntry entry in this.zip.Entries)
                {
                    string name = entry.FullName.Replace('/', '\\');
                    if (entry.Name.Length == 0 || (filter != null && !filter(name)))
                        continue;
                    string target = Path.Combine(targetDir, name.Replace('\\', Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
                return;
            }

            if (filter == null)
            {
                RunCabextract("-q", "-d", targetDir, this.archivePath);
                return;
            }

            // cabextract takes one glob pattern at most, so the whole cabinet goes to a scratch
            // folder first and the chosen files are moved from there.
            string scratch = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                RunCabextract("-q", "-d", scratch, this.archivePath);
                foreach (string name in this.entryNames.Where(n => filter(n)))
                {
                    string relative = name.Replace('\\', Path.DirectorySeparatorChar);
                    string target = Path.Combine(targetDir, relative);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(Path.Combine(scratch, relative), target, true);
                }
            }
            finally
            {
                if (Directory.Exists(scratch))
                    Directory.Delete(scratch, true);
            }
        }

        /// <summary>
        /// True when any entry name is accepted by the predicate.
        /// </summary>
        public bool Contains(Predicate<string> entryNamePredicate)
        {
            return this.entryNames.Exists(entryNamePredicate);
        }

        public void Dispose()
        {
            if (this.zip != null)
                this.zip.Dispose();
        }

        private static string RunCabextract(params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("cabextract",
                string.Join(" ", args.Select(a => "\"" + a.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidDataException("cabextract failed on " + args[args.Length - 1] + ": " + error.Result.Trim());
                return output;
            }
        }
    }
}
