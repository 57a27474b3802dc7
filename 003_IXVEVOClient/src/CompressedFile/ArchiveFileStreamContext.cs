namespace IXVEVO.Client.CompressedFile
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Microsoft.Deployment.Compression;

    /// <summary>
    /// The stock archive context plus what CompressedFileAccess sets on it: an extraction directory
    /// that each extract call may change, and the offset of the archive inside its file (the
    /// cabinet of a SoftPaq, found by CabSoftPaqOffset), used when EnableOffsetOpen is set.
    /// </summary>
    public class ArchiveFileStreamContext : Microsoft.Deployment.Compression.ArchiveFileStreamContext
    {
        public ArchiveFileStreamContext(string archiveFile, string directory, IDictionary<string, string> files)
            : base(archiveFile, directory, files)
        {
            this.Directory = directory;
        }

        public new string Directory { get; set; }

        public long CustomOffsetValue { get; set; }

        public override Stream OpenArchiveReadStream(int archiveNumber, string archiveName, CompressionEngine compressionEngine)
        {
            if (archiveNumber >= this.ArchiveFiles.Count)
            {
                return null;
            }

            Stream stream = File.Open(this.ArchiveFiles[archiveNumber], FileMode.Open, FileAccess.Read, FileShare.Read);
            return this.EnableOffsetOpen ? new OffsetStream(stream, this.CustomOffsetValue) : stream;
        }

        public override Stream OpenFileWriteStream(string path, long fileSize, DateTime lastWriteTime)
        {
            string target = this.GetTargetPath(path);
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(target));
            return File.Open(target, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        public override void CloseFileWriteStream(string path, Stream stream, FileAttributes attributes, DateTime lastWriteTime)
        {
            stream.Close();
            File.SetLastWriteTime(this.GetTargetPath(path), lastWriteTime);
        }

        // Entry names are relative to the extraction directory; one that leads out of it is refused.
        private string GetTargetPath(string path)
        {
            string root = Path.GetFullPath(this.Directory);
            string target = Path.GetFullPath(Path.Combine(root, path.TrimStart('\\')));
            if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Archive cannot contain files with absolute or traversal paths.");
            }

            return target;
        }
    }
}
