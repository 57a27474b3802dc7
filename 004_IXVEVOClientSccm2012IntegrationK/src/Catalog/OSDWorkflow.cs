namespace IXVEVO.Client.Catalog
{
    /// <summary>
    /// The wizard workflow; it decides which SoftPaqs the catalog lists as drivers.
    /// None is the default value.
    /// </summary>
    public enum OSDWorkflow
    {
        None = 0,
        CreateDriverPack,
        DownloadAndImportDriverPack,
        DCDP,
        DriverUpdate,
        WinPE
    }
}
