/*
 * Holds the description, title and version that a CVA file gives for a platform driver pack, and
 * compares two such records field by field. GetDriverPackInfoFromCVA fills one: it checks that the
 * file exists, reads the three values through CvaFile and rejects any value that comes back empty.
 */
using System;
using Microsoft.ConfigurationManagement.ManagementProvider;
using System.ComponentModel;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon.Properties;
using System.IO;

namespace IXVEVO.Client.SccmCommon
{
    public class CvaInfoDriverPack
    {
        public string Description { get; set; }
        public string Title { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// Two packs are equal only when all three strings match by ordinal, case-sensitive
        /// comparison, so versions "1.0" and "1.00" count as different.
        /// </summary>
        public static bool operator ==(CvaInfoDriverPack pack1, CvaInfoDriverPack pack2)
        {
            if (pack1.Description != pack2.Description || pack1.Title != pack2.Title || pack1.Version != pack2.Version)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exact negation of ==, kept in step by repeating the same three comparisons.
        /// </summary>
        public static bool operator !=(CvaInfoDriverPack pack1, CvaInfoDriverPack pack2)
        {
            if (pack1.Description != pack2.Description || pack1.Title != pack2.Title || pack1.Version != pack2.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any object that is not a CvaInfoDriverPack gives false, null included; otherwise the
        /// field comparison in == decides.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is CvaInfoDriverPack))
                return false;
            return this == (CvaInfoDriverPack)obj;
        }        
        /// <summary>
        /// Checks run in a fixed order: missing file, then empty "us" description, empty "us"
        /// title, empty version. Each has its own error message, so the first missing piece is the
        /// one reported.
        /// </summary>
        public static CvaInfoDriverPack GetDriverPackInfoFromCVA(string cvaFilePath)
        {
            FileInfo file = new FileInfo(cvaFilePath); 
            if(!file.Exists)
            {
                throw new FileNotFoundException(string.Format(Resources.cvaNotFound, cvaFilePath));
            }

            CvaInfoDriverPack driveranddescript = new CvaInfoDriverPack();

            // Open CVA
            CvaFile cva = new CvaFile(cvaFilePath);
            driveranddescript.Description = cva.GetDescription("us");
            if (driveranddescript.Description.Length == 0)
            {
                throw new SccmCommonException(Resources.cvaNoUsLanguageDescription);
            }

            driveranddescript.Title = cva.GetTitle("us");
            if (driveranddescript.Title.Length == 0)
            {
                throw new SccmCommonException(Resources.cvaNousTitle);
            }

            driveranddescript.Version = cva.GetVersionStandardStyle();
            if (driveranddescript.Version.Length == 0)
            {
                throw new SccmCommonException(Resources.cvaNoVersion);
            }

            return driveranddescript;
        }
    }
}
