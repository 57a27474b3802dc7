namespace IXVEVO.Client.Catalog
{
    /// <summary>
    /// Which catalog the provider reads.
    /// </summary>
    public enum CatalogType
    {
        /// <summary>
        /// The client driver-pack catalog (operating systems, platforms and their SoftPaqs).
        /// </summary>
        HPClientDriver
    }
}
