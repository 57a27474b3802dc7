using System;
using System.IO;

namespace IXVEVO.Client.Common
{
    public class IODirectoryHelper
    {
        private SimpleLog log;

        public IODirectoryHelper()
        {
        }

        public IODirectoryHelper(SimpleLog log)
        {
            this.log = log;
        }

        /// <summary>
        /// Joins two parts of a Windows-style relative path with a single backslash.
        /// </summary>
        public static string MakePath(string path1, string path2)
        {
            return path1.TrimEnd('\\') + "\\" + path2.TrimStart('\\');
        }

        /// <summary>
        /// Creates the folder when it is missing; returns false with the reason when it cannot.
        /// </summary>
        public static bool EnsurePathExist(string path, out string message)
        {
            message = string.Empty;
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Number of files in the folder and all its subfolders.
        /// </summary>
        public static int GetFileCountInDirectory(string dir)
        {
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Length;
        }

        /// <summary>
        /// Turns a name into a folder name by replacing the characters Windows forbids in one.
        /// </summary>
        public static string GetPathFromName(string name)
        {
            foreach (char c in "<>:\"/\\|?*")
            {
                name = name.Replace(c, '_');
            }
            return name.Trim();
        }

        /// <summary>
        /// Deletes a folder, read-only files included.
        /// </summary>
        public static void Delete(string dir, bool recursive)
        {
            if (recursive)
            {
                IXVEVO.Common.Utilities.IO.DirectoryDelete(dir);
            }
            else
            {
                Directory.Delete(dir, false);
            }
        }

        /// <summary>
        /// Copies a folder tree into another, logging each file; throws the error that stopped it.
        /// </summary>
        public void CopyDirectoryWithEvents(string sourceDir, string targetDir)
        {
            DirectoryCopy copy = new DirectoryCopy(sourceDir, targetDir);
            copy.OnFileCopyEnd += (sender, totalFiles, copiedFiles, currentFileName, isSuccess, errorMessage) =>
                SimpleLog.WriteDebugLog(string.Format("Copied {0}/{1} {2}: {3}", copiedFiles, totalFiles, currentFileName, isSuccess ? "OK" : errorMessage), this.log);
            copy.OverrideReadOnlyFiles = true;
            if (!copy.Start())
            {
                throw copy.ThrownWin32Exception;
            }
        }
    }
}
