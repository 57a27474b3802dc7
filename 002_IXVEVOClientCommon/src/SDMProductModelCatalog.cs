using System;
using System.Data;

namespace IXVEVO.Client.Common
{
    public class SDMProductModelCatalog : InlineSchemaXml
    {
        public SDMProductModelCatalog(string fileSpec) : base(fileSpec) { }

        /// <summary>
        /// Get updates for the model using OS and Lang.
        /// </summary>
        /// <param name="osId">Operating System the update must apply to</param>
        /// <param name="langId">Language the update must apply to</param>
        /// <param name="productId">Product the updates are recorded for</param>
        /// <param name="table">Data table to add updates to</param>
        /// <param name="error">Error text</param>
        /// <returns>Always true.</returns>
        public bool GetProductUpdate(string osId, string langId, string productId, ref DataTable table, out string error)
        {
            // Columns are added only for an empty table; a table with a different layout makes the
            // row assignments below throw.
            if (table.Columns.Count == 0)
            {
                table.Columns.Add("OSId", typeof(System.String));
                table.Columns.Add("LanguageId", typeof(System.String));
                table.Columns.Add("ProductId", typeof(System.String));
                table.Columns.Add("UpdateId", typeof(System.String));
                table.Columns.Add("S", typeof(System.String));
            }

            // Values come back in this order, so index 0 is the update Id and index 1 is S.
            string[] attributeNames = new string[] { "Id", "S" };
            foreach(string[] nodeAttributeValues in XMLHelper.GetAllNodeAttributes(GetFileSpecification(),
                                                                                    String.Format("/NewDataSet/ProductCatalog/ProductModel/OS[@Id='{0}']/Lang[@Id='{1}']/SP", osId, langId),
                                                                                    attributeNames,
                                                                                    out error))
            {
                // No duplicate check or primary key here, so repeated calls add the same rows
                // again.
                DataRow newRow = table.NewRow();
                newRow["OSId"] = osId;
                newRow["LanguageId"] = langId;
                // productId is only recorded; the query does not filter by it and matches SP nodes
                // under every ProductModel.
                newRow["ProductId"] = productId;
                newRow["UpdateId"] = nodeAttributeValues[0];
                newRow["S"] = nodeAttributeValues[1];
                table.Rows.Add(newRow);

            }

            return true;
        }
    }
}
