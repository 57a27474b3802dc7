using System;
using System.IO;
using Microsoft.Win32;

namespace IXVEVO.Client.SccmCommon
{
  /// <summary>
  /// Reads machine-wide settings from HKLM under the native path first and the Wow6432Node path
  /// second, and keeps per-user settings under HKCU. Every getter turns a missing key, a missing
  /// value, a wrong value kind or a registry exception into a default rather than throwing.
  /// </summary>
  public class KitRegistryInfo
  {
    #region Constants
    /// <summary>
    /// Flags are stored as DWORDs, and only exactly 1 reads as true. Any other stored number, such
    /// as 2 or -1, reads as false.
    /// </summary>
    private const int trueValue = 1;
    private const int falseValue = 0;
    private static string pluginRegistryKeyPath = @"SOFTWARE\IXVEVO\Client\ConfigMgr Integration Kit";
    private static string pluginRegistryKeyWow6432NodePath = @"SOFTWARE\Wow6432Node\IXVEVO\Client\ConfigMgr Integration Kit";
    private static string installDirRegValue = "InstallationDirectory";
    private static string debugLoggingRegValue = "DebugLogging";
    private static string driverPackCatalogLocationRegValueName = "DriverPackCatalogLocation";
    private static string SDMCatalogLocationRegValueName = "SDMCatalogLocation";
    private static string driverSharePath = "DriverSharePath";
    private static string driverPackageSharePath = "DriverPackageSharePath";
    private static string bootImageSharePath = "BootImageSharePath";
    public static string softwarePackageSharePath = "SoftwarePackageSharePath";
    static string continueOnError = "ContinueOnError";
    static string fileTransferProtocol = "FileTransferProtocol";
    static string saveDistList = "SaveDistributionList";
    static string useSPNumAsDriverCategory = "UseSPIDAsDriverCategory";
    private static string useSPInfoInExtractedLocation = "UseSPInfoInExtractedLocation";
    private static string createDriverPaqAsSoftPaq = "CreateDriverPaqAsSoftPaq";
    private static string logDirRegistryValue = "AdminUILog";
    #endregion

    #region Public Methods
    public string GetSDMCatalogLocation(string defaultLocation)
    {
      return GetCatalogLocation(SDMCatalogLocationRegValueName, defaultLocation);
    }

    #region Registry Key Access

    #region Common_SCCM Paths

    protected string ADKRegistryKeyWow6432 => @"SOFTWARE\Wow6432Node\Microsoft\Windows Kits\Installed Roots";
    protected string LogDirRegistryKey32 => @"SOFTWARE\Microsoft\ConfigMgr10\AdminUI";
    protected string LogDirRegistryKeyWow6432 => @"SOFTWARE\Wow6432Node\Microsoft\ConfigMgr10\AdminUI";
    #endregion
    
    #region Set/Get Common_SCCM key folder path

    /// <summary>
    /// Get the central log directory Temp folder location
    /// </summary>
    /// <returns></returns>
    public string GetLogDirectoryTemp()
    {
      // Get the TEMP environment variable
      string tempFolder = Environment.GetEnvironmentVariable("TEMP");

      // If TEMP is unset, the concatenation yields just the separator plus "hpclient". GetFullPath
      // then roots it on the current drive, so the result is never empty. For example, TEMP of
      // C:\Users\a\AppData\Local\Temp gives C:\Users\a\AppData\Local\Temp\hpclient.
      return Path.GetFullPath(tempFolder + Path.DirectorySeparatorChar.ToString() + "hpclient");
    }

    /// <summary>
    /// Get the central log directory folder location
    /// </summary>
    /// <returns></returns>
    public string GetLogDirectory()
    {
      RegistryKey rk = GetAdmiUIRegistryKey();
      if (rk == null)
        return string.Empty;

      try
      {
        // GetValueKind throws when the value is absent, and the catch below maps that to an empty
        // string. The kind check keeps the string cast from failing on a non-string value.
        if (rk.GetValueKind(logDirRegistryValue) == RegistryValueKind.String)
          return (string)rk.GetValue(logDirRegistryValue);
        else
          return string.Empty;
      }
      catch { return string.Empty; }
    }

    /// <summary>
    /// Get the driver pack catalog cab file location
    /// </summary>
    /// <returns></returns>
    public string GetDriverPackCatalogLocation(string defaultLocation)
    {
      return GetCatalogLocation(driverPackCatalogLocationRegValueName, defaultLocation);
    }

    private string GetCatalogLocation(string regValueName, string defaultLocation)
    {
      string loction = GetRegistrySetting(regValueName, defaultLocation);

      // A value that is present but blank or whitespace counts as unset, so the caller's default
      // is used. A missing or non-string value already yields the default through
      // GetRegistrySetting.
      if (loction.Trim().Length == 0)
        return defaultLocation;

      return loction;
    }

    #endregion Set/Get Common_SCCM key folder path

    #region ADK Setting

    /// <summary>
    /// Get the ADK key folder path 
    /// </summary>
    /// <param name="majorVersion">ADK kit version number</param>
    /// <returns></returns>
    public string GetADKKitsRootLocation(string majorVersion)
    {
      RegistryKey rk = GetADKInstalledRootRegistryKey();
      // The dots are removed from the version to form the value name, so "8.1" looks up KitsRoot81
      // and "10" looks up KitsRoot10. A null majorVersion throws here, outside any catch.
      string vName = string.Format(@"KitsRoot{0}", majorVersion.Replace(".", string.Empty));
      return GetRegistryStringValue(rk, vName);
    }

    /// <summary>
    /// Get the registry key to access the ADK installed kit path
    /// </summary>
    /// <returns></returns>
    private RegistryKey GetADKInstalledRootRegistryKey()
    {
      try
      {
        // Only the Wow6432Node path is opened, so on a machine whose registry has no such node the
        // lookup finds nothing and the kit root comes back empty.
        return Registry.LocalMachine.OpenSubKey(ADKRegistryKeyWow6432);

      }
      catch { return null; }
    }
    #endregion ADK Setting

    /// <summary>
    /// get the SCCM kit logging path in AdminUI registry key
    /// </summary>
    /// <returns></returns>
    private RegistryKey GetAdmiUIRegistryKey()
    {
      // first look in HKLM\Software\Microsoft
      RegistryKey rk = Registry.LocalMachine.OpenSubKey(LogDirRegistryKey32);
      // The native path wins whenever it exists, even if it lacks the AdminUILog value. The
      // Wow6432Node path is tried only when the native key itself is absent.
      if (rk == null) // not found.  Look in HKLM\Software\Wow6432Node\Microsoft
        rk = Registry.LocalMachine.OpenSubKey(LogDirRegistryKeyWow6432);

      return rk;
    }

    /// <summary>
    /// Get the registry key to access all of our kit 
    /// predefined registry settings.
    /// </summary>
    /// <returns></returns>
    private RegistryKey GetPluginRegistryKey()
    {
      // first look in HKLM\Software\IXVEVO\Client
      RegistryKey rk = Registry.LocalMachine.OpenSubKey(pluginRegistryKeyPath);
      // The same precedence holds for the kit's own key: an existing native key hides the
      // Wow6432Node key entirely, even if the wanted value lives only there.
      if (rk == null) // not found.  Look in HKLM\Software\Wow632Node\IXVEVO\Client
        rk = Registry.LocalMachine.OpenSubKey(pluginRegistryKeyWow6432NodePath);

      return rk;
    }

    #region Debugging Logging for Performance Improvement
    /// <summary>
    /// Determine if debuglogging is requested and turned on in the registry.
    /// </summary>
    /// <returns></returns>
    public bool GetDebugLogValueBool()
    {
      int val = GetDebugLogValue();
      if (val == trueValue)
        return true;

      return false;
    }

    /// <summary>
    /// Get the debug log value from the registry.  Values that are missing or not
    /// a DWORD are returned as the integer false value.
    /// </summary>
    /// <returns></returns>
    public int GetDebugLogValue()
    {
      RegistryKey rk = GetPluginRegistryKey();
      if (rk == null)
        return falseValue;

      try
      {
        // The default passed to GetValue applies only if the value vanishes between the kind check
        // and the read.
        if (rk.GetValueKind(debugLoggingRegValue) == RegistryValueKind.DWord)
          return (int)rk.GetValue(debugLoggingRegValue, falseValue);
        else
          return falseValue;
      }
      catch { return falseValue; }
    }

    #endregion

    /// <summary>
    /// Get installation directory of this kit plugin.  This method was added
    /// to support being able to find the Resources.dll file from within the
    /// binaries such as SoftPaqBuilder, etc.
    /// </summary>
    /// <returns></returns>
    public string GetInstallationDirectory()
    {
      RegistryKey rk = GetPluginRegistryKey();
      if (rk == null)
        return string.Empty;

      try
      {
        if (rk.GetValueKind(installDirRegValue) == RegistryValueKind.String)
          return (string)rk.GetValue(installDirRegValue);
        else
          return string.Empty;
      }
      catch { return string.Empty; }
    }

    #region Get/Set Registry Value
    private string GetRegistrySetting(string valueName, string defaultValue = "")
    {
      RegistryKey rk = GetPluginRegistryKey();
      return GetRegistryStringValue(rk, valueName, defaultValue);
    } 
    /// <summary>
    /// Get the string value from the registry, given the valuename of interest.
    /// </summary>
    /// <param name="rk"></param>
    /// <param name="valueName">valuename to retrieve</param>
    /// <param name="defaultValue">return if the registry setting is not found</param>
    /// <returns></returns>
    private string GetRegistryStringValue(RegistryKey rk, string valueName, string defaultValue = "")
    {
      if (rk == null)
        return defaultValue;

      try
      {
        if (rk.GetValueKind(valueName) == RegistryValueKind.String)
          return (string)rk.GetValue(valueName);
        else
          return defaultValue;
      }
      catch { return defaultValue; }
    }

    /// <summary>
    /// Set a string value into the registry.
    /// </summary>
    /// <param name="rk"></param>
    /// <param name="valueName">valuename to set</param>
    /// <param name="value">value to set</param>
    /// <returns></returns>
    private bool SetRegistryStringValue(RegistryKey rk, string valueName, string value)
    {
      if (rk == null)
        return false;
      try
      {
        // A new value is created with the String kind. An existing value of another kind, matched
        // case-insensitively, is left untouched and reported as a failure rather than being
        // overwritten with a different type.
        if (DoesValueNameExist(rk, valueName) == false)
        {
          rk.SetValue(valueName, value, RegistryValueKind.String);
        }
        else if (rk.GetValueKind(valueName) == RegistryValueKind.String)
        {
          rk.SetValue(valueName, value);
        }
        else
          return false;

        // read back to test (of course need to check the kind before reading)
        string temp = GetRegistryStringValue(rk, valueName, "");
        // The write is confirmed by reading it back. A null value or one that reads back
        // differently returns false, and any exception on the way also returns false.
        return (temp.Equals(value)) ? true : false;
      }
      catch { return false; }
    }

    /// <summary>
    /// Get the int value from the registry, given the valuename of interest.
    /// </summary>
    /// <param name="rk"></param>
    /// <param name="valueName">valuename to retrieve</param>
    /// <param name="defaultValue">return if the registry setting is not found</param>
    /// <returns></returns>
    private int GetRegistryDWordValue(RegistryKey rk, string valueName, int defaultValue = 0)
    {
      if (rk == null)
        return defaultValue;

      try
      {
        if (rk.GetValueKind(valueName) == RegistryValueKind.DWord)
        {
          // A null can still be returned, so fall back to the default value.
          var value = rk.GetValue(valueName, defaultValue);
          // The default passed to GetValue covers a value deleted between the kind check and the
          // read.
          if (value == null)
            return defaultValue;

          return (int)value;
        }
        else
          return defaultValue;
      }
      catch { return defaultValue; }
    }

    /// <summary>
    /// Set a DWORD (int) value into the registry.
    /// </summary>
    /// <param name="rk"></param>
    /// <param name="valueName">valuename to set</param>
    /// <param name="value">value to set</param>
    /// <returns></returns>
    private bool SetRegistryDWordValue(RegistryKey rk, string valueName, int value)
    {
      if (rk == null)
        return false;
      try
      {
        // Mirrors the string setter: a name that is missing is created as a DWORD, and a name that
        // exists with another kind makes the call return false.
        if (DoesValueNameExist(rk, valueName) == false)
        {
          rk.SetValue(valueName, value, RegistryValueKind.DWord);
        }
        else if (rk.GetValueKind(valueName) == RegistryValueKind.DWord)
        {
          rk.SetValue(valueName, value);
        }
        else
          return false;

        // read back to test (of course need to check the kind before reading)
        int temp = GetRegistryDWordValue(rk, valueName, 0);
        // The read-back uses 0 as its default, so a failed read looks like success when the value
        // being written is 0.
        return (temp.Equals(value)) ? true : false;
      }
      catch { return false; }
    }

    /// <summary>
    /// Determine if the given valuename already exists within the specified regkey,
    /// case insensitive.
    /// </summary>
    /// <param name="key">registry key folder</param>
    /// <param name="valueName">valuename to find</param>
    /// <returns></returns>
    private bool DoesValueNameExist(RegistryKey key, string valueName)
    {
      if (key == null)
        return false;

      string[] names = key.GetValueNames();
      foreach (string name in names)
      {
        // Registry value names are case-insensitive, so the comparison ignores case to match what
        // the registry itself would find.
        if (name.Equals(valueName, StringComparison.InvariantCultureIgnoreCase))
          return true;
      }
      return false;
    }
    #endregion Get/Set Registry Value

    /// <summary>
    /// Get the log file path primarily for the IntegrationKitLaunch.exe
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="error"></param>
    /// <returns></returns>
    public string GetLogFilePath(string fileName, out string error)
    {
      error = string.Empty;

      try
      {
        string logDIr = GetLogDirectoryTemp();
        if (string.IsNullOrEmpty(logDIr) == true)
        {
          error = Properties.Resources.errrorLogFilePath;
          return string.Empty;
        }

        // The file name is appended without any validation. A null fileName yields the directory
        // followed by a trailing separator.
        return string.Format("{0}{1}{2}", logDIr,
                   Path.DirectorySeparatorChar, fileName);
      }
      catch (Exception ex)
      {
        error = ex.Message;
        return string.Empty;
      }
    }



    /// <summary>
    /// Opens the CurrentUser plugin registry key for writing, and 
    /// creates "CurrentUser\Software\IXVEVO\Client\ConfigMgr Integration Kit" if it doesn't exist.
    /// </summary>
    /// <returns>CurrentUser RegistryKey</returns>
    private RegistryKey GetCurrentUserRegistryKey()
    {
      //First try create subkey on the 64-bit box
      var subKey = Registry.CurrentUser.OpenSubKey(pluginRegistryKeyPath, true);

      // Both keys are opened writable, because the same key serves both the setters and the
      // getters.
      if (subKey != null)
        return subKey;

      //now try Wow6432Node\IXVEVO\Client\ConfigMgr Integration Kit
      subKey = Registry.CurrentUser.OpenSubKey(pluginRegistryKeyWow6432NodePath, true);

      if (subKey != null)
        return subKey;

      //now create a new key.  This will be in the 64-bit registry.
      subKey = CreateCurrentUserRegistryKey(pluginRegistryKeyPath);
      return subKey;
    }

    /// <summary>
    /// Create a registry key in the user hive in the registry.  If
    /// this fails, null is returned.
    /// </summary>
    /// <param name="registryKeyPath"></param>
    /// <returns></returns>
    private RegistryKey CreateCurrentUserRegistryKey(string registryKeyPath)
    {
      try
      {
        var rk = Registry.CurrentUser.CreateSubKey(registryKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
        return rk;
      }
      catch { return null; }
    }

    /// <summary>
    /// Gets the value name from CurrentUser registry key if it exists
    /// </summary>
    /// <param name="valueName"></param>
    /// <param name="defaultValue"></param>
    /// <returns>The valueName, which can be empty</returns>
    private string GetCurrentUserRegistrySetting(string valueName, string defaultValue = "")
    {
      // This may create the HKCU key as a side effect, even when the call is only a read.
      RegistryKey rk = GetCurrentUserRegistryKey();
      return GetRegistryStringValue(rk, valueName, defaultValue);
    }

    /// <summary>
    /// Sets the value name to CurrentUser registry key. If null, key will be created
    /// </summary>
    /// <param name="valueName"></param>
    /// <param name="value"></param>
    /// <returns>True if the value name is set successfully, else false</returns>
    private bool SetCurrentUserRegistrySetting(string valueName, string value)
    {
      RegistryKey rk = GetCurrentUserRegistryKey();
      return SetRegistryStringValue(rk, valueName, value);
    }

    private bool SetCurrentUserRegistrySetting(string valueName, int value)
    {
      RegistryKey rk = GetCurrentUserRegistryKey();
      return SetRegistryDWordValue(rk, valueName, value);
    }
    #endregion

    #region Driver Pack Share
    /// <summary>
    /// Reads the drivershare path from registry. if not present then defaultPath used
    /// </summary>
    /// <param name="defaultPath"></param>
    /// <returns></returns>
    public string GetDriverSharePath(string defaultPath)
    {
      return GetCurrentUserRegistrySetting(driverSharePath, defaultPath);
    }

    /// <summary>
    /// Reads the driverpackageshare path from registry. if not present then defaultPath used
    /// </summary>
    /// <param name="defaultPath"></param>
    /// <returns></returns>
    public string GetDriverPackageSharePath(string defaultPath)
    {
      return GetCurrentUserRegistrySetting(driverPackageSharePath, defaultPath);
    }

    /// <summary>
    /// Reads the BootImageSharePath path from registry. if not present then defaultPath used
    /// </summary>
    /// <param name="defaultPath"></param>
    /// <returns></returns>
    public string GetBootImageSharePath(string defaultPath)
    {
      return GetCurrentUserRegistrySetting(bootImageSharePath, defaultPath);
    }

    /// <summary>
    /// Reads the SoftwarePackageSharePath path from registry. if not present then defaultPath used
    /// </summary>
    /// <param name="defaultPath"></param>
    /// <returns></returns>
    public string GetSoftwarePackageSharePath(string defaultPath)
    {
      return GetCurrentUserRegistrySetting(softwarePackageSharePath, defaultPath);
    }

    /// <summary>
    /// Returns FileTransferprotocol Index from registry if available or returns defaultvalue if not available
    /// </summary>
    /// <param name="defaultValue"> defaultvalue </param>
    /// <returns>FileTransferprotocol Index </returns>
    public string GetFileTransferProtocol(string defaultValue)
    {
      return GetCurrentUserRegistrySetting(fileTransferProtocol, defaultValue);
    }

    /// <summary>
    /// Reads ContinueOnerrors flag from registry if it's availabe or returns default value if not availabe
    /// </summary>
    /// <param name="defaultValue"></param>
    /// <returns>ContinueOnerrors flag get it set in registry </returns>
    public bool GetContinueOnError(bool defaultValue)
    {
      return GetCurrentUserBooleanRegistrySetting(continueOnError, defaultValue);
    }

    private bool GetCurrentUserBooleanRegistrySetting(string regValueName, bool defaultValue)
    {
      // The default is mapped to 1 or 0 so that a missing value falls back correctly. A stored
      // value other than 0 or 1 still reads as false, whatever the default is.
      int dfValue = (defaultValue == true) ? trueValue : falseValue;
      RegistryKey rk = GetCurrentUserRegistryKey();
      int val = GetRegistryDWordValue(rk, regValueName, dfValue);
      if (val != trueValue)
        return false;

      return true;
    }

    private bool SetCurrentUserBooleanRegistrySetting(string regValueName, bool value)
    {
      int val = (value == true) ? trueValue : falseValue;
      return SetCurrentUserRegistrySetting(regValueName, val);
    }

    /// <summary>
    /// sets given driver share path to registry
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool SetDriverSharePath(string path)
    {
      return SetCurrentUserRegistrySetting(driverSharePath, path);
    }

    /// <summary>
    /// sets given driver package share path to registry
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool SetDriverPackageSharePath(string path)
    {
      return SetCurrentUserRegistrySetting(driverPackageSharePath, path);
    }

    /// <summary>
    /// sets given BootImageSharePath to registry
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool SetBootImageSharePath(string path)
    {
      return SetCurrentUserRegistrySetting(bootImageSharePath, path);
    }


    /// <summary>
    /// sets given SoftwarePackageSharePath to registry
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool SetSoftwarePackageSharePath(string path)
    {
      return SetCurrentUserRegistrySetting(softwarePackageSharePath, path);
    }

    /// <summary>
    /// sets given value of contineonerror flag to registry
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool SetContinueOnErrors(bool value)
    {
      return SetCurrentUserBooleanRegistrySetting(continueOnError, value); }

    /// <summary>
    /// sets given value of fileTransferprotocol  to registry
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool SetFileTransferProtocol(string value)
    {
      return SetCurrentUserRegistrySetting(fileTransferProtocol, value);
    }

    /// <summary>
    /// Sets the IDName true or false depending on the given value
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool SetUseSPIDAsImportedDriverCategory(bool value)
    {
      return SetCurrentUserBooleanRegistrySetting(useSPNumAsDriverCategory, value);
    }

    /// <summary>
    /// Sets the SPInfo flag in registry  with true or false
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool SetUseSPInfoInExtractedLocation(bool value)
    {
      return SetCurrentUserBooleanRegistrySetting(useSPInfoInExtractedLocation, value);
    }

    /// <summary>
    /// Returns CreateDriverPaqSoftPaq flag from registry if it's available, 
    /// or returns default value if not availabe
    /// </summary>
    /// <param name="defaultValue">flag to know if DPB createdriverpaq is as softpaq</param>
    /// <returns></returns>
    public bool GetCreateDriverPaqAsSoftPaq(bool defaultValue)
    {
      return GetCurrentUserBooleanRegistrySetting(createDriverPaqAsSoftPaq, defaultValue);
    }

    /// <summary>
    /// Sets the CreateDriver PackAsSoft Paq flag in registry  true of false depending on given value
    /// </summary>
    /// <param name="value">flag to know if DPB createdriverpaq is as softpaq</param>
    /// <returns></returns>
    public bool SetCreateDriverPaqAsSoftPaq(bool value)
    {
      return SetCurrentUserBooleanRegistrySetting(createDriverPaqAsSoftPaq, value);
    }
    #endregion Driver Pack Share
    #endregion
  }
}
