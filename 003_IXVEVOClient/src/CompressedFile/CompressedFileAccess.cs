namespace IXVEVO.Client.CompressedFile
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using CabSoftPaq;
    using Microsoft.Deployment.Compression;
    using Microsoft.Deployment.Compression.Cab;
    using Microsoft.Deployment.Compression.Zip;

    /// <summary>
    /// This class provides an interface to open a compressed file type and initiate
    /// calls to extract files from the compressed source.
    /// It uses the Microsoft Wix Deployment Engine API to extract files from the
    /// supported compression schemes.
    /// At the moment, those schemes are: ZIP, CAB, and SoftPaq (which is basically
    /// a self-extracting CAB).
    /// Call Open() to ready a source compressed file for extraction.
    /// The file is tested for compression and to see if it is signed if needed.
    /// </summary>
    public class CompressedFileAccess
    {
        private const string SOFTPAQ_EXTENSION = ".exe";
        private const string CVA_EXTENSION = ".cva";
        private const string DRIVER_PACK_MANIFEST = "HPDriverPackManifest";

        /// <summary>
        /// The value -1 means no CAB offset has been found. It is replaced only for SoftPaq files.
        /// </summary>
        private long cabOffset = -1;

        // A predicate instance that evaluates to true if the archive item file name is
        // the Content Validation Data File ("cva" file extension).
        // It must be in the root directory of the archive.
        private Predicate<string> cvaRootFilter = p =>
            p.Count(q => q == '\\') == 1 && p.EndsWith(CVA_EXTENSION, StringComparison.OrdinalIgnoreCase);

        // A predicate instance that evaluates to true if the archive item file name is
        // the Driver Pack Manifest.
        private Predicate<string> manifestRootFilter = p =>
            p.StartsWith(DRIVER_PACK_MANIFEST, StringComparison.OrdinalIgnoreCase);

        private ArchiveFileStreamContext archiveFileStream;

        /// <summary>
        /// Constructor that stores the file path and name for further use.
        /// </summary>
        /// <param name="fileSpec">Full file name (path and file) to the compressed file.</param>
        public CompressedFileAccess(string fileSpec)
        {
            this.ArchiveFilePath = fileSpec;
        }

        /// <summary>
        /// Class destructor to ensure file is closes.
        /// </summary>
        ~CompressedFileAccess()
        {
            this.Close();
        }

        /// <summary>
        /// The file type of the compressed archive.
        /// </summary>
        public FileFormat FileType { get; private set; }

        /// <summary>
        /// The compression engine instance, based on what type of archive is loaded.
        /// </summary>
        public CompressionEngine CompressionEngineForArchive { get; private set; }

        /// <summary>
        /// The full file name and path of the archive file.
        /// </summary>
        public string ArchiveFilePath { get; private set; }

        /// <summary>
        /// The target directory assigned either by the user or computed by the engine.
        /// </summary>
        public string TargetExtractDir
        {
            get
            {
                // This is valid only after Open. Before that the context is null. It returns
                // whichever directory the most recent extract call set.
                return this.archiveFileStream.Directory;
            }
        }

        /// <summary>
        /// Closes a file for extraction.
        /// </summary>
        public void Close()
        {
            if (null != this.CompressionEngineForArchive)
            {
                // The engine reference is kept after disposal, so calling Close again disposes the
                // same instance again.
                this.CompressionEngineForArchive.Dispose();
            }
        }

        /// <summary>
        /// Opens a compressed file for extraction.
        /// </summary>
        /// <param name="VerifySignature">
        /// When true, if the open file is a SoftPaq, it is verified to be signed by IXVEVO.
        /// Otherwise it is not.
        /// Default is true.
        /// </param>
        public void Open(bool VerifySignature = true)
        {
            string localPath = this.ArchiveFilePath;

            if (!File.Exists(localPath))
            {
                throw new FileNotFoundException();
            }

            // The format is decided by the file name alone. An .exe that does not follow the
            // SoftPaq naming rule is Unknown and is rejected.
            this.FileType = GetFileFormat(localPath);

            if (this.FileType == FileFormat.Unknown)
            {
                throw new ArgumentException(IXVEVO.Client.CompressedFile.Properties.Resources.ErrorUnknownFileFormat);
            }

            // No extraction directory is given here. Each extract method assigns one to this
            // shared context before it unpacks.
            this.archiveFileStream = new ArchiveFileStreamContext(
                localPath,
                null,
                null);

            switch (this.FileType)
            {
                case FileFormat.SoftPaq:
                    string errorMessage = string.Empty;

                    if (VerifySignature)
                    {
                        string Subject = string.Empty;
                        // The signature is checked before the CAB offset is looked up, so a
                        // package that fails verification is rejected without its contents being
                        // parsed.
                        if (SoftPaqSigningVerification.IsSignedByHP(localPath, out Subject) !=
                            SoftPaqSigningVerification.SigningResult.HPSigned)
                        {
                            throw new FileLoadException(String.Format(IXVEVO.Client.CompressedFile.Properties.Resources.ErrorNotHPSigned, errorMessage));
                        }
                    }

                    // A SoftPaq is an executable with a CAB embedded inside it, so the CAB engine
                    // can only read it once the stream starts at that CAB's offset. A negative
                    // result means no CAB was found, and errorMessage then holds the reason.
                    long offset = CabSoftPaqOffset.GetOffset(localPath, out errorMessage);
                    if (offset < 0)
                    {
                        throw new FileLoadException(String.Format(IXVEVO.Client.CompressedFile.Properties.Resources.ErrorGettingCABOffset, errorMessage));
                    }

                    cabOffset = offset;
                    // These settings make every later listing and unpack on this context begin at
                    // cabOffset instead of at byte zero of the executable.
                    this.archiveFileStream.EnableOffsetOpen = true;
                    this.archiveFileStream.CustomOffsetValue = this.cabOffset;

                    // This replaces the default root .cva filter with one tied to this package's
                    // own name. Only SoftPaqs get it; ZIP and CAB keep the defaults.
                    GetCVAFileRootFilterFromSoftPaqFileName();
                    break;
            }

            // Unknown has already thrown, so one of these cases always assigns an engine.
            switch (this.FileType)
            {
                case FileFormat.SoftPaq:
                    this.CompressionEngineForArchive = new CabEngine();
                    break;
                case FileFormat.Zip:
                    this.CompressionEngineForArchive = new ZipEngine();
                    break;
                case FileFormat.Cab:
                    this.CompressionEngineForArchive = new CabEngine();
                    break;
            }
        }

        /// <summary>
        /// Intermediate function to get archive file information based on an input filter delegate.
        /// </summary>
        /// <param name="filter">A delegate function (or function for short) that limits results by filtering out file paths/names.</param>
        /// <returns>The results as a list of archived file info objects.</returns>
        private IList<ArchiveFileInfo> GetFileInfo(Predicate<string> filter)
        {
            return this.CompressionEngineForArchive.GetFileInfo(this.archiveFileStream, filter);
        }

        /// <summary>
        /// Gets the file format based on the full file specification.
        /// </summary>
        /// <param name="fileSpec">The file name and path of the compressed file.</param>
        /// <returns>The type of compressed file.</returns>
        private FileFormat GetFileFormat(string fileSpec)
        {
            // A name without an extension gives an empty string here, which falls to Unknown.
            string extension = Path.GetExtension(fileSpec).ToLower();
            switch (extension)
            {
                case ".zip":
                    return FileFormat.Zip;
                case ".cab":
                    return FileFormat.Cab;
                case SOFTPAQ_EXTENSION:
                    if (IsSoftPaqFileNameConvention(Path.GetFileName(fileSpec)))
                    {
                        return FileFormat.SoftPaq;
                    }
                    else
                    {
                        return FileFormat.Unknown;
                    }
                default:
                    return FileFormat.Unknown;
            }
        }

        /// <summary>
        /// Derives the expected CVA file name inside a SoftPaq from the actual EXE name.
        /// Then it sets up a predicate for file listing that will be used by file extraction
        /// and file existence tests.
        /// </summary>
        private void GetCVAFileRootFilterFromSoftPaqFileName()
        {
            FileInfo fileInfo = new FileInfo(this.ArchiveFilePath);
            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException();
            }

            // Check to see if the naming convention for the file matches the SoftPaq format for file names,
            // i.e., SPxxxxx[xx].exe
            if (!IsSoftPaqFileNameConvention(fileInfo.Name))
            {
                // Returning here leaves the default cvaRootFilter in place. From Open this is not
                // reached, because GetFileFormat already required the same convention.
                return;
            }

            // The CVA file carries the SoftPaq's name with the CVA extension and may be listed
            // with or without a leading backslash in the CAB.
            this.cvaRootFilter = p =>
                p.Equals(Path.ChangeExtension(fileInfo.Name, CVA_EXTENSION) ?? "",
                         StringComparison.OrdinalIgnoreCase) ||
                p.Equals("\\" + Path.ChangeExtension(fileInfo.Name, CVA_EXTENSION),
                         StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checks whether the file name convention matches what is expected for SoftPaq files.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>True if the file name convention is okay, false otherwise.</returns>
        public static bool IsSoftPaqFileNameConvention(string fileName)
        {
            // The name must start with "sp" and contain at least five digits followed by the
            // extension. SP12345.exe and sp1234567.exe pass, while SP1234.exe fails. A null name
            // throws.
            if (!fileName.ToLower().StartsWith("sp"))
            {
                return false;
            }

            Regex r = new Regex("sp[0-9][0-9][0-9][0-9][0-9]+.exe", RegexOptions.IgnoreCase);
            return (r.Matches(fileName).Count > 0);
        }

        /// <summary>
        /// Checks the file opened to see if there is an included Content Validation Data file or not.
        /// </summary>
        /// <returns>True is there is at least one file that matches the filter test.</returns>
        public bool DoesFileContainInfoFile()
        {
            // Loop through and find the Content Validation file or Driver Pack Manifest as is
            // suitable for the compressed file type.
            IList<ArchiveFileInfo> cvaFile = null;
            switch (this.FileType)
            {
                case FileFormat.SoftPaq:
                    cvaFile = GetFileInfo(cvaRootFilter);
                    break;
                case FileFormat.Cab:
                    cvaFile = GetFileInfo(manifestRootFilter);
                    break;
                case FileFormat.Zip:
                    cvaFile = GetFileInfo(manifestRootFilter);
                    break;
            }

            // cvaFile stays null only when FileType is none of the three handled formats.
            return (cvaFile != null) && cvaFile.Count > 0;
        }

        /// <summary>
        /// Extracts a single file from the compressed archive with root path and name based on a filter.
        /// </summary>
        /// <param name="directory">The destination extract directory.</param>
        /// <param name="filter">The file selection criteria as a delegate function.</param>
        /// <returns>If successfully extracted, it returns the file name extracted. Empty if no file was extracted.</returns>
        public string ExtractFileFromRoot(string directory, Predicate<string> filter)
        {
            IList<ArchiveFileInfo> files = GetFileInfo(filter);

            if (files.Count == 0)
            {
                return string.Empty;
            }
            this.archiveFileStream.Directory = directory;
            this.CompressionEngineForArchive.Unpack(this.archiveFileStream, filter);

            // Unpack extracts every entry the filter selects, but only the first listed entry is
            // checked and returned. The check assumes that entry lands directly in the directory.
            if (File.Exists(Path.Combine(directory, files[0].Name)))
            {
                return files[0].Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Extracts all files from the compressed file into the destination directory.
        /// </summary>
        /// <param name="directory">The destination extract directory.</param>
        public void ExtractAll(string directory)
        {
            this.archiveFileStream.Directory = directory;
            // A null filter unpacks every entry in the archive.
            this.CompressionEngineForArchive.Unpack(this.archiveFileStream, null);
        }

        /// <summary>
        /// Extracts the information file embedded in the compressed file if it exists.
        /// </summary>
        /// <param name="directory">The destination extract directory.</param>
        /// <returns>The path and file name of the extracted CVA file. Empty if no CVA file is extracted.</returns>
        public string ExtractInformationFile(string directory)
        {
            // Loop through and find the Content Validation file or Driver Pack Manifest as is
            // suitable for the compressed file type.
            switch (this.FileType)
            {
                case FileFormat.SoftPaq:
                    return ExtractFileFromRoot(directory, cvaRootFilter);
                default:
                    return ExtractFileFromRoot(directory, manifestRootFilter);
            }
        }

        /// <summary>
        /// Extracts files from the compressed archive based on a predicate filter.
        /// </summary>
        /// <param name="directory">The destination extract directory.</param>
        /// <param name="filter">The selector function (predicate) to choose files from the compressed file.</param>
        public void ExtractFiles(string directory, Predicate<string> filter)
        {
            this.archiveFileStream.Directory = directory;
            this.CompressionEngineForArchive.Unpack(this.archiveFileStream, filter);
        }

        /// <summary>
        /// Tests if the archive contains one or more files with a particular predicate. For example, this can
        /// be useful to get the Driver Pack Manifest to read to determine if files are present or not.
        /// </summary>
        /// <param name="filter">The selector function (predicate) to choose files from the compressed file.</param>
        /// <returns>True if the archive contains at least one file selected by the predicate, false otherwise.</returns>
        public bool DoesArchiveContain(Predicate<string> filter)
        {
            IList<ArchiveFileInfo> archivedFiles = null;
            archivedFiles = GetFileInfo(filter);

            return (archivedFiles != null) && archivedFiles.Count > 0;
        }

        /// <summary>
        /// Extract all items from a path inside an archive.
        /// For example, the path can be "osd_files", so then all files underneath that directory inside
        /// the archive will be extracted. The path for a CAB file is relative to the root of the CAB, so it
        /// must NOT have a leading forward backslash.
        /// </summary>
        /// <param name="destDirectory">Destination directory of the extracted files.</param>
        /// <param name="pathInArchive">File path inside the archive to extract from.</param>
        /// <returns>True if successfully extracted one or more files, false otherwise.</returns>
        public bool ExtractAllFromPath(string destDirectory, string pathInArchive, out int numFiles)
        {
            Predicate<string> filter = null;
            numFiles = 0;

            // If it is a SoftPaq, make sure there is a backslash prefix to the path.
            if (this.FileType == FileFormat.SoftPaq)
            {
                // SoftPaq CAB entries are listed with a leading backslash, while ZIP and plain CAB
                // entries are listed without one. The prefix must follow the same form or nothing
                // matches.
                if (!pathInArchive.StartsWith("\\"))
                {
                    pathInArchive = "\\" + pathInArchive;
                }
            }
            // If it is not a SoftPaq, then make sure there is NOT a backslash prefix to the path.
            else
            {
                if (pathInArchive.StartsWith("\\"))
                {
                    // Only a single leading backslash is removed.
                    pathInArchive = pathInArchive.Remove(0, 1);
                }
            }

            // Construct the filter based on the path.
            filter = p =>
                p.StartsWith(pathInArchive,
                            StringComparison.OrdinalIgnoreCase);

            IList<ArchiveFileInfo> archivedFiles = GetFileInfo(filter);

            if (archivedFiles.Count == 0)
            {
                return false;
            }

            // This counts the entries in the listing, and it is set before unpacking. If Unpack
            // throws, numFiles already holds the count.
            numFiles = archivedFiles.Count;

            this.archiveFileStream.Directory = destDirectory;

            this.CompressionEngineForArchive.Unpack(
                this.archiveFileStream,
                filter);

            return true;
        }
    }
}
