namespace IXVEVO.Client.Catalog
{
    /// <summary>
    /// A platform (product model) of the catalog; equal when the IDs are equal.
    /// </summary>
    public class Platform
    {
        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Comma-separated baseboard product ids of the platform.
        /// </summary>
        public string SystemID { get; set; }

        public override bool Equals(object obj)
        {
            return obj is Platform other && string.Equals(ID, other.ID);
        }

        public override int GetHashCode()
        {
            return ID == null ? 0 : ID.GetHashCode();
        }
    }
}
