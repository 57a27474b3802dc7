/*
 * Lists the states a driver pack data object can have.
 */
namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public enum DriverPackDataObjectStatus
    {
        /// <summary>
        /// Being zero, this is the value of any default-initialized status.
        /// </summary>
        Unprocessed,
        Skipped,
        FailedDownload,
        FailedImport,
        Success
    }
}
