namespace IXVEVO.Client.Catalog
{
    /// <summary>
    /// An operating system of the catalog.
    /// </summary>
    public class OperatingSystem
    {
        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The OS code the SoftPaq tools use (e.g. WT64_2009).
        /// </summary>
        public string SSMName { get; set; }
    }
}
