/************************************************************************************************
 * File Name:   CompressedFileHelper.cs
 *
 * Abstract:    Utility class that handles CAB and CABX extraction.
 *
 * Environment:
 *               Windows
 *               C# Visual Studio 2022
 *
 ***********************************************************************************************/

using System;
using Serilog;
using IXVEVO.Manageability.Compression;

namespace IXVEVO.Client.Common
{
    public class CompressedFileHelper
    {
        public CompressedFileHelper()
        {
            //add the handler for resolving conflicting assembly dlls
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolver.CurrentDomain_AssemblyResolve);
        }

        /// <summary>
        /// Extracts all files from the cab file, to the destination folder.
        /// </summary>
        public bool ExtractAll(string archive, string targetDir)
        {
            // Failures are logged with the inner exception and stack trace, and false is returned;
            // no exception reaches the caller.
            try
            {
                using (var archiveToExtract = IXVEVO.Manageability.Compression.CompressionStream.Unpack(archive))
                {
                    // This overload extracts every entry into targetDir.
                    archiveToExtract.ExtractFiles(targetDir, null);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Error("Archive failed for " + archive + " , target dir " + targetDir + ". Exception " + e.Message);
                if (e.InnerException != null)
                {
                    Log.Error($"Archive failure inner exception {e.InnerException}");
                }
                if (e.StackTrace != null)
                {
                    Log.Error("Archive failure stack trace " + e.StackTrace);
                }
                return false;
            }
        }

        /// <summary>
        /// Looks for a string in the list of file in the archive.  Iterates through the entries
        /// of the archive to find if there is a match
        /// </summary>
        public bool DoesArchiveContain(string archiveFileSpec, string filterString)
        {
            try
            {
                // Each entry name gets a case-sensitive substring test. An empty filterString
                // matches any entry. A null filterString throws inside the predicate, which is
                // caught and reported as false.
                Predicate<string> predicate = new Predicate<string>(p => p.Contains(filterString));
                using (var archiveToExtract = IXVEVO.Manageability.Compression.CompressionStream.Unpack(archiveFileSpec))
                {
                    // The archive is disposed only after Contains has finished.
                    return archiveToExtract.Contains(predicate);
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to check if " + archiveFileSpec + " contains \"" + filterString + "\". " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Extracts only the files below the listed archive folders (relative, '\\'-separated),
        /// keeping their paths; when recursive is false, only the files directly in them. Gives
        /// false when no entry lies in the listed folders or the extraction fails.
        /// </summary>
        public static bool ExtractAllFromListOfPaths(string archive, string[] pathList, string targetDir, bool recursive)
        {
            Predicate<string> inPaths = entry => Array.Exists(pathList, path =>
            {
                string name = entry.TrimStart('\\');
                string folder = path.Trim().Trim('\\') + "\\";
                return name.StartsWith(folder, StringComparison.OrdinalIgnoreCase) && (recursive || name.IndexOf('\\', folder.Length) < 0);
            });

            try
            {
                using (var archiveToExtract = IXVEVO.Manageability.Compression.CompressionStream.Unpack(archive))
                {
                    if (!archiveToExtract.Contains(inPaths))
                    {
                        return false;
                    }
                    archiveToExtract.ExtractFiles(targetDir, inPaths);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Error("Archive failed for " + archive + " , target dir " + targetDir + ". Exception " + e.Message);
                return false;
            }
        }
    }
}
