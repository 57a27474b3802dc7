namespace IXVEVO.Client.Common
{
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// When passed a file specification of an XML file, it can perform an XSD validation check; the XSD schema must be inline within the XML file (which it is in IXVEVO driver manifest files).
    /// </summary>
    public class InlineSchemaXml
    {
        private string fileSpec = string.Empty;

        /// <summary>
        /// Constructs a new validation object with the specified XML file.
        /// Use <see cref="IsValid"/> to evaluate the XML file.
        /// </summary>
        /// <param name="xmlFileSpec">XML file specification.</param>
        public InlineSchemaXml(string xmlFileSpec)
        {
            this.fileSpec = xmlFileSpec;
        }

        /// <summary>
        /// Gets the XML file specification for this instance of the InlineSchemaXml class.
        /// </summary>
        /// <returns>The XML file specification for this instance of the InlineSchemaXml class.</returns>
        public string GetFileSpecification()
        {
            return this.fileSpec;
        }

        /// <summary>
        /// Validates an XML file that has the schema specification built-into the XML.  An error is returned when there is an XSD validation error.
        /// </summary>
        /// <returns>True when the current file XML is valid according to the included XSD; otherwise False.</returns>
        public bool IsValid()
        {
            return this.ValidateCatalogWithInlineSchema();
        }                        
        
        /// <summary>
        /// These fields are static, so all instances share one result; validating two files at the
        /// same time on different threads mixes their state.
        /// </summary>
        static StringBuilder warningsAndErrors = new StringBuilder();
        static bool isOK = true;

        /// <summary>
        /// Performs the XML validation against the XSD in an XML file that has the schema specification built-into the XML.
        /// </summary>
        /// <returns>True when the current file XML is valid according to the included XSD; otherwise False.</returns>
        private bool ValidateCatalogWithInlineSchema()
        {
            warningsAndErrors.Clear();
            // Reset before every run; only ValidationCallBack lowers it, and only for errors.
            isOK = true;

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            // Only inline schemas are processed, so a file with no inline schema produces warnings
            // alone and still returns true.
            settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessInlineSchema;
            settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
            settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);

            // The reader is closed when reading ends, including when reading throws.
            // Malformed XML throws XmlException out of IsValid instead of returning false.
            using (XmlReader reader = XmlReader.Create(this.fileSpec, settings))
            {
                while (reader.Read()) ;
            }

            return isOK;
        }

        /// <summary>
        /// Used as a callback when performing schema-based XML validation, this method will be called if an active warning or error message is encountered.
        /// </summary>
        /// <param name="sender">Validator which generated the event.</param>
        /// <param name="args">The validation event arguments.</param>
        private static void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            if (args.Severity == XmlSeverityType.Warning)
            {
                // Warnings are recorded but never fail the validation.
                warningsAndErrors.Append("\tWarning: Matching schema not found.  No validation occurred." + args.Message);
            }
            else
            {
                warningsAndErrors.Append("\tValidation error: " + args.Message);
                isOK = false;
            }
        }
    }
}
