/*
 * Locates tool and log paths through the registry and wraps the DISM and ImageX command lines that
 * change Windows PE boot images. SccmBase reads the plugin's install directory, its debug-logging
 * flag and the console's AdminUI log directory. For each it tries the native registry path first
 * and the Wow6432Node path second; Sccm2007 and Sccm2012 only supply the AdminUI key names. WinAIK
 * finds a 6.1-range AIK install and builds the dism.exe, imagex.exe and PETools paths in its
 * constructor. Each image method then builds arguments for ExecuteCommand, which checks the
 * executable's signature, runs it and returns its exit code.
 */
using System;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.Security.Principal;
using System.Windows.Forms;
using System.Diagnostics;
using IXVEVO.Client.Common;
using System.IO;
using IXVEVO.Client.SccmCommon.Properties;
using System.Security.Permissions;
using Microsoft.Win32;

namespace IXVEVO.Client.SccmCommon
{
    /// <summary>
    /// Points the AdminUI log lookup at the ConfigMgr registry keys; everything else comes from
    /// SccmBase.
    /// </summary>
    public class Sccm2007 : SccmBase
    {
        public Sccm2007() : base() { }
        protected override string LogDirRegistryKey32 { get { return @"SOFTWARE\Microsoft\ConfigMgr\AdminUI"; } }
        protected override string LogDirRegistryKeyWow6432 { get { return @"SOFTWARE\Wow6432Node\Microsoft\ConfigMgr\AdminUI"; } }
    }

    /// <summary>
    /// Same as Sccm2007 except that the keys use ConfigMgr10.
    /// </summary>
    public class Sccm2012 : SccmBase
    {
        protected override string LogDirRegistryKey32 { get { return @"SOFTWARE\Microsoft\ConfigMgr10\AdminUI"; } }
        protected override string LogDirRegistryKeyWow6432 { get { return @"SOFTWARE\Wow6432Node\Microsoft\ConfigMgr10\AdminUI"; } }
    }


    public abstract class SccmBase
    {
        /// <summary>
        /// Plugin settings key; GetPluginRegistryKey opens this one first and falls back to the
        /// Wow6432Node copy below only when it is absent.
        /// </summary>
        private static string pluginRegistryKeyPath = @"SOFTWARE\Microsoft\SMS\Deployment\IXVEVO\Client";
        private static string pluginRegistryKeyWow6432NodePath = @"SOFTWARE\Wow6432Node\Microsoft\SMS\Deployment\IXVEVO\Client";
        protected SccmBase()
        {

        }

        // Derived classes supply the registry key paths that hold the AdminUI log directory.
        protected abstract string LogDirRegistryKey32 { get; }
        protected abstract string LogDirRegistryKeyWow6432 { get; }

        private static string installDirRegValue = "InstallationDirectory";
        private static string debugLoggingRegValue = "DebugLogging";
        /// <summary>
        /// Returns the DebugLogging DWORD, or 0 when the key is missing, the value is not a DWORD,
        /// or reading throws (GetValueKind throws when the value does not exist), so callers never
        /// see an exception.
        /// </summary>
        public int GetDebugLogValue()
        {
            RegistryKey regKey = GetPluginRegistryKey();
            if (regKey == null)
            {
                return 0;
            }
            try
            {
                if (regKey.GetValueKind(debugLoggingRegValue) != RegistryValueKind.DWord)
                {
                    return 0;
                }
                else
                {
                    return (int) regKey.GetValue(debugLoggingRegValue);
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Only exactly 1 turns debug logging on; 0, 2 or a missing value all give false.
        /// </summary>
        public bool GetDebugLogValueBool()
        {
            int value = GetDebugLogValue();
            if (value == 1)
                return true;
            return false;
        }

        /// <summary>
        /// Same fallback rules as GetDebugLogValue, but for a REG_SZ value, with an empty string as
        /// the failure result; an expandable string (REG_EXPAND_SZ) counts as the wrong kind.
        /// </summary>
        public string GetInstallationDirectory()
        {
            RegistryKey regKey = GetPluginRegistryKey();
            if (regKey == null)
            {
                return string.Empty;
            }
            try
            {
                if (regKey.GetValueKind(installDirRegValue) != RegistryValueKind.String)
                {
                    return string.Empty;
                }
                else
                {
                    return (string)regKey.GetValue(installDirRegValue);
                }
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns null when neither path exists, and each caller turns null into its own default
        /// result.
        /// </summary>
        private RegistryKey GetPluginRegistryKey()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(pluginRegistryKeyPath);
            if (regKey == null)
            {
                regKey = Registry.LocalMachine.OpenSubKey(pluginRegistryKeyWow6432NodePath);
            }

            return regKey;
        }
        // Registry value holding the AdminUI log directory.
        private static string logDirRegistryValue = "AdminUILog";
        /// <summary>
        /// Reads AdminUILog from the key chosen by the derived class; an empty string means the
        /// directory is unavailable for any reason, and both path builders below check for it.
        /// </summary>
        public string GetLogDirectory()
        {
            RegistryKey regKey = GetAdmiUIRegistryKey();
            if (regKey == null)
            {
                return string.Empty;
            }
            try
            {
                if (regKey.GetValueKind(logDirRegistryValue) != RegistryValueKind.String)
                {
                    return string.Empty;
                }
                else
                {
                    return (string)regKey.GetValue(logDirRegistryValue);
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        private RegistryKey GetAdmiUIRegistryKey()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(LogDirRegistryKey32);

            // try wow6432 key if 32 bit key not found.
            if (regKey == null)
            {
                regKey = Registry.LocalMachine.OpenSubKey(LogDirRegistryKeyWow6432);
            }

            return regKey;
        }

        // Get path for a log file. "%ADMINUILogs%\hpclient\<filename>"
        public string GetLogFilePath(string fileName, out string error)
        {
            // Never throws: on failure it returns an empty string and puts the reason in error,
            // which is either the resource message (no log directory known) or the exception text.
            // Example: log directory C:\Logs and fileName a.log give C:\Logs\hpclient\a.log.
            error = string.Empty;
            try
            {
                string admiUILogDir = GetLogDirectory();
                if (string.IsNullOrEmpty(admiUILogDir))
                {
                    error = Resources.errrorLogFilePath;
                    return string.Empty;
                }

                string path = string.Format("{0}{1}{2}{3}", admiUILogDir, Path.DirectorySeparatorChar, "hpclient" + Path.DirectorySeparatorChar, fileName);
                return path;
            }
            catch (Exception e)
            {
                error = e.Message;
                return string.Empty;
            }
        }

        // Get the path of a file in the log directory
        public string FormLogFilePath(string fileName)
        {
            // Unlike GetLogFilePath, puts the file directly in the log directory with no hpclient
            // subfolder and reports failure only as an empty string.
            string admiUILogDir = GetLogDirectory();

            if (string.IsNullOrEmpty(admiUILogDir))
            {
                return string.Empty;
            }
            
            string path = string.Format("{0}{1}{2}", admiUILogDir, Path.DirectorySeparatorChar, fileName);
            return path;
        }
    }

    public class WinADK
    {
    }

    public class WinAIK
    {
        // WinAIK Identifiers

        private static string waikServiceRegPath = @"Software\Microsoft\ComponentStudio";
        /// <summary>
        /// GetLatestSupportedWindowsAIKVersion accepts only versions that
        /// VersionInfoHelper.CompareVersion ranks above 6.1 and below 6.2.
        /// </summary>
        private static string supportedAIKVersion = "6.1";
        private static string unsupportedAIKVersion = "6.2";

        public string DISMFullPath { get; private set; }
        public string ImagexFullPath { get; private set; }
        public string PEToolsDir { get; private set; }


        // log files
        public string DISMLogFileName { get; private set; }
        public string ImageXLogFileName { get; private set; }

        // The temp directory to store the new boot image, and log files.
        // All log files are appended with this prefix.
        private string tempDir = string.Empty;
        private string logFilePrefix = string.Empty;

        private SimpleLog log;

        // Get the WinAIK path
        public static string GetWindowsAIKServicingDir() // Gets version install_path/Servicing
        {
            string latestSupportedVersion = GetLatestSupportedWindowsAIKVersion();
            if (latestSupportedVersion == "0.0.0.0")
            {
                return string.Empty;
            }
            RegistryKey compositionStudioKey = Registry.LocalMachine.OpenSubKey(waikServiceRegPath);
            if (compositionStudioKey == null)
            {
                return string.Empty;
            }

            RegistryKey waikKey = compositionStudioKey.OpenSubKey(latestSupportedVersion);
            if (waikKey == null)
            {
                return string.Empty;
            }

            // ServicingPath is read from the chosen version subkey; a missing value becomes an
            // empty string, the same result as every other failure here.
            string path = (string)waikKey.GetValue("ServicingPath");
            if (path == null)
            {
                return string.Empty;
            }
            else
            {
                return path;
            }
        }

        /// <summary>
        /// Looks for PETools as a child of the Tools directory (the parent of the servicing
        /// directory) and returns the first match, or an empty string when the AIK or the folder is
        /// absent.
        /// </summary>
        public static string GetWindowsAIKPEToolsDir()
        {
            if (GetWindowsAIKServicingDir() == string.Empty)
            {
                return string.Empty;
            }

            DirectoryInfo servicingDir = new DirectoryInfo(GetWindowsAIKToolsDir());
            DirectoryInfo[] subDirs = null; 
            subDirs = servicingDir.GetDirectories("PETools");
            if (subDirs.Length == 0)
            {
                return string.Empty;
            }
            return subDirs[0].FullName;
        }

        /// <summary>
        /// An empty servicing path short-circuits to an empty string; otherwise the registry is
        /// read again and the parent of the servicing path is returned.
        /// </summary>
        public static string GetWindowsAIKToolsDir()
        {
            if (GetWindowsAIKServicingDir() == string.Empty)
            {
                return string.Empty;
            }

            DirectoryInfo servicingDir = new DirectoryInfo(GetWindowsAIKServicingDir());
            servicingDir = servicingDir.Parent; // /Tools is the parent of this dir. this is where PEtools also resides.
            return servicingDir.FullName;
        }

        
        // Do not log into AdminUILogs. This is a security risk as all users have read/write access to the folder.
        public WinAIK(SimpleLog log, string logFilePrefix)
        {
            // Throws before any lookup, so every WinAIK that gets built has a log.
            if (log == null)
            {
                throw new NullReferenceException();
            }

            // The DISM and ImageX logs go in this directory; the log option helpers add no option
            // at all when it is empty.
            this.tempDir = Path.GetTempPath();
            this.log = log;

            // Build the path to dism and imagex
            string waikDir = GetWindowsAIKServicingDir();
            if (string.IsNullOrEmpty(waikDir))
            {
                throw new SccmCommonException(Resources.peDriverErrorAIKMissing);
            }

            this.DISMFullPath = waikDir + Path.DirectorySeparatorChar + "dism.exe";

            string waikToolsDir = GetWindowsAIKToolsDir();
            if (string.IsNullOrEmpty(waikToolsDir))
            {
                throw new SccmCommonException(Resources.peDriverErrorAIKMissing);
            }

            // Find out the system architecture
            string systemArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            // imagex.exe sits under Tools in a folder named after PROCESSOR_ARCHITECTURE, for
            // example Tools\AMD64\imagex.exe when the variable is AMD64, so the folder must match
            // the running process's architecture.
            string imageXFullPath = GetWindowsAIKToolsDir() + Path.DirectorySeparatorChar + systemArchitecture + Path.DirectorySeparatorChar + "imagex.exe"; 

            if (!File.Exists(imageXFullPath))
            {
                SimpleLog.WriteDebugLog("imagex.exe not found.", log);
                throw new SccmCommonException(Resources.peDriverErrorAIKMissing);
            }

            this.ImagexFullPath = imageXFullPath;
            this.PEToolsDir = GetWindowsAIKPEToolsDir();

            if (string.IsNullOrEmpty(this.PEToolsDir))
            {
                throw new SccmCommonException(Resources.peDriverErrorAIKMissing);
            }

            // Only the prefix passed in tells these names apart, so runs that share a prefix write
            // to the same log files in the temp directory.
            this.ImageXLogFileName = logFilePrefix + "imagex.log";
            this.DISMLogFileName = logFilePrefix + "dism.log";
        }

        /// <summary>
        /// Example: temp directory T and prefix p_ give the option /LogPath:"T\p_dism.log", with a
        /// leading space so it can be appended directly.
        /// </summary>
        private string DismParameterLogOption()
        {
            if (string.IsNullOrEmpty(tempDir))
            {
                return string.Empty;
            }

            return " /LogPath:\"" + tempDir + Path.DirectorySeparatorChar + DISMLogFileName + "\"";
        }

        /// <summary>
        /// ImageX takes its log file as a separate quoted argument after /LOGFILE instead of after
        /// a colon.
        /// </summary>
        private string ImageXParamterLogOption()
        {
            if (string.IsNullOrEmpty(tempDir))
            {
                return string.Empty;
            }

            return " /LOGFILE \"" + tempDir + Path.DirectorySeparatorChar + ImageXLogFileName + "\"";
        }

        //  Mount image from source (PE, install.wim) to mount point.
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public int MountWIMImage(string imageFile, string mountPoint, int imageIndex)
        {
            // The LinkDemand attribute on each public image method requires full trust from its
            // immediate caller.
            string parameter = "/Mount-Wim /WimFile:\"" + imageFile + "\" /index:" + imageIndex + " /MountDir:\"" + mountPoint + "\"";
            parameter += this.DismParameterLogOption();

            // Create folder for mount point if it doesnt already exist
            if (!Directory.Exists(mountPoint))
            {
                try
                {
                    Directory.CreateDirectory(mountPoint);
                }
                catch (Exception e)
                {
                    SimpleLog.WriteDebugLog("Exception while trying to create folder for mount point:" + e.ToString(), this.log);
                    return -1; // Folder creation and mounting failed. No other errors possible.
                }
            }


            // Execute: Dism.exe /Mount-Wim /WimFile:"wimfile" /index:1 /MountDir:"mountDir"
            return ExecuteCommand(this.DISMFullPath, parameter);
        }


        // Add a WinPE feature package to the image.
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public int AddFeatureToImage(string mountPoint, string featureCab, string architecture)
        {
            // Example: PEToolsDir D:\Tools\PETools, architecture x86 and featureCab winpe-wmi.cab
            // give D:\Tools\PETools\x86\WinPE_FPs\winpe-wmi.cab; whether the cab exists is left
            // for DISM to find out.
            string parameter = "/image:\"" + mountPoint + "\"";

            // Full path to cab file: PEToolsDir + "\" + architecture + "\WinPE_FPs\" + cabfile
            string cabFile = this.PEToolsDir + Path.DirectorySeparatorChar + architecture + Path.DirectorySeparatorChar + "WinPE_FPs" +
                Path.DirectorySeparatorChar + featureCab;

            parameter += " /Add-Package /PackagePath:\"" + cabFile + "\"";
            parameter += this.DismParameterLogOption();

            return ExecuteCommand(this.DISMFullPath, parameter);
        }

        //  Unmount and commit changes.
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public int UnmountWIMImage(string mountPoint, bool commit)
        {
            // With commit true the mounted changes are written back into the WIM; with false they
            // are discarded, but the image is unmounted either way.
            string parameter = "/Unmount-Wim /MountDir:\"" + mountPoint + "\"";

            if (commit)
            {
                parameter += " /commit";
            }
            else
            {
                parameter += " /discard";
            }

            parameter += this.DismParameterLogOption();

            // Execute:  Dism.exe /unmount-Wim /mountDir:mountDir /commit
            return ExecuteCommand(this.DISMFullPath, parameter);
        }

        // Add driverPack to image
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public int AddWinPEDriversToImage(string mountPoint, string driverPackSource)
        {
            // /recurse makes DISM add drivers from every subfolder of driverPackSource.
            string parameter = "/image:\"" + mountPoint + "\" /Add-Driver /Driver:\"" + driverPackSource + "\"" + " /recurse";
            parameter += this.DismParameterLogOption();

            // Execute:  Dism.exe /image:dest  /Add-Driver /Driver:driverPath /recurse
            return ExecuteCommand(this.DISMFullPath, parameter);
        }

        // Export WMImage
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public int ExportWIMImage(string sourceWIM, string targetWIM)
        {
            // Always exports image index 1 of the source WIM.
            string parameter = "/export \"" + sourceWIM + "\" 1 \"" + targetWIM + "\"";
            parameter += this.ImageXParamterLogOption();

            return ExecuteCommand(this.ImagexFullPath, parameter);
        }

        // Logging-related
        private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Write the command output to the output log.
            this.log.WriteLog(e.Data);
        }

        // Helper function to execute an external command.
        private int ExecuteCommand(string exePath, string parameters)
        {
            // Check the signature of the exe
            bool isValid = SigningVerification.VerifyAuthenticode(exePath);
            // Two checks run before launch, a valid Authenticode signature and then a Microsoft
            // signer; if either fails it logs the reason and throws, and the process is not
            // started.
            if (!isValid)
            {
                SimpleLog.WriteLog("Authenticode verification of " + exePath + " has failed.", this.log);

                throw new SccmCommonException(string.Format(Resources.signCheckFailedMicrosoft, exePath));
            }

            isValid = SigningVerification.VerifySignedByMicrosoft(exePath);
            if (!isValid)
            {
                SimpleLog.WriteLog(exePath + " is not signed by Microsoft Corporation.", this.log);

                throw new SccmCommonException(string.Format(Resources.signCheckFailedMicrosoft, exePath));
            }

            SimpleLog.WriteDebugLog("Executing command " + exePath + " " + parameters, this.log);

            // UseShellExecute must be false for output redirection; the executable is started
            // directly without a window.
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = exePath;
            startInfo.Arguments = parameters;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;

            Process imageXprocess = null;

            // log the command and command output if debug logging is enabled.
            if (this.log.DebugLogging)
            {
                // Output is redirected only in debug mode; otherwise the child's output is not
                // captured.
                startInfo.RedirectStandardOutput = true;
            }
            

            imageXprocess = Process.Start(startInfo);

            if (this.log.DebugLogging)
            {
                this.log.WriteLog("Outputting command output to log file.");
                // The handler is attached before BeginOutputReadLine so that no lines are missed.
                imageXprocess.OutputDataReceived += new DataReceivedEventHandler(OnOutputDataReceived);
                imageXprocess.BeginOutputReadLine();
            }

            // The parameterless WaitForExit also waits until redirected asynchronous output has
            // been handled, so all lines reach the log before the exit code is returned.
            imageXprocess.WaitForExit();
            return imageXprocess.ExitCode;
        }


        // Get latest WinAIK version supported by this kit.
        public static string GetLatestSupportedWindowsAIKVersion()
        {
            // Sentinel result kept when no subkey qualifies.
            string latest = "0.0.0.0";

            // Get all version numbers
            RegistryKey waikKey = Registry.LocalMachine.OpenSubKey(waikServiceRegPath);
            if (waikKey == null)
            {
                return latest;
            }

            string[] versions = waikKey.GetSubKeyNames();

            if (versions.Length == 0)
            {
                return latest;
            }

            // Return latest
            foreach (string version in versions)
            {

                // A subkey replaces latest only when it ranks above the current best and lies in
                // the accepted range, so the loop ends with the highest accepted version whatever
                // order GetSubKeyNames returns.
                if (VersionInfoHelper.CompareVersion(version, latest) > 0)
                {
                    // Version is newer than supported version.
                    if (VersionInfoHelper.CompareVersion(version, supportedAIKVersion) > 0 && VersionInfoHelper.CompareVersion(version, unsupportedAIKVersion) == -1)
                    {
                        latest = version;
                    }
                }
            }

            return latest;
        }
    }
}
