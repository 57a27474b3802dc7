namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// Checks on path strings.
    /// </summary>
    public static class UriVerifiers
    {
        /// <summary>
        /// True for a UNC path: two backslashes, then a server name (\\server\share...).
        /// </summary>
        public static bool IsUNCString(string path)
        {
            return path != null && path.Length > 2 && path.StartsWith(@"\\") && path[2] != '\\';
        }
    }
}
