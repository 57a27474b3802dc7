/*
 * Reads a driver pack's description, title, version and source kind from either a CVA file or a
 * manifest file, and checks first that such a file is usable. GetDriverPackInfo picks the reader
 * by the .cva extension and runs the matching validity check. If the check fails it returns null
 * with that check's message; otherwise the reader builds the object. The CVA reader composes
 * Description from the file name base, the softpaq download URI, and either a WQL baseboard query
 * or the US description. Equality and hashing work on field values, so two separately built
 * objects with the same fields compare equal.
 */
namespace IXVEVO.Client.SccmCommon
{
    using IXVEVO.Client.Common;
    using System.IO;
    using System;
    using System.Text;
    using System.Collections;

    public class InfoFileDriverPack
    {
        public string Description { get; set; }

        public string Title { get; set; }

        public string Version { get; set; }
        /// <summary>
        /// True when the pack was read from a CVA file and false when read from a manifest; it
        /// takes part in == but not in GetHashCode.
        /// </summary>
        public bool IsCVA { get; set; }
        private const string CVA_EXTENSION = ".cva";
        /// <summary>
        /// eq os
        /// </summary>
        /// <param name="pack1"></param>
        /// <param name="pack2"></param>
        /// <returns></returns>
        public static bool operator ==(InfoFileDriverPack pack1, InfoFileDriverPack pack2)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(pack1, pack2))
            {
                return true;
            }
            if ((object)pack1 == null && (object)pack2 == null)
                return true;

            // If one is null, but not both, return false.
            if ((object)pack1 == null && (object)pack2 != null)
                return false;

            // Past this point both packs are non-null, so the field reads below cannot dereference
            // null; the strings are compared by value and case-sensitively.
            if ((object)pack1 != null && (object)pack2 == null)
                return false;

            // Return true if the fields match:
            if (pack1.Description != pack2.Description ||
                pack1.Title != pack2.Title ||
                pack1.Version != pack2.Version ||
                pack1.IsCVA != pack2.IsCVA)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Ne
        /// </summary>
        /// <param name="pack1"></param>
        /// <param name="pack2"></param>
        /// <returns></returns>
        public static bool operator !=(InfoFileDriverPack pack1, InfoFileDriverPack pack2)
        {
            {
                // If both are null, or both are same instance, return true.
                if (System.Object.ReferenceEquals(pack1, pack2))
                {
                    return false;
                }
                if ((object)pack1 == null && (object)pack2 == null)
                    return false;

                // If one is null, but not both, return false.
                if ((object)pack1 == null && (object)pack2 != null)
                    return true;

                // Each branch here returns the negation of the matching branch in ==, so the two
                // operators never agree on the same pair.
                if ((object)pack1 != null && (object)pack2 == null)
                    return true;

                // Return true if the fields match:
                if (pack1.Description != pack2.Description ||
                    pack1.Title != pack2.Title ||
                    pack1.Version != pack2.Version ||
                    pack1.IsCVA != pack2.IsCVA)
                    return true;
                else
                    return false;
            }
        }

       /// <summary>
       /// Delegates to ==, so Equals, == and != give consistent answers; any object that is not an
       /// InfoFileDriverPack returns false before the cast.
       /// </summary>
       public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            //safe check to see if object is comparable
            if (!(obj is InfoFileDriverPack))
            {
                return false;
            }
            return (this == (InfoFileDriverPack)obj);
        }

        /// <summary>
        /// Throws FileNotFoundException for a missing path and SccmCommonException when the CVA
        /// yields no version. It does not run IsDriverPackCVAFileValid itself, so the category and
        /// description checks only happen through GetDriverPackInfo. useHttps is passed on to
        /// GetOriginalUri for the softpaq link.
        /// </summary>
        public static InfoFileDriverPack GetDriverPackInfoFromCVA(string cvaFilePath, bool useHttps=false)
        {
            if (!File.Exists(cvaFilePath)) throw new FileNotFoundException(string.Format(Properties.Resources.fileNotFound, cvaFilePath));

            InfoFileDriverPack infoFileDriverPack = new InfoFileDriverPack();

            var cva = new CvaFile(cvaFilePath);

            // Create System Description
            // SP Number         SP123456.exe
            // Driver URL        original download location of the softpaq
            // WMI Query         select * from win32_baseboard where product like '%...%'

            cva.GetSysNames();
            // Each value in this table is one system id. GetSysNames is called just before it, and
            // its result is not kept.
            Hashtable sysidTable = cva.GetSysIds();

            string sysUsDescription = cva.GetDescription("us");
            if (sysUsDescription == null)
            {
                sysUsDescription = string.Empty;
            }

            String filenameBase = cva.GetFilenameBase();
            string softpaqUri = cva.GetOriginalUri(SoftPaqFileType.ExeFile, useHttps);
            
            // With no system ids, the third line of Description is the US description; otherwise
            // it is a WQL query on the board's product.
            if (sysidTable == null || sysidTable.Count == 0)
            {
                infoFileDriverPack.Description = filenameBase + "\r\n" + softpaqUri + "\r\n" + sysUsDescription;
            }
            else
            {
                StringBuilder productClause = new StringBuilder();
                foreach (DictionaryEntry de in sysidTable)
                {
                    if (productClause.Length > 0)
                    {
                        productClause.Append(" or ");
                    }

                    // Normalizes an id such as " 0x8549 " to "8549": it is trimmed, uppercased,
                    // and then every "0X" is removed.
                    string sysid = de.Value.ToString().Trim().ToUpper().Replace("0X", "");
                    if (sysid.Length > 0)
                    {
                        // Backslashes and single quotes are escaped so the id stays inside the
                        // quoted LIKE pattern. Two ids 8549 and 854A give: product like '%8549%'
                        // or product like '%854A%'.
                        productClause.Append("product like '%" + sysid.Replace("\\", "\\\\").Replace("'", "\\'") + "%'");
                    }
                }

                string wqlQuery = string.Empty;
                // If every id normalizes to empty, no clause is ever appended, the query stays
                // empty, and Description ends with a bare CRLF.
                if (productClause.Length > 0)
                {
                    wqlQuery = "select * from win32_baseboard where " + productClause.ToString();
                }

                infoFileDriverPack.Description = filenameBase + "\r\n" + softpaqUri + "\r\n" + wqlQuery;
            }

            infoFileDriverPack.Title = cva.GetTitle("us");
            // This reader uses GetVersionWithoutRevisionPass, while the validity check uses
            // GetVersionStandardStyle; an empty result here throws even after validation passed.
            infoFileDriverPack.Version = cva.GetVersionWithoutRevisionPass();
            if (infoFileDriverPack.Version.Length == 0)
            {
                throw new SccmCommonException(Properties.Resources.cvaNoVersion);
            }
            infoFileDriverPack.IsCVA = true;
            return infoFileDriverPack;
        }

        /// <summary>
        /// Only Title is taken from the manifest; Version and Description stay empty strings and
        /// IsCVA is false. A manifest that GetInfo rejects throws InvalidDataException carrying
        /// GetInfo's message.
        /// </summary>
        public static InfoFileDriverPack GetDriverPackInfoFromManifestFile(string fileSpec)
        {
            string message = string.Empty;
            if (!File.Exists(fileSpec)) throw new FileNotFoundException(string.Format(Properties.Resources.fileNotFound, fileSpec));

            InfoFileDriverPack infoFileDriverPack = new InfoFileDriverPack();
            infoFileDriverPack.Version = infoFileDriverPack.Title = infoFileDriverPack.Description = string.Empty;

            DriverPackManifestFile df = new DriverPackManifestFile(fileSpec);
            if (!df.GetInfo(out message)) throw new System.IO.InvalidDataException(message);

            infoFileDriverPack.Title = df.Title;
            infoFileDriverPack.IsCVA = false;
            return infoFileDriverPack;
        }

        /// <summary>
        /// Dispatches by extension like GetDriverPackInfo but only reports validity. Any path
        /// without a .cva extension is treated as a manifest.
        /// </summary>
        public static bool IsInformationFileValid(string fileSpec, out string message)
        {
            message = string.Empty;

            if (IsCVAFile(fileSpec))
            {
                return IsDriverPackCVAFileValid(fileSpec, out message);
            }
            else
            {
                // assume manifest file
                DriverPackManifestFile df = new DriverPackManifestFile(fileSpec);
                return df.IsValid(out message);
            }
        }

        /// <summary>
        /// Returns null, with message set by the failing check, when the file is invalid. A valid
        /// file is then read by the matching reader, which can still throw, for example on a CVA
        /// with no usable version.
        /// </summary>
        public static InfoFileDriverPack GetDriverPackInfo(string fileSpec, out string message, bool useHttps = false)
        {
            message = string.Empty;

            if (IsCVAFile(fileSpec))
            {
                if (!IsDriverPackCVAFileValid(fileSpec, out message))
                {
                    return null;
                }
                return GetDriverPackInfoFromCVA(fileSpec, useHttps);
            }
            else
            {
                // assume manifest file
                DriverPackManifestFile df = new DriverPackManifestFile(fileSpec);
                if (!df.IsValid(out message))
                {
                    return null;
                }
                return GetDriverPackInfoFromManifestFile(fileSpec);
            }
        }

        /// <summary>
        /// Adds 33 times Description's hash to the hashes of Title and Version, treating null as
        /// empty. IsCVA is left out, which still gives equal packs equal hashes because == compares
        /// all of these fields and more.
        /// </summary>
        public override int GetHashCode()
        {
            // compute hash based on information that makes the driver pack unique.
            int hash = 33*(Description ?? "").GetHashCode() + (Title ?? "").GetHashCode() + (Version ?? "").GetHashCode();
            return hash;
        }

        /// <summary>
        /// The comparison ignores case, so SP123456.CVA counts as a CVA; a path without an
        /// extension gets an empty extension and does not.
        /// </summary>
        public static bool IsCVAFile(string fileSpec)
        {
            return Path.GetExtension(fileSpec).Equals(CVA_EXTENSION, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs every check instead of stopping at the first, so isValid is false if any check
        /// fails; message begins with the category actually found.
        /// </summary>
        public static bool IsDriverPackCVAFileValid(string cvaFileSpec, out string message)
        {
            message = string.Empty;
            bool isValid = true;

            CvaFile cva = new CvaFile(cvaFileSpec);

            // Check Category.
            // - New arrival: they return "Manageability - Driver Pack".
            // - Otherwise both the main and the sub category must be contained.
            string actualCategory = cva.GetCategory().Trim();
            message = message + string.Format("Category=\"{0}\".", actualCategory);
            // An exact match passes. Otherwise both category words must appear, case-sensitively,
            // so "Manageability - Driver Pack - Win10" passes and "Driver Pack" alone fails.
            if (actualCategory != Constants.PlatformDriverPackCvaCategory)
            {
                if (!(actualCategory.Contains(Constants.PlatformDriverPackMainCategory)
                    && actualCategory.Contains(Constants.PlatformDriverPackSubCategory)))
                {
                    // still not validate
                    message = message + "Invalid driver pack CVA category!";
                    isValid = false;
                }
            }

            // check description (must have us description, otherwise DriverPackCatalog will fail)
            string description = cva.GetDescription("us");
            if (string.IsNullOrEmpty(description))
            {
                message = message + Properties.Resources.cvaNoUsLanguageDescription;
                isValid = false;
            }

            // Validate Title
            string title = cva.GetTitle("us");
            if (title.Length == 0)
            {
                message = Properties.Resources.cvaNousTitle;
                isValid = false;
            }

            // Validate Version
            string version = cva.GetVersionStandardStyle();
            if (version.Length == 0)
            {
                message = Properties.Resources.cvaNoVersion;
                isValid = false;
            }
            return isValid;
        }

        private static StringBuilder error = new StringBuilder();
    }
}
