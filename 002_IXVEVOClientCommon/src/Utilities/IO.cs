using System.IO;

namespace IXVEVO.Common.Utilities
{
    public static class IO
    {
        /// <summary>
        /// Deletes a folder tree, read-only files included; throws when it cannot.
        /// </summary>
        public static void DirectoryDelete(string path)
        {
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(path, true);
        }
    }
}
