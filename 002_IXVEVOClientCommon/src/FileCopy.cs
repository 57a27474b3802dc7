using System.IO;

namespace IXVEVO.Client.Common
{
    /// <summary>
    /// Copies one file, reporting the bytes written after each block.
    /// </summary>
    public class FileCopy
    {
        public delegate void ProgressUpdateHandle(FileCopy sender, long totalBytes, long transferredBytes);

        public event ProgressUpdateHandle OnProgressUpdate;

        private string sourceFile;
        private string targetFile;

        public FileCopy(string sourceFile, string targetFile)
        {
            this.sourceFile = sourceFile;
            this.targetFile = targetFile;
        }

        /// <summary>
        /// Copies the file, replacing the target; a missing source throws FileNotFoundException
        /// or DirectoryNotFoundException.
        /// </summary>
        public void Start()
        {
            using (FileStream input = new FileStream(this.sourceFile, FileMode.Open, FileAccess.Read))
            using (FileStream output = new FileStream(this.targetFile, FileMode.Create, FileAccess.Write))
            {
                byte[] buffer = new byte[1024 * 1024];
                long transferred = 0;
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    transferred += read;
                    this.OnProgressUpdate?.Invoke(this, input.Length, transferred);
                }
            }
        }
    }
}
