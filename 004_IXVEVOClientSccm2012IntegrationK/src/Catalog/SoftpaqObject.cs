using System.Collections.Generic;
using IXVEVO.Client.Common;

namespace IXVEVO.Client.Catalog
{
    /// <summary>
    /// One SoftPaq of the catalog as listed for a platform. The workers record their progress in
    /// Status and Errors.
    /// </summary>
    public class SoftpaqObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string CvaTitle { get; set; }
        public string Version { get; set; }
        public string Category { get; set; }
        public string Purpose { get; set; }
        public string DateReleased { get; set; }
        /// <summary>
        /// Size in bytes.
        /// </summary>
        public string Size { get; set; }
        public string Url { get; set; }
        public string ReleaseNotesUrl { get; set; }
        public string CvaFileUrl { get; set; }
        public string MD5 { get; set; }
        public string SHA256 { get; set; }
        public string Keyword { get; set; }
        public string SilentInstall { get; set; }
        /// <summary>
        /// Marked as required for the platform it is listed for.
        /// </summary>
        public bool IsRequired { get; set; }
        /// <summary>
        /// 0 for the newest SoftPaq of its name listed for the platform, 1 for the one before, ...
        /// </summary>
        public int IsLatest { get; set; }
        public bool ExistInConfigMgr { get; set; }
        public long BytesDownloaded { get; set; }
        public DownloadImportStatus Status { get; set; } = DownloadImportStatus.Pending;
        public ErrorList Errors { get; } = new ErrorList();
    }

    /// <summary>
    /// The error texts recorded for a SoftPaq.
    /// </summary>
    public class ErrorList : List<string>
    {
        public string GetAllStrings(string delimiter)
        {
            return StringListHelper.GetAllStrings(this, delimiter);
        }
    }
}
