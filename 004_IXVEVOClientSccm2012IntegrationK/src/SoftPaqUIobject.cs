using IXVEVO.Client.Catalog;

namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// A SoftPaq as listed on a wizard page, with its tick.
    /// </summary>
    public class SoftPaqUIobject
    {
        public SoftPaqUIobject(SoftpaqObject paq, bool isChecked)
        {
            SoftPaqObject = paq;
            IsChecked = isChecked;
        }

        public bool IsChecked { get; set; }

        public SoftpaqObject SoftPaqObject { get; }
    }
}
