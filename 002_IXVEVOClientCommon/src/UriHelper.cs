namespace IXVEVO.Client.Common
{
    public static class UriHelper
    {
        /// <summary>
        /// The last segment of a URL or path, without query or fragment; for example
        /// ".../sp12345.exe" gives "sp12345.exe".
        /// </summary>
        public static string GetFileName(string url)
        {
            string path = url.Split('?', '#')[0];
            return path.Substring(path.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
        }
    }
}
