/*
 * Lists every file in the source tree and sums their sizes, then copies each one through FileCopy
 * and turns its per-file byte counts into running totals for the whole tree. Start raises
 * OnFileCopyStart before each file and OnFileCopyEnd after it. On a failure it raises one last
 * OnFileCopyEnd with isSuccess false, stores the exception and stops, leaving the files already
 * copied in place.
 */
using System;
using System.IO;
using System.Linq;

namespace IXVEVO.Client.Common
{
    /// <summary>
    /// Copies a folder tree file by file, with events before and after each file and byte
    /// progress over the whole tree.
    /// </summary>
    public class DirectoryCopy
    {
        public delegate void FileCopyStartHandle(DirectoryCopy sender, int totalFiles, int copiedFiles, string currentFileName);

        public delegate void ProgressUpdateHandle(DirectoryCopy sender, long totalBytes, long transferredBytes);

        public delegate void FileCopyEndHandle(DirectoryCopy sender, int totalFiles, int copiedFiles, string currentFileName, bool isSuccess, string errorMessage);

        public event FileCopyStartHandle OnFileCopyStart;

        public event ProgressUpdateHandle OnProgressUpdate;

        public event FileCopyEndHandle OnFileCopyEnd;

        /// <summary>
        /// Gets or sets whether read-only files already in the target are replaced.
        /// </summary>
        public bool OverrideReadOnlyFiles { get; set; }

        /// <summary>
        /// Gets the error that stopped the copy, or null.
        /// </summary>
        public Exception ThrownWin32Exception { get; private set; }

        private string sourceDir;
        private string targetDir;

        public DirectoryCopy(string sourceDir, string targetDir)
        {
            this.sourceDir = sourceDir;
            this.targetDir = targetDir;
        }

        /// <summary>
        /// Copies the tree; stops at the first failure and returns false.
        /// </summary>
        public bool Start()
        {
            // Starts as the source folder so that a failure while listing files is reported
            // against it; files stays empty then, so that event reports 0 total files.
            string currentFile = this.sourceDir;
            int copiedFiles = 0;
            string[] files = new string[0];
            try
            {
                files = Directory.GetFiles(this.sourceDir, "*", SearchOption.AllDirectories);
                long totalBytes = files.Sum(f => new FileInfo(f).Length);
                long transferredBytes = 0;
                foreach (string file in files)
                {
                    currentFile = file;
                    this.OnFileCopyStart?.Invoke(this, files.Length, copiedFiles, file);

                    // Strips the source prefix to get the relative path: source C:\src and file
                    // C:\src\a\b.txt give a\b.txt, which lands at C:\dst\a\b.txt.
                    string target = Path.Combine(this.targetDir, file.Substring(this.sourceDir.Length).TrimStart(Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // Clears a read-only flag so that FileCopy, which opens the target with
                    // FileMode.Create, can replace the file.
                    if (this.OverrideReadOnlyFiles && File.Exists(target))
                    {
                        File.SetAttributes(target, FileAttributes.Normal);
                    }

                    FileCopy fileCopy = new FileCopy(file, target);
                    // Each iteration captures its own copiedBefore, so progress is the earlier
                    // files plus this file's share: 300 bytes before and 40 read now report 340.
                    long copiedBefore = transferredBytes;
                    fileCopy.OnProgressUpdate += (sender, fileBytes, fileTransferred) => this.OnProgressUpdate?.Invoke(this, totalBytes, copiedBefore + fileTransferred);
                    fileCopy.Start();
                    transferredBytes += new FileInfo(file).Length;

                    copiedFiles++;
                    this.OnFileCopyEnd?.Invoke(this, files.Length, copiedFiles, file, true, string.Empty);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Holds whatever exception ended the copy, not only Win32 ones.
                this.ThrownWin32Exception = ex;
                this.OnFileCopyEnd?.Invoke(this, files.Length, copiedFiles, currentFile, false, ex.Message);
                return false;
            }
        }
    }
}
