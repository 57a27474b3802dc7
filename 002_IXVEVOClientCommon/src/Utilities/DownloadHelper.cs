using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace IXVEVO.Common.Utilities
{
    /// <summary>
    /// Downloads a file from an http(s) or file URL.
    /// </summary>
    public class DownloadHelper
    {
        /// <summary>
        /// Gets or sets the User-Agent header sent with http requests.
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// Writes the resource to destinationFile. Returns false when the server answers with an
        /// error status; other failures throw.
        /// </summary>
        public async Task<bool> DownloadFileAsync(Uri source, string destinationFile)
        {
            if (source.IsFile)
            {
                File.Copy(source.LocalPath, destinationFile, true);
                return true;
            }

            using (HttpClient client = new HttpClient())
            {
                if (!string.IsNullOrEmpty(this.UserAgent))
                {
                    client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", this.UserAgent);
                }

                using (HttpResponseMessage response = await client.GetAsync(source, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return false;
                    }

                    using (Stream input = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    using (FileStream output = File.Create(destinationFile))
                    {
                        await input.CopyToAsync(output).ConfigureAwait(false);
                    }
                }
            }

            return true;
        }
    }
}
