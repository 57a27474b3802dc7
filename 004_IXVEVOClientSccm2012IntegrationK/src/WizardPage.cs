namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// This enum is used to track which tabPage is being used in the wizard
    /// </summary>
    public enum NavigationIndex
    {
        /// <summary>
        /// Members are 0 to 3 in declared order; reordering changes their values.
        /// </summary>
        OSProduct,
        Driver,
        Software,
        Settings,
        ProductPage = OSProduct,
        DriverPage = Driver,
        SoftwarePage = Software,
        ImportSettingsPage = Settings
    }
}
