namespace IXVEVO.Client.Sccm2012.IntegrationKit.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CreateDriverPackStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CreateDriverPackStrings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Client.Sccm2012.IntegrationKit.Properties.CreateDriverPackStrings", typeof(CreateDriverPackStrings).Assembly);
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

        internal static string biosFWlLabel {
            get {
                return ResourceManager.GetString("biosFWlLabel", resourceCulture);
            }
        }
        
        internal static string checkboxShowLatest {
            get {
                return ResourceManager.GetString("checkboxShowLatest", resourceCulture);
            }
        }
        
        internal static string createDPasSP {
            get {
                return ResourceManager.GetString("createDPasSP", resourceCulture);
            }
        }

        internal static string createDriverPackDialogCaption {
            get {
                return ResourceManager.GetString("createDriverPackDialogCaption", resourceCulture);
            }
        }
        
        internal static string createDriverPackTitle {
            get {
                return ResourceManager.GetString("createDriverPackTitle", resourceCulture);
            }
        }
        
        internal static string currentStepCreateDriverPack {
            get {
                return ResourceManager.GetString("currentStepCreateDriverPack", resourceCulture);
            }
        }
        
        internal static string currentStepDownloadingExtractingDriver {
            get {
                return ResourceManager.GetString("currentStepDownloadingExtractingDriver", resourceCulture);
            }
        }
        
        internal static string currentStepDPasSP {
            get {
                return ResourceManager.GetString("currentStepDPasSP", resourceCulture);
            }
        }
        
        internal static string currentStepGeneric {
            get {
                return ResourceManager.GetString("currentStepGeneric", resourceCulture);
            }
        }
        
        internal static string driverLabelText {
            get {
                return ResourceManager.GetString("driverLabelText", resourceCulture);
            }
        }
        
        internal static string driverPackageCategoryGroupLabel {
            get {
                return ResourceManager.GetString("driverPackageCategoryGroupLabel", resourceCulture);
            }
        }
        
        internal static string driverPackageCommentLabel {
            get {
                return ResourceManager.GetString("driverPackageCommentLabel", resourceCulture);
            }
        }
        
        internal static string driverPackageGroupLabel {
            get {
                return ResourceManager.GetString("driverPackageGroupLabel", resourceCulture);
            }
        }
        
        internal static string driverPackageNameLabel {
            get {
                return ResourceManager.GetString("driverPackageNameLabel", resourceCulture);
            }
        }
        
        internal static string driverPackageVersionLabel {
            get {
                return ResourceManager.GetString("driverPackageVersionLabel", resourceCulture);
            }
        }
        
        internal static string errorDetailFailDownload {
            get {
                return ResourceManager.GetString("errorDetailFailDownload", resourceCulture);
            }
        }
        
        internal static string errorDetailFailDownloadBoth {
            get {
                return ResourceManager.GetString("errorDetailFailDownloadBoth", resourceCulture);
            }
        }
        
        internal static string errorDetailFailExtract {
            get {
                return ResourceManager.GetString("errorDetailFailExtract", resourceCulture);
            }
        }
        
        internal static string errorDetailFailImport {
            get {
                return ResourceManager.GetString("errorDetailFailImport", resourceCulture);
            }
        }
        
        internal static string errorDriverPackageNameEmpty {
            get {
                return ResourceManager.GetString("errorDriverPackageNameEmpty", resourceCulture);
            }
        }
        
        internal static string errorDriverSourcePathCannotBeCreated {
            get {
                return ResourceManager.GetString("errorDriverSourcePathCannotBeCreated", resourceCulture);
            }
        }
        
        internal static string errorEmptyDriverSource {
            get {
                return ResourceManager.GetString("errorEmptyDriverSource", resourceCulture);
            }
        }
        
        internal static string errorGettingProductCatalog {
            get {
                return ResourceManager.GetString("errorGettingProductCatalog", resourceCulture);
            }
        }
        
        internal static string errorNeedDriverPackName {
            get {
                return ResourceManager.GetString("errorNeedDriverPackName", resourceCulture);
            }
        }
        
        internal static string errorNeedDriverPackVersion {
            get {
                return ResourceManager.GetString("errorNeedDriverPackVersion", resourceCulture);
            }
        }
        
        internal static string errorNeedSoftwarePackName {
            get {
                return ResourceManager.GetString("errorNeedSoftwarePackName", resourceCulture);
            }
        }
        
        internal static string errorNeedSoftwarePackVersion {
            get {
                return ResourceManager.GetString("errorNeedSoftwarePackVersion", resourceCulture);
            }
        }
        
        internal static string errorNeedTaskSeqName {
            get {
                return ResourceManager.GetString("errorNeedTaskSeqName", resourceCulture);
            }
        }
        
        internal static string errorNeedToSelectDriver {
            get {
                return ResourceManager.GetString("errorNeedToSelectDriver", resourceCulture);
            }
        }
        
        internal static string errorNoDriverFileDownloaded {
            get {
                return ResourceManager.GetString("errorNoDriverFileDownloaded", resourceCulture);
            }
        }
        
        internal static string errorProcessDriver {
            get {
                return ResourceManager.GetString("errorProcessDriver", resourceCulture);
            }
        }
        
        internal static string errorSelectDriverCategory {
            get {
                return ResourceManager.GetString("errorSelectDriverCategory", resourceCulture);
            }
        }
        
        internal static string errorSelectTaskSeq {
            get {
                return ResourceManager.GetString("errorSelectTaskSeq", resourceCulture);
            }
        }
        
        internal static string errorWrongVersionFormat {
            get {
                return ResourceManager.GetString("errorWrongVersionFormat", resourceCulture);
            }
        }
        
        internal static string existingDriverPackWarning {
            get {
                return ResourceManager.GetString("existingDriverPackWarning", resourceCulture);
            }
        }
        
        internal static string existingSoftwarePackWarning {
            get {
                return ResourceManager.GetString("existingSoftwarePackWarning", resourceCulture);
            }
        }
        
        internal static string importDriverDialogCaption {
            get {
                return ResourceManager.GetString("importDriverDialogCaption", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusHeader {
            get {
                return ResourceManager.GetString("importDriverPackStatusHeader", resourceCulture);
            }
        }
        
        internal static string importDriverPackStatusSkipped {
            get {
                return ResourceManager.GetString("importDriverPackStatusSkipped", resourceCulture);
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
        
        internal static string importOptionText {
            get {
                return ResourceManager.GetString("importOptionText", resourceCulture);
            }
        }
        
        internal static string keywordLabel {
            get {
                return ResourceManager.GetString("keywordLabel", resourceCulture);
            }
        }
        
        internal static string numSelectedDrivers {
            get {
                return ResourceManager.GetString("numSelectedDrivers", resourceCulture);
            }
        }
        
        internal static string numSelectedSoftware {
            get {
                return ResourceManager.GetString("numSelectedSoftware", resourceCulture);
            }
        }
        
        internal static string optionUseCatSPNumInPath {
            get {
                return ResourceManager.GetString("optionUseCatSPNumInPath", resourceCulture);
            }
        }
        
        internal static string optionUseSPNumAsCategory {
            get {
                return ResourceManager.GetString("optionUseSPNumAsCategory", resourceCulture);
            }
        }
        
        internal static string progressCreateDriverPack {
            get {
                return ResourceManager.GetString("progressCreateDriverPack", resourceCulture);
            }
        }
        
        internal static string radioButtonCreateDriverPackage {
            get {
                return ResourceManager.GetString("radioButtonCreateDriverPackage", resourceCulture);
            }
        }
        
        internal static string radioButtonImportDriverOnly {
            get {
                return ResourceManager.GetString("radioButtonImportDriverOnly", resourceCulture);
            }
        }
        
        internal static string recommendedSoftwareLabel {
            get {
                return ResourceManager.GetString("recommendedSoftwareLabel", resourceCulture);
            }
        }
        
        internal static string requiredSoftwareLabel {
            get {
                return ResourceManager.GetString("requiredSoftwareLabel", resourceCulture);
            }
        }
        
        internal static string retrievingDriverStatus {
            get {
                return ResourceManager.GetString("retrievingDriverStatus", resourceCulture);
            }
        }
        
        internal static string retrievingSoftwareStatus {
            get {
                return ResourceManager.GetString("retrievingSoftwareStatus", resourceCulture);
            }
        }
        
        internal static string searchUpdateDialogTitle {
            get {
                return ResourceManager.GetString("searchUpdateDialogTitle", resourceCulture);
            }
        }
        
        internal static string searchUpdatePrompt {
            get {
                return ResourceManager.GetString("searchUpdatePrompt", resourceCulture);
            }
        }
        
        internal static string selectDistributionPts {
            get {
                return ResourceManager.GetString("selectDistributionPts", resourceCulture);
            }
        }
        
        internal static string selectDriverPrompt {
            get {
                return ResourceManager.GetString("selectDriverPrompt", resourceCulture);
            }
        }
        
        internal static string selectSoftwarePrompt {
            get {
                return ResourceManager.GetString("selectSoftwarePrompt", resourceCulture);
            }
        }
        
        internal static string softwarePackageGroupLabel {
            get {
                return ResourceManager.GetString("softwarePackageGroupLabel", resourceCulture);
            }
        }
        
        internal static string stepDownloadingDriver1 {
            get {
                return ResourceManager.GetString("stepDownloadingDriver1", resourceCulture);
            }
        }
        
        internal static string stepDownloadingExtractingDriver {
            get {
                return ResourceManager.GetString("stepDownloadingExtractingDriver", resourceCulture);
            }
        }
        
        internal static string stepImportingDriver {
            get {
                return ResourceManager.GetString("stepImportingDriver", resourceCulture);
            }
        }
        
        internal static string successDriverImporting {
            get {
                return ResourceManager.GetString("successDriverImporting", resourceCulture);
            }
        }
        
        internal static string successDriverPackCreation {
            get {
                return ResourceManager.GetString("successDriverPackCreation", resourceCulture);
            }
        }
    }
}
