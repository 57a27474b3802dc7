/*
 * Reads three values from an SDM catalog update XML file: the catalog MD5 text, the ProductCatalog
 * DateReleased attribute and the archive URL text. Each getter reloads the file from
 * GetFileSpecification() on its own, so the getters share no state and may be called in any order.
 */
using System.Xml;

namespace IXVEVO.Client.Common
{
    /// <summary>
    /// Class representing an SDM catalog update.
    /// Provides the catalog hash, release date and archive url.
    /// </summary>
    public class SDMCatalogUpdate : InlineSchemaXml
    {
        public SDMCatalogUpdate(string fileSpec) : base(fileSpec) { }

        public string GetCatalogHash()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as DTDs or
            // entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(GetFileSpecification());
            return xmlDoc.DocumentElement.SelectSingleNode("/NewDataSet/ProductCatalog/CatalogMd5").InnerText;
        }

        public string GetCatalogReleaseDate()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(GetFileSpecification());
            // If ProductCatalog or its DateReleased attribute is missing, this line throws
            // NullReferenceException.
            return xmlDoc.DocumentElement.SelectSingleNode("/NewDataSet/ProductCatalog").Attributes["DateReleased"].Value;
        }
        public string GetCatalogArchiveUrl()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(GetFileSpecification());
            return xmlDoc.DocumentElement.SelectSingleNode("/NewDataSet/ProductCatalog/CatalogUrl").InnerText;
        }
    }

}
