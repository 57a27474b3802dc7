namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// ListView button type enum.
    /// </summary>
    public enum ListViewButtonType
    {
        /// <summary>
        /// ReleaseNotes is 0, so an unset field of this type defaults to it.
        /// </summary>
        ReleaseNotes,
        Remove
    }
}
