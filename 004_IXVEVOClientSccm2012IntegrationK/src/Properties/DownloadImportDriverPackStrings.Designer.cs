namespace IXVEVO.Client.Sccm2012.IntegrationKit.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DownloadImportDriverPackStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DownloadImportDriverPackStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Client.Sccm2012.IntegrationKit.Properties.DownloadImportDriverPackStrings", typeof(DownloadImportDriverPackStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ButtonResetForm {
            get {
                return ResourceManager.GetString("ButtonResetForm", resourceCulture);
            }
        }
        
        internal static string currentStepDownloadingDriverPack {
            get {
                return ResourceManager.GetString("currentStepDownloadingDriverPack", resourceCulture);
            }
        }
        
        internal static string currentStepGeneric {
            get {
                return ResourceManager.GetString("currentStepGeneric", resourceCulture);
            }
        }
        
        internal static string currentStepImportingDriverPack {
            get {
                return ResourceManager.GetString("currentStepImportingDriverPack", resourceCulture);
            }
        }
        
        internal static string downloadImportDriverPackTitle {
            get {
                return ResourceManager.GetString("downloadImportDriverPackTitle", resourceCulture);
            }
        }
        
        internal static string driverPackListClearConfirmation {
            get {
                return ResourceManager.GetString("driverPackListClearConfirmation", resourceCulture);
            }
        }
        
        internal static string driverPackListContinueOnErrors {
            get {
                return ResourceManager.GetString("driverPackListContinueOnErrors", resourceCulture);
            }
        }
        
        internal static string driverPackListDialogCaption {
            get {
                return ResourceManager.GetString("driverPackListDialogCaption", resourceCulture);
            }
        }
        
        internal static string driverPackListDownloadButtonText {
            get {
                return ResourceManager.GetString("driverPackListDownloadButtonText", resourceCulture);
            }
        }
        
        internal static string driverPackListDownloadLinkLabel {
            get {
                return ResourceManager.GetString("driverPackListDownloadLinkLabel", resourceCulture);
            }
        }
        
        internal static string driverPackListErrorHandlingLabel {
            get {
                return ResourceManager.GetString("driverPackListErrorHandlingLabel", resourceCulture);
            }
        }
        
        internal static string driverPackListIdColumnHeader {
            get {
                return ResourceManager.GetString("driverPackListIdColumnHeader", resourceCulture);
            }
        }
        
        internal static string driverPackListRemoveColumnHeader {
            get {
                return ResourceManager.GetString("driverPackListRemoveColumnHeader", resourceCulture);
            }
        }
        
        internal static string driverPackListSelectedDriverPackLabel {
            get {
                return ResourceManager.GetString("driverPackListSelectedDriverPackLabel", resourceCulture);
            }
        }
        
        internal static string driverPackListSettingsLabel {
            get {
                return ResourceManager.GetString("driverPackListSettingsLabel", resourceCulture);
            }
        }
        
        internal static string errorCreateDriverPackCatalogDownloadFolder {
            get {
                return ResourceManager.GetString("errorCreateDriverPackCatalogDownloadFolder", resourceCulture);
            }
        }
        
        internal static string errorDownloadDriverPackCatalog {
            get {
                return ResourceManager.GetString("errorDownloadDriverPackCatalog", resourceCulture);
            }
        }
        
        internal static string errorDownloadDriverPackErrorStatus {
            get {
                return ResourceManager.GetString("errorDownloadDriverPackErrorStatus", resourceCulture);
            }
        }
        
        internal static string errorDownloadDriverPackUnknownError {
            get {
                return ResourceManager.GetString("errorDownloadDriverPackUnknownError", resourceCulture);
            }
        }
        
        internal static string errorDownloadingVerifyingDriverPackCatalog {
            get {
                return ResourceManager.GetString("errorDownloadingVerifyingDriverPackCatalog", resourceCulture);
            }
        }
        
        internal static string errorDriverPackCatalogArchiveHashNotMatched {
            get {
                return ResourceManager.GetString("errorDriverPackCatalogArchiveHashNotMatched", resourceCulture);
            }
        }
        
        internal static string errorDriverPackCatalogArchiveNotExist {
            get {
                return ResourceManager.GetString("errorDriverPackCatalogArchiveNotExist", resourceCulture);
            }
        }
        
        internal static string errorDriverPackCatalogArchiveNotSigned {
            get {
                return ResourceManager.GetString("errorDriverPackCatalogArchiveNotSigned", resourceCulture);
            }
        }
        
        internal static string errorDriverPackCatalogExtractFailure {
            get {
                return ResourceManager.GetString("errorDriverPackCatalogExtractFailure", resourceCulture);
            }
        }
        
        internal static string errorDriverPackCatalogFileNotExist {
            get {
                return ResourceManager.GetString("errorDriverPackCatalogFileNotExist", resourceCulture);
            }
        }
        
        internal static string errorDriverPackCatalogUpdateFileNotExist {
            get {
                return ResourceManager.GetString("errorDriverPackCatalogUpdateFileNotExist", resourceCulture);
            }
        }
        
        internal static string errorImportDriverPackSeeLogFile {
            get {
                return ResourceManager.GetString("errorImportDriverPackSeeLogFile", resourceCulture);
            }
        }
        
        internal static string errorParsingDriverPackCatalog {
            get {
                return ResourceManager.GetString("errorParsingDriverPackCatalog", resourceCulture);
            }
        }
        
        internal static string errorParsingDriverPackCatalogOS {
            get {
                return ResourceManager.GetString("errorParsingDriverPackCatalogOS", resourceCulture);
            }
        }
        
        internal static string errorParsingDriverPackCatalogProductForOS {
            get {
                return ResourceManager.GetString("errorParsingDriverPackCatalogProductForOS", resourceCulture);
            }
        }
        
        internal static string errorParsingDriverPackCatalogSoftPaqForOSProduct {
            get {
                return ResourceManager.GetString("errorParsingDriverPackCatalogSoftPaqForOSProduct", resourceCulture);
            }
        }
        
        internal static string errorParsingDriverPackCatalogSoftPaqInfo {
            get {
                return ResourceManager.GetString("errorParsingDriverPackCatalogSoftPaqInfo", resourceCulture);
            }
        }
        
        internal static string failedDriverPackImportMultiple {
            get {
                return ResourceManager.GetString("failedDriverPackImportMultiple", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusDetailsLabel {
            get {
                return ResourceManager.GetString("importDriverPackStatusDetailsLabel", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusErrorFileNotExist {
            get {
                return ResourceManager.GetString("importDriverPackStatusErrorFileNotExist", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusErrorOpeningFile {
            get {
                return ResourceManager.GetString("importDriverPackStatusErrorOpeningFile", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusHeader {
            get {
                return ResourceManager.GetString("importDriverPackStatusHeader", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusNotesContentLabel {
            get {
                return ResourceManager.GetString("importDriverPackStatusNotesContentLabel", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusNotesLabel {
            get {
                return ResourceManager.GetString("importDriverPackStatusNotesLabel", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusSkipped {
            get {
                return ResourceManager.GetString("importDriverPackStatusSkipped", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusSummaryLabel {
            get {
                return ResourceManager.GetString("importDriverPackStatusSummaryLabel", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusTitleHeader {
            get {
                return ResourceManager.GetString("importDriverPackStatusTitleHeader", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusUnprocessed {
            get {
                return ResourceManager.GetString("importDriverPackStatusUnprocessed", resourceCulture);
            }
        }
        
        internal static string stepDownloadingDriverPack {
            get {
                return ResourceManager.GetString("stepDownloadingDriverPack", resourceCulture);
            }
        }
        
        internal static string stepImportingDriverPack {
            get {
                return ResourceManager.GetString("stepImportingDriverPack", resourceCulture);
            }
        }
        
        internal static string stepProcessingDriverPack {
            get {
                return ResourceManager.GetString("stepProcessingDriverPack", resourceCulture);
            }
        }
        
        internal static string successDriverPackImportMultiple {
            get {
                return ResourceManager.GetString("successDriverPackImportMultiple", resourceCulture);
            }
        }
        
        internal static string summaryDriverPackInstruction {
            get {
                return ResourceManager.GetString("summaryDriverPackInstruction", resourceCulture);
            }
        }
    }
}
