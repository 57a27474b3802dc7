namespace IXVEVO.Client.Common
{
    /// <summary>
    /// State of a SoftPaq or of a driver/software package config in the driver-pack workflows.
    /// Names written by different parts of the workflow for the same state are aliases of one
    /// value, so a state set by one part is recognised by every other.
    /// </summary>
    public enum DownloadImportStatus
    {
        /// <summary>Not yet processed.</summary>
        Pending = 0,
        InProgress,
        IN_PROGRESS = InProgress,
        Success,
        SUCCESS = Success,
        ImportSucceed = Success,
        Ok = Success,
        DOWNLOAD_PARTIAL_SUCCESS,
        /// <summary>Left out on purpose (by the user or the configuration).</summary>
        Skip,
        Skipped = Skip,
        USER_SKIPPED = Skip,
        /// <summary>Nothing could be downloaded, so nothing was made: a failure.</summary>
        SKIPPED,
        DownloadFailed,
        DOWNLOAD_FAILED = DownloadFailed,
        ErrorDownloadingCVA = DownloadFailed,
        ErrorDownloadingEXE = DownloadFailed,
        ErrorDownloadingBothCVAandEXE = DownloadFailed,
        File_Download_or_Extract_Failure = DownloadFailed,
        ImportFailed,
        IMPORT_FAILED = ImportFailed,
        ExtractFailed,
        ExtractionFailed = ExtractFailed,
        FailedExtracting = ExtractFailed,
        CreatePackageFailed,
        PACKAGE_CREATION_FAILED = CreatePackageFailed,
        PakageGenerationFailed = CreatePackageFailed,
        /// <summary>Not signed by the vendor.</summary>
        NonHPSoftPaqFailed,
        InvalidSigniture = NonHPSoftPaqFailed,
        Failed,
        Error = Failed,
        MissingRequirementsFailed,
        ValidationFailed,
        ApplicabilityCheckFailed,
        PreInstallFailed,
        PostInstallFailed,
        RepackageFailed,
        AlreadyInConfigMgr
    }
}
