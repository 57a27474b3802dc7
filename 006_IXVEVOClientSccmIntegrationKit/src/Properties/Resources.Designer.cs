namespace IXVEVO.Client.SccmIntegrationKit.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Client.SccmIntegrationKit.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string cancelButtonText { get { return ResourceManager.GetString("cancelButtonText", resourceCulture); } }
        internal static string configFileViewerDefaultTitle { get { return ResourceManager.GetString("configFileViewerDefaultTitle", resourceCulture); } }
        internal static string createButtonText { get { return ResourceManager.GetString("createButtonText", resourceCulture); } }
        internal static string cvaUpdateCheckStep { get { return ResourceManager.GetString("cvaUpdateCheckStep", resourceCulture); } }
        internal static string driverPackageSuccess { get { return ResourceManager.GetString("driverPackageSuccess", resourceCulture); } }
        internal static string dropdownPackageSelectPrompt { get { return ResourceManager.GetString("dropdownPackageSelectPrompt", resourceCulture); } }
        internal static string errorInvalidParameter { get { return ResourceManager.GetString("errorInvalidParameter", resourceCulture); } }
        internal static string errorIsWinPEDriverPack { get { return ResourceManager.GetString("errorIsWinPEDriverPack", resourceCulture); } }
        internal static string errorMessageInternalErrorTemplate { get { return ResourceManager.GetString("errorMessageInternalErrorTemplate", resourceCulture); } }
        internal static string errorNotDriverSoftpaq { get { return ResourceManager.GetString("errorNotDriverSoftpaq", resourceCulture); } }
        internal static string errorNotWinPEDriverPack { get { return ResourceManager.GetString("errorNotWinPEDriverPack", resourceCulture); } }
        internal static string errorSoftpaqExtract { get { return ResourceManager.GetString("errorSoftpaqExtract", resourceCulture); } }
        internal static string errorSoftpaqMissing { get { return ResourceManager.GetString("errorSoftpaqMissing", resourceCulture); } }
        internal static string errorSoftpaqMissingCVA { get { return ResourceManager.GetString("errorSoftpaqMissingCVA", resourceCulture); } }
        internal static string errorTaskSequenceAccountNameInvalid { get { return ResourceManager.GetString("errorTaskSequenceAccountNameInvalid", resourceCulture); } }
        internal static string errorTaskSequenceBCUPackageNotFound { get { return ResourceManager.GetString("errorTaskSequenceBCUPackageNotFound", resourceCulture); } }
        internal static string errorTaskSequenceCannotGetHWConfigPackage { get { return ResourceManager.GetString("errorTaskSequenceCannotGetHWConfigPackage", resourceCulture); } }
        internal static string errorTaskSequenceCannotGetSupportToolsPackage { get { return ResourceManager.GetString("errorTaskSequenceCannotGetSupportToolsPackage", resourceCulture); } }
        internal static string errorTaskSequenceFailedToBuildTemplate { get { return ResourceManager.GetString("errorTaskSequenceFailedToBuildTemplate", resourceCulture); } }
        internal static string errorTaskSequenceFailedToGetOSPackages { get { return ResourceManager.GetString("errorTaskSequenceFailedToGetOSPackages", resourceCulture); } }
        internal static string errorTaskSequenceFailedToLoadTemplate { get { return ResourceManager.GetString("errorTaskSequenceFailedToLoadTemplate", resourceCulture); } }
        internal static string errorTaskSequenceFailedToSave { get { return ResourceManager.GetString("errorTaskSequenceFailedToSave", resourceCulture); } }
        internal static string errorTaskSequenceNameInvalid { get { return ResourceManager.GetString("errorTaskSequenceNameInvalid", resourceCulture); } }
        internal static string errorTaskSequenceNameNotUnique { get { return ResourceManager.GetString("errorTaskSequenceNameNotUnique", resourceCulture); } }
        internal static string errorTaskSequencePasswordEmpty { get { return ResourceManager.GetString("errorTaskSequencePasswordEmpty", resourceCulture); } }
        internal static string errorTaskSequencePasswordNotMatch { get { return ResourceManager.GetString("errorTaskSequencePasswordNotMatch", resourceCulture); } }
        internal static string errorTaskSequenceSelectPackage { get { return ResourceManager.GetString("errorTaskSequenceSelectPackage", resourceCulture); } }
        internal static string errorTaskSequenceTemplateNotValid { get { return ResourceManager.GetString("errorTaskSequenceTemplateNotValid", resourceCulture); } }
        internal static string errorWhileProcessing { get { return ResourceManager.GetString("errorWhileProcessing", resourceCulture); } }
        internal static string folderNameSupportPackages { get { return ResourceManager.GetString("folderNameSupportPackages", resourceCulture); } }
        internal static string genericError { get { return ResourceManager.GetString("genericError", resourceCulture); } }
        internal static string genericWarning { get { return ResourceManager.GetString("genericWarning", resourceCulture); } }
        internal static string HPClientHWConfigTask { get { return ResourceManager.GetString("HPClientHWConfigTask", resourceCulture); } }
        internal static string hpNameFailureNotification { get { return ResourceManager.GetString("hpNameFailureNotification", resourceCulture); } }
        internal static string internalError { get { return ResourceManager.GetString("internalError", resourceCulture); } }
        internal static string overrideMessage { get { return ResourceManager.GetString("overrideMessage", resourceCulture); } }
        internal static string peDriverErrorAIKVersion { get { return ResourceManager.GetString("peDriverErrorAIKVersion", resourceCulture); } }
        internal static string peDriverErrorArchitecture { get { return ResourceManager.GetString("peDriverErrorArchitecture", resourceCulture); } }
        internal static string peDriverErrorDism { get { return ResourceManager.GetString("peDriverErrorDism", resourceCulture); } }
        internal static string peDriverErrorFileName { get { return ResourceManager.GetString("peDriverErrorFileName", resourceCulture); } }
        internal static string peDriverErrorImageArchitecture { get { return ResourceManager.GetString("peDriverErrorImageArchitecture", resourceCulture); } }
        internal static string peDriverErrorImageObjectMissing { get { return ResourceManager.GetString("peDriverErrorImageObjectMissing", resourceCulture); } }
        internal static string peDriverErrorImageSourceMissing { get { return ResourceManager.GetString("peDriverErrorImageSourceMissing", resourceCulture); } }
        internal static string peDriverErrorImageX { get { return ResourceManager.GetString("peDriverErrorImageX", resourceCulture); } }
        internal static string peDriverErrorInjection { get { return ResourceManager.GetString("peDriverErrorInjection", resourceCulture); } }
        internal static string peDriverErrorMount { get { return ResourceManager.GetString("peDriverErrorMount", resourceCulture); } }
        internal static string peDriverExtract { get { return ResourceManager.GetString("peDriverExtract", resourceCulture); } }
        internal static string peDriverImageComment { get { return ResourceManager.GetString("peDriverImageComment", resourceCulture); } }
        internal static string peDriverImageCommitUnmount { get { return ResourceManager.GetString("peDriverImageCommitUnmount", resourceCulture); } }
        internal static string peDriverImageCopyFromShare { get { return ResourceManager.GetString("peDriverImageCopyFromShare", resourceCulture); } }
        internal static string peDriverImageCopyToServer { get { return ResourceManager.GetString("peDriverImageCopyToServer", resourceCulture); } }
        internal static string peDriverImageErrorPrefix { get { return ResourceManager.GetString("peDriverImageErrorPrefix", resourceCulture); } }
        internal static string peDriverImageExport { get { return ResourceManager.GetString("peDriverImageExport", resourceCulture); } }
        internal static string peDriverImageFeatures { get { return ResourceManager.GetString("peDriverImageFeatures", resourceCulture); } }
        internal static string peDriverImageInjection { get { return ResourceManager.GetString("peDriverImageInjection", resourceCulture); } }
        internal static string peDriverImageMount { get { return ResourceManager.GetString("peDriverImageMount", resourceCulture); } }
        internal static string peDriverImageName { get { return ResourceManager.GetString("peDriverImageName", resourceCulture); } }
        internal static string peDriverImageRegister { get { return ResourceManager.GetString("peDriverImageRegister", resourceCulture); } }
        internal static string peDriverImageSuccess { get { return ResourceManager.GetString("peDriverImageSuccess", resourceCulture); } }
        internal static string peDriverImageUnsupported { get { return ResourceManager.GetString("peDriverImageUnsupported", resourceCulture); } }
        internal static string peDriverImageWinPeVersion { get { return ResourceManager.GetString("peDriverImageWinPeVersion", resourceCulture); } }
        internal static string peDriverNowImporting { get { return ResourceManager.GetString("peDriverNowImporting", resourceCulture); } }
        internal static string peDriverSoftpaqOperation { get { return ResourceManager.GetString("peDriverSoftpaqOperation", resourceCulture); } }
        internal static string signatureFailureNotification { get { return ResourceManager.GetString("signatureFailureNotification", resourceCulture); } }
        internal static string softpaqNotStartWithSp { get { return ResourceManager.GetString("softpaqNotStartWithSp", resourceCulture); } }
        internal static string softpaqOpenDialogFilter { get { return ResourceManager.GetString("softpaqOpenDialogFilter", resourceCulture); } }
        internal static string taskSequenceAccountNameDefault { get { return ResourceManager.GetString("taskSequenceAccountNameDefault", resourceCulture); } }
        internal static string taskSequenceAccountNameLabel { get { return ResourceManager.GetString("taskSequenceAccountNameLabel", resourceCulture); } }
        internal static string taskSequenceCreateTemplateSuccessfully { get { return ResourceManager.GetString("taskSequenceCreateTemplateSuccessfully", resourceCulture); } }
        internal static string taskSequenceDefaultName { get { return ResourceManager.GetString("taskSequenceDefaultName", resourceCulture); } }
        internal static string taskSequenceDefaultNameWinXP { get { return ResourceManager.GetString("taskSequenceDefaultNameWinXP", resourceCulture); } }
        internal static string taskSequenceDialogTitleWin7 { get { return ResourceManager.GetString("taskSequenceDialogTitleWin7", resourceCulture); } }
        internal static string taskSequenceDialogTitleWinXP { get { return ResourceManager.GetString("taskSequenceDialogTitleWinXP", resourceCulture); } }
        internal static string taskSequenceDoNotSelectItem { get { return ResourceManager.GetString("taskSequenceDoNotSelectItem", resourceCulture); } }
        internal static string taskSequenceHWConfigDesc { get { return ResourceManager.GetString("taskSequenceHWConfigDesc", resourceCulture); } }
        internal static string taskSequenceHWConfigItemBIOS { get { return ResourceManager.GetString("taskSequenceHWConfigItemBIOS", resourceCulture); } }
        internal static string taskSequenceHWConfigLabel { get { return ResourceManager.GetString("taskSequenceHWConfigLabel", resourceCulture); } }
        internal static string taskSequenceHWConfigStepFilePrompt { get { return ResourceManager.GetString("taskSequenceHWConfigStepFilePrompt", resourceCulture); } }
        internal static string taskSequenceHWConfigStepOptionLabel { get { return ResourceManager.GetString("taskSequenceHWConfigStepOptionLabel", resourceCulture); } }
        internal static string taskSequenceHWConfigStepParamLabel { get { return ResourceManager.GetString("taskSequenceHWConfigStepParamLabel", resourceCulture); } }
        internal static string taskSequenceMaxLengthLabel { get { return ResourceManager.GetString("taskSequenceMaxLengthLabel", resourceCulture); } }
        internal static string taskSequenceNameLabel { get { return ResourceManager.GetString("taskSequenceNameLabel", resourceCulture); } }
        internal static string taskSequenceNetworkAccountDesc { get { return ResourceManager.GetString("taskSequenceNetworkAccountDesc", resourceCulture); } }
        internal static string taskSequenceNetworkAccountLabel { get { return ResourceManager.GetString("taskSequenceNetworkAccountLabel", resourceCulture); } }
        internal static string taskSequenceOSInstallLabel { get { return ResourceManager.GetString("taskSequenceOSInstallLabel", resourceCulture); } }
        internal static string taskSequenceOSPackageLabel { get { return ResourceManager.GetString("taskSequenceOSPackageLabel", resourceCulture); } }
        internal static string taskSequenceOSWIMLabel { get { return ResourceManager.GetString("taskSequenceOSWIMLabel", resourceCulture); } }
        internal static string taskSequencePackageLabel { get { return ResourceManager.GetString("taskSequencePackageLabel", resourceCulture); } }
        internal static string taskSequencePassword2Label { get { return ResourceManager.GetString("taskSequencePassword2Label", resourceCulture); } }
        internal static string taskSequencePasswordLabel { get { return ResourceManager.GetString("taskSequencePasswordLabel", resourceCulture); } }
        internal static string taskSequenceRequiredPackagesLabel { get { return ResourceManager.GetString("taskSequenceRequiredPackagesLabel", resourceCulture); } }
        internal static string taskSequenceScriptedOSLabel { get { return ResourceManager.GetString("taskSequenceScriptedOSLabel", resourceCulture); } }
        internal static string taskSequenceSetBIOSConfig { get { return ResourceManager.GetString("taskSequenceSetBIOSConfig", resourceCulture); } }
        internal static string taskSequenceSetBIOSConfigDescription { get { return ResourceManager.GetString("taskSequenceSetBIOSConfigDescription", resourceCulture); } }
        internal static string taskSequenceSetSystemDefaults { get { return ResourceManager.GetString("taskSequenceSetSystemDefaults", resourceCulture); } }
        internal static string taskSequenceStepDescriptionLabel { get { return ResourceManager.GetString("taskSequenceStepDescriptionLabel", resourceCulture); } }
        internal static string taskSequenceStepNameLabel { get { return ResourceManager.GetString("taskSequenceStepNameLabel", resourceCulture); } }
        internal static string taskSequenceStepTypeLabel { get { return ResourceManager.GetString("taskSequenceStepTypeLabel", resourceCulture); } }
        internal static string taskSequenceValidateConfigFilePrompt { get { return ResourceManager.GetString("taskSequenceValidateConfigFilePrompt", resourceCulture); } }
        internal static string viewButtonText { get { return ResourceManager.GetString("viewButtonText", resourceCulture); } }
    }
}
