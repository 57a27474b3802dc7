using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using IXVEVO.Client.Common.Properties;

namespace IXVEVO.Client.Common
{
    /// <summary>
    /// Driver pack manifest file class.  Provides methods for validating and reading a driver pack manifest file.
    /// </summary>
    public class DriverPackManifestFile
    {
        /// <summary>
        /// Construct a driver pack manifest file from an XML file specification.
        /// </summary>
        /// <param name="fileSpec">The path and filename of the manifest file to be opened and parsed.</param>
        public DriverPackManifestFile(string fileSpec)
        {
            FilePathName = fileSpec;

            // All three strings start empty instead of null, so callers can read them before
            // GetInfo has run.
            this.Title = this.Version = this.Description = string.Empty;
        }

        /// <summary>
        /// Get the schema version number from a driver-pack manifest file.
        /// </summary>
        /// <param name="error">An error message on function failure.</param>
        /// <returns>true on success (error will be empty), false on failure along with a standard error message return.</returns>
        public bool GetInfo(out string error)
        {
            error = string.Empty;

            try
            {
                if (!File.Exists(FilePathName))
                {
                    error = string.Format(Resources.fileNotFound, FilePathName);
                    return false;
                }

                XmlDocument doc = null;
                string errorMessage = string.Empty;

                // XMLHelper's message comes first, with the fixed text appended directly after it
                // without a separator.
                if (!XMLHelper.LoadXmlFile(this.FilePathName, out doc, out errorMessage))
                {
                    error = errorMessage;
                    error += "Failed to load the manifest file.";
                    return false;
                }

                XmlElement root = doc.DocumentElement;
                if (root == null)
                {
                    error = "The root node of the manifest document is null!";
                    return false;
                }

                // Retrieve the title of the driver pack
                XmlNode titleNode = root.SelectSingleNode("/HPDriverPack/Info/DriverPackTitle");
                if (titleNode == null)
                {
                    error = "The title node does not exist!";
                    return false;
                }
                // Only Title is filled; Version and Description stay empty after this call.
                this.Title = titleNode.InnerText;

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are reported through the error text, so callers only need to check
                // the returned bool.
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Performs an XSD validation check against the current FilePathName setting.
        /// </summary>
        /// <param name="message">On a successful return (true), message will be an empty string, otherwise it contains the error message.</param>
        /// <returns>true when FilePathName is valid, false when FilePathName is invalid.</returns>
        public bool IsValid(out string message)
        {
            return this.ValidateXmlAgainstXsd(out message);
        }

        /// <summary>
        /// Driver-pack schema file name, taken from the xmlns schemaLocation="" value in the XML file.
        /// </summary>
        protected string SchemaFilePathName { get; set; }

        /// <summary>
        /// Driver-pack manifest file title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Driver-pack manifest file description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Driver-pack file version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// String property for driver-pack manifest file path and file name.
        /// </summary>
        protected string FilePathName { get; set; }

        /// <summary>
        /// Generated text accumulated from event data found during XSD validation.
        /// </summary>
        private StringBuilder message = new StringBuilder();

        /// <summary>
        /// Check to see if the file represented by FilePathName can be read and found to be valid against the XSD data in the defining FilePathName.
        /// </summary>
        /// <returns>true when FilePathName can be loaded and is valid against the XSD defined in FilePathName.</returns>
        private bool ValidateXmlAgainstXsd(out string errorMessage)
        {
            // The message buffer is shared by every call on this instance, so it is cleared first
            // to keep earlier results out.
            message.Clear();

            if (!System.IO.File.Exists(FilePathName))
            {
                errorMessage = string.Format(Resources.fileNotFound, FilePathName);
                return false;
            }
            try
            {
                // This loads the whole document once just to read the schema location; a malformed
                // file throws here and ends up in the catch block below.
                this.SchemaFilePathName = GetSchemaFileSpecFromManifestFile();

                // On success, errorMessage still holds this schema line, so a non-empty message
                // does not mean the validation failed.
                message.Append($"Manifest schema file=\"{this.SchemaFilePathName}\"");

                if (!System.IO.File.Exists(this.SchemaFilePathName))
                {
                    errorMessage = string.Format(Resources.fileNotFound, this.SchemaFilePathName);
                    return false;
                }

                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;

                settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
                // ProcessSchemaLocation lets the reader follow the xsi location in the file
                // itself; the schema path resolved above is also given to the reader.
                settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessSchemaLocation;
                settings.Schemas.Add(null, this.SchemaFilePathName);
                settings.ValidationEventHandler += new ValidationEventHandler(XmlValidationHandler);

                // The reader is closed when reading ends, including when reading throws.
                using (XmlReader reader = XmlReader.Create(FilePathName, settings))
                {
                    // This must be set after the reader is created and before Read, because the
                    // handler only ever lowers it to false.
                    isValidXml = true;

                    while (reader.Read());
                }

                errorMessage = message.ToString();

                return isValidXml;
            }
            catch (Exception ex)
            {
                message.Append($"Unexpected exception during the manifest file validation. Error=\"{ex.Message}\"");
                errorMessage = message.ToString();
                return false;
            }
        }

        private string GetSchemaFileSpecFromManifestFile()
        {
            if (this.FilePathName == null)
                return string.Empty;
            if (this.FilePathName.Trim().Length == 0)
                return string.Empty;

            System.Xml.XmlDocument doc = new XmlDocument();
            doc.Load(FilePathName);

            // The prefixed name "xsi:noNamespaceSchemaLocation" only matches an attribute that
            // uses the prefix "xsi"; with any other prefix the default name is used.
            string schemaLocation = doc.DocumentElement.GetAttribute("xsi:noNamespaceSchemaLocation");
            if (schemaLocation.Trim().Length == 0)
                schemaLocation = DEFAULT_DRIVER_PACK_SCHEMA_FILENAME;

            System.IO.FileInfo fileInfo = new FileInfo(FilePathName);

            // A location that exists relative to the working directory wins over one next to the
            // manifest.
            if (System.IO.File.Exists(schemaLocation))
                return schemaLocation;

            return System.IO.Path.Combine(fileInfo.Directory.FullName, schemaLocation);
        }

        /// <summary>
        /// Builds validation error and warning messages.
        /// </summary>
        /// <param name="sender">Call sender, from .net class library</param>
        /// <param name="args">Validation event arguments.</param>
        protected void XmlValidationHandler(object sender, ValidationEventArgs args)
        {
            if (args.Severity == XmlSeverityType.Warning)
            {
                message.Append($"WARNING: {args.Message}\n"); // Log the error message
                // Warnings count as failures here, unlike InlineSchemaXml, which fails only on
                // errors.
                isValidXml = false;
            }
            else if (args.Severity == XmlSeverityType.Error)
            {
                message.Append($"ERROR: {args.Message}\n"); // Log the error message
                isValidXml = false;
            }
        }

        /// <summary>
        /// Default driver-pack schema file name to be used if (a) the manifest file doesn't specify a value (which it should or (b) the specified schema file doesn't exist.
        /// </summary>
        private const string DEFAULT_DRIVER_PACK_SCHEMA_FILENAME = "HPDriverPackManifest.xsd";

        /// <summary>
        /// This is set by the XmlValidationHandler callback, true indicates XML is valid; false indicates invalid XML.
        /// </summary>
        private bool isValidXml = false;
    }
}
