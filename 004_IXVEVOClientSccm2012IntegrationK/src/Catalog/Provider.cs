using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using IXVEVO.Client.Common;
using IXVEVO.Client.SccmCommon;
using IXVEVO.Client.Sccm2012.IntegrationKit;
using IXVEVO.Client.Sccm2012.IntegrationKit.Properties;
using IXVEVO.Common.Utilities;
using Serilog;

namespace IXVEVO.Client.Catalog
{
    /// <summary>
    /// Gets the driver-pack catalog from the download server and answers the wizard's questions
    /// about it: operating systems, the platforms of an OS, and the driver and software SoftPaqs
    /// of each platform.
    /// The catalog archive (a signed archive holding IXVEVOClientDriverPackCatalog.xml) is read
    /// from the location in the DriverPackCatalogLocation setting (the archive, or the folder
    /// holding IXVEVOClientDriverPackCatalog.cab), or from the vendor's server. Its
    /// update file, named like the archive with "Update.xml" in place of the extension, gives the
    /// archive's SHA-256 at /NewDataSet/ProductCatalog/CatalogSha256.
    /// Catalog layout: /NewDataSet/ProductCatalog with OS elements (Id, Name, SSMName),
    /// ProductModel elements (Id, Name, SystemId) each holding OS[@Id]/SP[@Id][@S] references
    /// (S = Driver, DriverPack or Software; Required="true" marks required software), and Softpaq
    /// elements (children Name, CvaTitle, Version, Category, DateReleased, Purpose, Url, Size,
    /// CvaFileUrl, ReleaseNotesUrl, MD5, SHA256, Keyword, SilentInstall; Id = Url file name
    /// without extension). Relative URLs are taken relative to the archive's location.
    /// </summary>
    public class Provider
    {
        private const string defaultCatalogLocation = "http://ftp.downloads.example/pub/caps-softpaq/cmit/IXVEVOClientDriverPackCatalog.cab";
        private const string catalogFileName = "IXVEVOClientDriverPackCatalog.xml";

        private readonly CatalogType catalogType;
        private readonly OSDWorkflow workflow;
        private XElement catalog;
        private Uri catalogBaseUri;

        public Provider(CatalogType type, OSDWorkflow workflow)
        {
            this.catalogType = type;
            this.workflow = workflow;
        }

        /// <summary>
        /// Downloads the catalog archive and its update file into the catalog download folder,
        /// checks the archive's signature and hash, extracts it and loads the catalog.
        /// </summary>
        public void InitCatalog()
        {
            string location = new KitRegistryInfo().GetDriverPackCatalogLocation(defaultCatalogLocation);
            Uri archiveUri = new Uri(location);
            if (location.EndsWith("/") || location.EndsWith("\\"))
            {
                archiveUri = new Uri(archiveUri, Path.GetFileName(new Uri(defaultCatalogLocation).LocalPath));
            }
            Uri updateUri = new Uri(archiveUri, Path.GetFileNameWithoutExtension(archiveUri.LocalPath) + "Update.xml");
            Log.Information("Driver pack catalog location: " + archiveUri);

            string downloadFolder = KitUtilities.GetDriverPackCatalogDownloadFolder();
            try
            {
                Directory.CreateDirectory(downloadFolder);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorCreateDriverPackCatalogDownloadFolder, downloadFolder, e.Message), e);
            }

            string updateFile = Path.Combine(downloadFolder, Path.GetFileName(updateUri.LocalPath));
            string archiveFile = Path.Combine(downloadFolder, Path.GetFileName(archiveUri.LocalPath));
            Download(updateUri, updateFile);
            if (!File.Exists(updateFile))
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorDriverPackCatalogUpdateFileNotExist, updateFile));
            }
            Download(archiveUri, archiveFile);
            if (!File.Exists(archiveFile))
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorDriverPackCatalogArchiveNotExist, archiveFile));
            }

            if (!SigningVerification.VerifySignedByHP(archiveFile))
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorDriverPackCatalogArchiveNotSigned, archiveFile));
            }
            string expectedHash;
            try
            {
                expectedHash = XElement.Load(updateFile).Element("ProductCatalog").Element("CatalogSha256").Value.Trim();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorDownloadingVerifyingDriverPackCatalog, updateFile, e.Message), e);
            }
            string actualHash;
            using (var sha = SHA256.Create())
            using (var stream = File.OpenRead(archiveFile))
            {
                actualHash = BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "");
            }
            if (!string.Equals(expectedHash, actualHash, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorDriverPackCatalogArchiveHashNotMatched, archiveFile));
            }

            string extractFolder = Path.Combine(downloadFolder, Path.GetFileNameWithoutExtension(archiveFile));
            if (Directory.Exists(extractFolder))
            {
                Directory.Delete(extractFolder, true);
            }
            if (!new CompressedFileHelper().ExtractAll(archiveFile, extractFolder))
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorDriverPackCatalogExtractFailure, archiveFile));
            }
            string catalogFile = Path.Combine(extractFolder, catalogFileName);
            if (!File.Exists(catalogFile))
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorDriverPackCatalogFileNotExist, catalogFileName));
            }

            LoadCatalog(catalogFile, archiveUri);
        }

        private static void Download(Uri source, string target)
        {
            try
            {
                new IXVEVO.Common.Utilities.DownloadHelper { UserAgent = GlobalSettingsHelper.MikUserAgent }.DownloadFileAsync(source, target).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorDownloadDriverPackCatalog, source, e.Message), e);
            }
        }

        /// <summary>
        /// Loads the extracted catalog; relative URLs in it are resolved against baseUri.
        /// </summary>
        internal void LoadCatalog(string catalogFile, Uri baseUri)
        {
            try
            {
                catalog = XElement.Load(catalogFile).Element("ProductCatalog");
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorParsingDriverPackCatalog, e.Message), e);
            }
            if (catalog == null)
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorParsingDriverPackCatalog, "ProductCatalog"));
            }
            catalogBaseUri = baseUri;
        }

        /// <summary>
        /// The catalog's operating systems: all of them when allOS is true, otherwise only those
        /// that at least one platform supports.
        /// </summary>
        public IList<OperatingSystem> GetOSList(bool allOS)
        {
            var supported = new HashSet<string>(catalog.Elements("ProductModel").Elements("OS").Select(os => (string)os.Attribute("Id")));
            var list = new List<OperatingSystem>();
            foreach (XElement os in catalog.Elements("OS"))
            {
                string id = (string)os.Attribute("Id");
                string name = (string)os.Attribute("Name");
                if (id == null || name == null)
                {
                    throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorParsingDriverPackCatalogOS, os));
                }
                if (allOS || supported.Contains(id))
                {
                    list.Add(new OperatingSystem { ID = id, Name = name, SSMName = (string)os.Attribute("SSMName") });
                }
            }
            return list;
        }

        /// <summary>
        /// The platforms supporting the OS, keyed by that OS id.
        /// </summary>
        public Dictionary<string, List<Platform>> GetPlatformList(string osId)
        {
            var platforms = new List<Platform>();
            foreach (XElement model in ModelsFor(FindOSId(osId)))
            {
                platforms.Add(ToPlatform(model, osId));
            }
            return new Dictionary<string, List<Platform>> { { osId, platforms } };
        }

        /// <summary>
        /// The driver SoftPaqs of each platform for the OS, keyed by the given platform keys (ids
        /// or names, like the OS): the platform's single driver SoftPaqs, or its driver pack for
        /// the download-and-import workflows.
        /// </summary>
        public Dictionary<string, List<SoftpaqObject>> GetDriverList(string os, List<string> platformKeys)
        {
            string kind = (workflow == OSDWorkflow.DownloadAndImportDriverPack || workflow == OSDWorkflow.DriverUpdate) ? "DriverPack" : "Driver";
            return GetSoftpaqs(os, platformKeys, kind);
        }

        /// <summary>
        /// The software SoftPaqs of each platform for the OS, keyed by the given platform ids.
        /// </summary>
        public Dictionary<string, List<SoftpaqObject>> GetSoftwareList(string osId, List<string> platformIds, OSDWorkflow workflow)
        {
            return GetSoftpaqs(osId, platformIds, "Software");
        }

        private Dictionary<string, List<SoftpaqObject>> GetSoftpaqs(string os, List<string> platformKeys, string kind)
        {
            string osId = FindOSId(os);
            var result = new Dictionary<string, List<SoftpaqObject>>();
            foreach (string key in platformKeys)
            {
                XElement model = ModelsFor(osId).FirstOrDefault(m => (string)m.Attribute("Id") == key || (string)m.Attribute("Name") == key);
                if (model == null)
                {
                    throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorParsingDriverPackCatalogProductForOS, key, os));
                }
                var list = new List<SoftpaqObject>();
                foreach (XElement sp in model.Elements("OS").Where(o => (string)o.Attribute("Id") == osId).Elements("SP").Where(s => (string)s.Attribute("S") == kind))
                {
                    string id = (string)sp.Attribute("Id");
                    XElement softpaq = catalog.Elements("Softpaq").FirstOrDefault(s => string.Equals(SoftpaqId(s), id, StringComparison.OrdinalIgnoreCase));
                    if (softpaq == null)
                    {
                        throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorParsingDriverPackCatalogSoftPaqForOSProduct, id, os, key));
                    }
                    SoftpaqObject paq = ToSoftpaq(softpaq);
                    paq.IsRequired = (bool?)sp.Attribute("Required") ?? false;
                    list.Add(paq);
                }
                // Rank each SoftPaq among those of the same name: 0 for the newest version.
                foreach (var group in list.GroupBy(p => p.Name))
                {
                    int rank = 0;
                    foreach (SoftpaqObject paq in group.OrderByDescending(p => p.Version, Comparer<string>.Create(VersionInfoHelper.CompareVersion)))
                    {
                        paq.IsLatest = rank++;
                    }
                }
                result[key] = list;
            }
            return result;
        }

        private string FindOSId(string os)
        {
            XElement element = catalog.Elements("OS").FirstOrDefault(o => (string)o.Attribute("Id") == os || (string)o.Attribute("Name") == os);
            if (element == null)
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorParsingDriverPackCatalogOS, os));
            }
            return (string)element.Attribute("Id");
        }

        private IEnumerable<XElement> ModelsFor(string osId)
        {
            return catalog.Elements("ProductModel").Where(m => m.Elements("OS").Any(o => (string)o.Attribute("Id") == osId));
        }

        private static Platform ToPlatform(XElement model, string osId)
        {
            string id = (string)model.Attribute("Id");
            string name = (string)model.Attribute("Name");
            if (id == null || name == null)
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorParsingDriverPackCatalogProductForOS, model.Attribute("Id"), osId));
            }
            return new Platform { ID = id, Name = name, SystemID = (string)model.Attribute("SystemId") ?? id };
        }

        private static string SoftpaqId(XElement softpaq)
        {
            string url = (string)softpaq.Element("Url") ?? string.Empty;
            return Path.GetFileNameWithoutExtension(url.Replace('\\', '/').Split('/').Last()).ToLower();
        }

        private SoftpaqObject ToSoftpaq(XElement softpaq)
        {
            string name = (string)softpaq.Element("Name");
            string url = (string)softpaq.Element("Url");
            string version = (string)softpaq.Element("Version");
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(url) || string.IsNullOrEmpty(version))
            {
                throw new InvalidOperationException(string.Format(DownloadImportDriverPackStrings.errorParsingDriverPackCatalogSoftPaqInfo, SoftpaqId(softpaq)));
            }
            Func<string, string> text = n => ((string)softpaq.Element(n) ?? string.Empty).Trim();
            return new SoftpaqObject
            {
                Id = SoftpaqId(softpaq),
                Name = name.Trim(),
                CvaTitle = text("CvaTitle").Length > 0 ? text("CvaTitle") : name.Trim(),
                Version = version.Trim(),
                Category = text("Category"),
                Purpose = text("Purpose"),
                DateReleased = text("DateReleased"),
                Size = text("Size"),
                Url = Resolve(url),
                ReleaseNotesUrl = Resolve(text("ReleaseNotesUrl")),
                CvaFileUrl = Resolve(text("CvaFileUrl")),
                MD5 = text("MD5"),
                SHA256 = text("SHA256"),
                Keyword = text("Keyword"),
                SilentInstall = text("SilentInstall"),
            };
        }

        private string Resolve(string url)
        {
            if (url.Trim().Length == 0)
            {
                return string.Empty;
            }
            return new Uri(catalogBaseUri, url.Trim()).ToString();
        }
    }
}
