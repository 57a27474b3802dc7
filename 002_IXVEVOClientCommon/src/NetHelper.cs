namespace IXVEVO.Client.Common
{
    using System;
    using System.Net;

    /// <summary>
    /// The NET helper class contains methods to assist in network-information
    /// querying and manipulation.
    /// </summary>
    public class NetHelper
    {
        /// <summary>
        /// Used to check whether a well-known public host name can be resolved.
        /// </summary>
        /// <returns>True when the host name lookup succeeds, false otherwise.</returns>
        public static bool IsInternetAccessAvailable()
        {
            try
            {
                // Success means only that DNS resolution worked, not that an HTTP connection can
                // be made; any exception counts as unavailable.
                Dns.GetHostEntry("www.google.com");
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Converts input URL link to http (or *https* when useHttps is true), if the url is something other than 
        /// http then it is modified otherwise the original URL string is returned, the link won't be converted if
        /// it is a file or UNC path link (https should not be used in those cases).
        /// </summary>
        /// <param name="url">Original URL link.</param>
        /// <param name="useHttps">When true, use https instead of http.</param>
        /// <returns>URL link string, scheme updated if needed.</returns>
        public static string ConvertToHttpLink(string url, bool useHttps)
        {
            string scheme = useHttps ? "https" : "http";

            try
            {
                // A relative or malformed URL throws here and is returned unchanged by the catch
                // block.
                Uri newUrl = new Uri(url);
                if (newUrl.IsFile || newUrl.IsUnc)
                {
                    return url; // file link or UNC path, don't mess with the URL
                }
                if (string.Compare(newUrl.Scheme, scheme, true) == 0)
                {
                    return url; // already http or whatever we are converting to
                }
                return url.Replace($@"{newUrl.Scheme}://", $@"{scheme}://");
            }
            catch
            {
                return url; // we can only do our best at this point
            }
        }

        /// <summary>
        /// Gets host-name for the local machine, using it as part of the URL.
        /// </summary>
        /// <returns>Local machine host-name.</returns>
        public static string GetLocalHostName()
        {
            try
            {
                return Dns.GetHostName();
            }
            catch
            {
                // An empty string, rather than an exception, signals that the host name lookup
                // failed.
                return string.Empty;
            }
        }
    }
}
