using System;
using System.Linq;
using System.Data;

namespace IXVEVO.Client.Common
{
    /// <summary>
    /// Class representing the SDM updates catalog.
    /// </summary>
    public class SDMModelCatalog : InlineSchemaXml
    {
        /// <summary>
        /// Order matters: AddUpdateToTable reads values by position, so index 5 must stay Url and
        /// 10 DPBCompliant.
        /// </summary>
        private string[] updateAttributeNames = 
            new string[] { "Name",
                           "Version",
                           "Category",
                           "DateReleased",
                           "Purpose",
                           "Url",
                           "Size",
                           "CvaFileUrl",
                           "ReleaseNotesUrl",
                           "SSMCompliant",
                           "DPBCompliant" }; 

        public SDMModelCatalog(string fileSpec) : base(fileSpec) { }

        public bool GetDPBProductList(ref DataTable table, out string error)
        {
            // Only models whose DPBCompliant child is exactly 'true' are returned; the Id
            // attribute becomes a column.
            return XMLHelper.GetParentIdAttributeAndChildNodeNameValues(GetFileSpecification(), 
                                                                "/NewDataSet/ProductCatalog/ProductLine/ProductFamily/ProductModel[./DPBCompliant='true']", 
                                                                ref table, 
                                                                out error, 
                                                                "Id",                       // Key attribute
                                                                true);                      // Include Key column in table
        }

        /// <summary>
        /// Get the Softpaq updates matching the given filter
        /// and load them into the given data table.
        /// Updates already in the table are not added again.
        /// </summary>
        /// <param name="filter">Xpath filter</param>
        /// <param name="table">Data table to load softpaq updates into</param>
        /// <param name="error">Error text</param>
        /// <param name="distinct">Not used</param>
        /// <returns>Always true.</returns>
        public bool GetUpdates(string filter, ref DataTable table, out string error, bool distinct=true)
        {
            // Columns are created only for an empty schema, so a caller's table with other columns
            // gets no Id key and Rows.Find fails.
            if (table.Columns.Count == 0)
            {
                AddColumnsToUpdateTable(ref table);
            }

            // The filter is pasted inside the Softpaq predicate, so it must be a valid XPath
            // expression without brackets around it.
            foreach(string[] updateAttributeValues in 
                XMLHelper.GetAllChildNodeValues(GetFileSpecification(),
                                                String.Format("/NewDataSet/ProductCatalog/Softpaq[{0}]", filter),
                                                updateAttributeNames,
                                                out error))
            {
                AddUpdateToTable(updateAttributeValues, ref table);
            }                        

            // Returns true even when error is set; callers must check error themselves.
            return true;
        }

        private void AddColumnsToUpdateTable(ref DataTable table)
        {
            DataColumn keyColumn = table.Columns.Add("Id", typeof(System.String));
            table.Columns.Add("Name", typeof(System.String));
            table.Columns.Add("Version", typeof(System.String));
            table.Columns.Add("Category", typeof(System.String));
            table.Columns.Add("DateReleased", typeof(System.String));
            table.Columns.Add("Url", typeof(System.String));
            table.Columns.Add("Size", typeof(System.String));
            // MD5 is never filled from the catalog, so it stays DBNull.
            table.Columns.Add("MD5", typeof(System.String));
            table.Columns.Add("CvaFileUrl", typeof(System.String));
            table.Columns.Add("ReleaseNotesUrl", typeof(System.String));
            table.Columns.Add("SSMCompliant", typeof(System.String));
            table.Columns.Add("DPBCompliant", typeof(System.String));
            // Id as primary key lets Rows.Find detect duplicates and makes Rows.Add throw on a
            // repeat.
            table.PrimaryKey = new DataColumn[] { keyColumn };
        }

        private void AddUpdateToTable(string[] updateAttributes, ref DataTable table)
        {
            // Create Id attribute from the download url as it is unique to the update file

            string url = updateAttributes[5];
            // Example: ".../sp12345.exe" gives the Id "sp12345".
            string id = GetUpdateIdFromUrl(url);

            // Dont add a duplicate to the table

            if (table.Rows.Find(id) != null) return;

            DataRow newRow = table.NewRow();
            newRow["Id"] = id;
            newRow["Name"] = updateAttributes[0];
            newRow["Version"] = updateAttributes[1];
            newRow["Category"] = updateAttributes[2];
            newRow["DateReleased"] = updateAttributes[3];
            newRow["Url"] = url;
            newRow["Size"] = updateAttributes[6];
            newRow["CvaFileUrl"] = updateAttributes[7];
            newRow["ReleaseNotesUrl"] = updateAttributes[8];
            newRow["SSMCompliant"] = updateAttributes[9];
            newRow["DPBCompliant"] = updateAttributes[10];
            table.Rows.Add(newRow);
        }

        /// <summary>
        /// Get the update Id from the file name of the download url
        /// </summary>
        /// <param name="url">Download url of the update</param>
        /// <returns>File name without the .exe extension</returns>
        private string GetUpdateIdFromUrl(string url)
        {
            // Replace removes every ".exe" in the name, not only a trailing one.
            return (UriHelper.GetFileName(url).Replace(".exe", ""));
        }

        /// <summary>
        /// Seach an update table for an update with the given Id attribute
        /// </summary>
        /// <param name="updateId">Update Id attribute</param>
        /// <param name="table">Data table to search</param>
        /// <returns>true if found</returns>
        private bool DoesUpdateExist(string updateId, ref DataTable table)
        {
            if (table.Rows.Find(updateId) != null) return true;
            return false;
        }

    }
}
