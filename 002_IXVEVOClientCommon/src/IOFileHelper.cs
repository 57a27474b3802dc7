using System;
using System.IO;

namespace IXVEVO.Client.Common
{
    public static class IOFileHelper
    {
        /// <summary>
        /// Deletes a file, read-only or not. Returns false with the reason when it cannot.
        /// </summary>
        public static bool DeleteFile(string path, out string error)
        {
            error = string.Empty;
            try
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads a whole text file in one buffered read; the encoding follows its byte-order mark.
        /// </summary>
        public static bool ReadFile(string path, out string content, out string error)
        {
            content = string.Empty;
            error = string.Empty;
            try
            {
                content = File.ReadAllText(path);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
    }
}
