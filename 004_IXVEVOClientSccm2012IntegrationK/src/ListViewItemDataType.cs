namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// ListView item type enum.
    /// </summary>
    public enum ListViewItemDataType
    {
        /// <summary>
        /// Values run 0 to 2 in order; inserting a member shifts later ones.
        /// </summary>
        StringType,
        VersionType,
        NumericType
    }
}
