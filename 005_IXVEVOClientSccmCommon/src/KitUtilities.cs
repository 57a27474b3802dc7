/*
 * Gathers static helpers for the driver pack tools: error and success dialogs, WinPE folder naming
 * and lookup, long-path prefixes, WQL escaping, and validation and extraction of driver pack
 * softpaqs. The main path is ValidateDriverPackAndGetInfoFile. It checks the file's embedded
 * signature when the name follows the softpaq convention. It then prefers a freshly downloaded
 * .cva file and otherwise extracts the archive into a temp folder and reads the first .cva found
 * there. The WinPE helpers build folder prefixes such as "x64_winpe10" with GetPESubDirectoryName
 * and match them against the extracted tree. Paths pass through GetExtendedLengthPath before file
 * system calls, so deep extracted trees stay reachable on Windows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IXVEVO.Client.Common;
using IXVEVO.Common.Utilities.DigitalSignature;
using IXVEVO.Client.SccmCommon.Properties;
using Serilog;
using WixToolset.Dtf.Compression;
using System.Windows.Forms;
using static IXVEVO.Client.SccmCommon.DownloadCVASoftpaq;

namespace IXVEVO.Client.SccmCommon
{
  /// <summary>
  /// Most members are static; GetWebCVAUpdate, GetSoftpaqIdFromFileName and the extraction methods
  /// need an instance, which ValidateDriverPackAndGetInfoFile creates on each call.
  /// </summary>
  public class KitUtilities
  {
    /// <summary>
    /// Lowercase on purpose: GetTargetWinPEVersionFromWinPEDriverPack lowercases folder names
    /// before removing the prefix built from this value.
    /// </summary>
    private const string winpeSuffix = "_winpe";
    /// <summary>
    /// Order matters: the version lookup returns the result for the first architecture, here x86,
    /// that has a WinPE folder.
    /// </summary>
    private static string[] architectureList = new string[]{"x86","x64"};

    public static void DisplayNiceErrorMessageBox(Exception exception, string windowTitle, IWin32Window parent = null)
    {
      string errorMessage = string.Empty;
      // The exact type is compared, so subclasses of these two exceptions get the internal error
      // text instead of their own message.
      if(exception.GetType() == typeof(WELTETRAException) || exception.GetType() == typeof(SccmCommonException))
      {
        errorMessage = ErrorStrings.errorWhileProcessingGeneric+exception.Message;
      }
      else
      {
        if(SccmOperations.IsObjectVersionMismatchException(exception))
        {
          errorMessage = ErrorStrings.errorObjectVersionMismatch;
        }
        else
        {
          errorMessage = ErrorStrings.internalError;
          // The generic internal error text is wrapped in a template that also names the temp log
          // directory, so the user knows where to look.
          errorMessage = string.Format(Resources.errorMessageInternalErrorTemplate,errorMessage,new KitRegistryInfo().GetLogDirectoryTemp());
        }
      }
      KitUtilities.ShowErrorMessageBox(parent,errorMessage,windowTitle);
    }

    /// <summary>
    /// Same three-way choice as the overload above, but the fallback names the failing step, and
    /// every message gets a pointer to the given log location.
    /// </summary>
    public static void DisplayNiceErrorMessageBox(Exception exception, string windowTitle, string generalStep, string logLocation, IWin32Window parent = null)
    {
      string message = string.Empty;
      if (exception.GetType() == typeof(WELTETRAException) || exception.GetType() == typeof(SccmCommonException))
        message = ErrorStrings.errorWhileProcessingGeneric+exception.Message;
      else if (SccmOperations.IsObjectVersionMismatchException(exception))
        message = ErrorStrings.errorObjectVersionMismatch;
      else
        message = string.Format(ErrorStrings.currentStepExceptionTemplate,generalStep,exception.Message);
      string str = string.Format(ErrorStrings.seeLogFileMessage,logLocation);
      string errorMessage = message+"\n\n"+str;
      KitUtilities.ShowErrorMessageBox(parent,errorMessage,windowTitle);
    }

    public static void ShowErrorMessageBox(IWin32Window window, string message, string windowTitle = null)
    {
      string str = string.Empty;
      // A null title falls back to the generic error caption; an empty string is kept as given.
      if(windowTitle==null)
      {
        str = Resources.genericError;
      }
      else
      {
        str = windowTitle;
      }
      // With an owner window the box is modal to that window; without one it is shown unowned.
      if(window!=null)
      {
        MessageBox.Show(window,message,str,MessageBoxButtons.OK,MessageBoxIcon.Hand);
        return;
      }
      MessageBox.Show(message,str,MessageBoxButtons.OK,MessageBoxIcon.Hand);
    }

    public static void ShowSuccessMessageBox(IWin32Window window, string message)
    {
      if (window != null)
        MessageBox.Show(window, message, Resources.genericSuccess, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      else
        MessageBox.Show(message, Resources.genericSuccess, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }

    /// <summary>
    /// Builds the architecture folder name. A null version gives "x86_winpe3", an empty string
    /// gives "x86_winpe", and "10" gives "x86_winpe10". Any architecture other than "x86" or "x64"
    /// returns null.
    /// </summary>
    public static string GetPESubDirectoryName(string architecture, string peVersion = null)
    {
      string str = winpeSuffix;
      if (peVersion == null)
        str += "3";
      else if (peVersion != string.Empty)
        str += peVersion;
      if(architecture=="x86")
        return "x86"+str;
      if (architecture == "x64")
        return "x64" + str;
      return null;
    }

    public static string GetPEDriverDirectory(string softpaqDir, string architecture, string peVersion = null)
    {
      // A missing folder or one with no subfolders means this is not a WinPE pack, reported as an
      // empty string rather than an exception.
      string path = GetExtendedLengthPath(softpaqDir);
      if (!Directory.Exists(path))
        return string.Empty;
      string[] directories = Directory.GetDirectories(path);
      if (directories.Length == 0)
        return string.Empty;
      if (!KitSccmOperations.IsOSArchitectureSupported(architecture))
        return string.Empty;
      // The empty version yields the bare prefix, and the requested version is appended after it.
      // When peVersion is null, appending null adds nothing, so the bare prefix matches every
      // WinPE version folder.
      string subDirectoryPrefix = GetPESubDirectoryName(architecture,string.Empty);
      if (peVersion != string.Empty)
        subDirectoryPrefix += peVersion;
      // Only the first top-level directory of the extracted pack is searched, and the first child
      // whose name starts with the prefix, ignoring case, wins. For example, "x64_winpe10" matches
      // the prefix "x64_winpe" or "x64_winpe10".
      foreach (string subDirectory in Directory.GetDirectories(directories[0]))
      {
        if (new DirectoryInfo(subDirectory).Name.StartsWith(subDirectoryPrefix, StringComparison.CurrentCultureIgnoreCase))
          return subDirectory;
      }
      return string.Empty;
    }

    public static bool IsDriverPack(string infoFileSpec)
    {
      // A missing file is a caller error and throws; a validation exception from the info file
      // reader is logged and treated as "not a driver pack".
      if (!new FileInfo(infoFileSpec).Exists)
        throw new FileNotFoundException(string.Format(Resources.fileNotFound,infoFileSpec));
      try
      {
        Log.Information("Checking if the information file is of a supported/valid driver pack.");
        string message = string.Empty;
        bool returnValue = InfoFileDriverPack.IsInformationFileValid(infoFileSpec, out message);
        Log.Information(string.Format("Valid={0}. Validation message={1}",returnValue,message));
        return returnValue;
      }
      catch(WELTETRAException ex)
      {
        Log.Error(ex.ToString());
        Log.Error("Exception thrown while checking if information file is driver pack, assuming not a driver pack");
        return false;
      }
    }

    public static bool IsWinPEDriverPack(string tempFolder, string peVersion = null)
    {
      bool flag = false;
      // osArchitectures is a two-column table, and column 0 holds the key passed to the folder
      // lookup. The result is true as soon as any architecture has a matching WinPE folder.
      for (int index = 0; index < KitSccmOperations.osArchitectures.GetLength(0); ++index)
      {
        string architecture = KitSccmOperations.osArchitectures[index,0];
        if (!(KitUtilities.GetPEDriverDirectory(tempFolder,architecture,peVersion)==string.Empty))
        {
          flag = true;
          break;
        }
      }
      return flag;
    }

    public static string GetTargetWinPEVersionFromWinPEDriverPack(string tempFolder)
    {
      string extendedLengthFolder = GetExtendedLengthPath(tempFolder);
      foreach (string architecture in architectureList)
      {
        // No version is passed, so any WinPE folder for this architecture matches.
        string peDriverDirectory = KitUtilities.GetPEDriverDirectory(extendedLengthFolder,architecture);
        if (peDriverDirectory.Length > 0)
        {
          string subDirectoryPrefix = GetPESubDirectoryName(architecture,string.Empty);
          // The version is what remains after removing the bare prefix. "x64_WinPE10" becomes
          // "x64_winpe10", then "10". A folder named exactly "x64_winpe" leaves nothing, and "4"
          // is returned.
          string peVersion = new DirectoryInfo(peDriverDirectory).Name.ToLower().Replace(subDirectoryPrefix,string.Empty);
          if (peVersion.Length > 0)
            return peVersion;
          return "4";
        }
      }
      // An empty string means neither architecture has a WinPE folder.
      return string.Empty;
    }

    public static List<string> GetTargetWinPEArchitectureFromWinPEDriverPack(string winPEDriverPackFileSpec)
    {
      List<string> stringList = new List<string>();
      try
      {
        Log.Information(string.Format("Extracting file {0} to examine the supported architecture(s).",winPEDriverPackFileSpec));
        for (int index = 0; index < KitSccmOperations.osArchitectures.GetLength(0); ++index)
        {
          // Column 0 builds the folder name to look for inside the archive; column 1 is the value
          // reported back to callers.
          string key = KitSccmOperations.osArchitectures[index,0];
          string osArchitecture = KitSccmOperations.osArchitectures[index,1];
          Log.Information(string.Format("Architecture={0}, architecture value={1}",key,osArchitecture));
          string withinArchive = KitUtilities.GetPESubDirectoryName(key,string.Empty);
          Log.Information(string.Format("Second level subpath={0}",withinArchive));
          // A new helper is created per architecture, and the archive is searched for the bare
          // prefix without a version.
          if (new CompressedFileHelper().DoesArchiveContain(winPEDriverPackFileSpec,withinArchive))
            stringList.Add(osArchitecture);
        }
        Log.Information(string.Format("The number of supported architectures={0}",stringList.Count));
        return stringList;
      }
      catch
      {
        // Any failure returns the architectures found so far, possibly none, instead of
        // propagating.
        return stringList;
      }
    }

    public static string WqlEscapeString(string Text)
    {
      if (string.IsNullOrEmpty(Text))
        return Text;
      // In a WQL LIKE pattern "_" matches any single character, so it is wrapped in brackets to
      // match literally. Quotes are doubled to stay inside a quoted literal: "a_b's" becomes
      // "a[_]b''s". Null or empty input is returned unchanged.
      Text = Text.Replace("_","[_]");
      Text = Text.Replace("'","''");
      return Text;
    }

    public static bool IsDomainAccountNameValid(string value)
    {
      return new Regex("^[^\\]\\\\\" /\\[:;|=,+*?<>]{1,15}\\\\[^\\]\\\\\"/\\[:;|=,+*?<>]{1,20}(?<=[^\\s])$").IsMatch(value);
    }

    public static void HandleError(string message)
    {
      Log.Error(message);
      // The dialog caption is the executing assembly's full name rather than a localized title.
      MessageBox.Show(message,Assembly.GetExecutingAssembly().FullName,MessageBoxButtons.OK,MessageBoxIcon.Hand);
    }

    // Forms the older console's kit calls, with its log.
    public static void HandleError(string message, SimpleLog log)
    {
      // Writes to the given log first, then to the Serilog logger and a dialog through the
      // overload above.
      SimpleLog.WriteErrorLog(message, log);
      HandleError(message);
    }

    public static bool IsPlatformDriverPackNew(string cvaFileSpec, SimpleLog log)
    {
      return IsDriverPack(cvaFileSpec);
    }

    public static DialogResult InputBox(string title, string promptText, ref string value)
    {
      // Builds a modal prompt in code: a label, a text box and OK and Cancel buttons wired as the
      // accept and cancel buttons, so Enter and Esc close it.
      System.Windows.Forms.Form form = new System.Windows.Forms.Form();
      Label label1 = new Label();
      System.Windows.Forms.TextBox textBox1 = new System.Windows.Forms.TextBox();
      System.Windows.Forms.Button button1 = new System.Windows.Forms.Button();
      System.Windows.Forms.Button button2 = new System.Windows.Forms.Button();
      form.Text = title;
      label1.Text = promptText;
      textBox1.Text = value;
      button1.Text = Resources.OK;
      button2.Text = Resources.cancelButtonText;
      button1.DialogResult = System.Windows.Forms.DialogResult.OK;
      button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      label1.SetBounds(9,20,372,25);
      textBox1.SetBounds(12,36,372,25);
      button1.SetBounds(228,72,80,30);
      button2.SetBounds(310,72,80,30);
      label1.AutoSize = true;
      textBox1.Anchor = textBox1.Anchor | AnchorStyles.Right;
      button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      label1.TextAlign = ContentAlignment.MiddleLeft;
      form.ClientSize = new System.Drawing.Size(396,107);
      form.Controls.AddRange(new Control[4]
      {
        (Control) label1,
        (Control) textBox1,
        (Control) button1,
        (Control) button2
      });
      // Widening runs after the controls are added, so the auto-sized label width is known. The
      // form is at least 300 pixels wide, or the label's right edge plus 10.
      form.ClientSize = new System.Drawing.Size(Math.Max(300,label1.Right+10),form.ClientSize.Height);
      form.FormBorderStyle = FormBorderStyle.FixedDialog;
      form.StartPosition = FormStartPosition.CenterScreen;
      form.MinimizeBox = false;
      form.MaximizeBox = false;
      form.AcceptButton = (IButtonControl) button1;
      form.CancelButton = (IButtonControl) button2;
      DialogResult dialogResult = form.ShowDialog();
      // The text is copied back whatever button closed the dialog, so callers must check the
      // returned result before using value.
      value = textBox1.Text;
      return dialogResult;
    }

    public static void SetupErrorProviderForControl(System.Windows.Forms.ErrorProvider errorProvider, Control control)
    {
      errorProvider.SetIconAlignment(control,ErrorIconAlignment.MiddleRight);
      errorProvider.SetIconPadding(control,2);
      // BlinkStyle belongs to the whole provider, so this affects every control that uses it, not
      // just the one passed in.
      errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
    }

    public FileInfo GetWebCVAUpdate(string softpaqId, string tempFolderBase)
    {
      DownloadStatus downloadResult = DownloadStatus.DownloadSuccess;
      Log.Information("In GetWebCVAUpdate, softpaqId:"+softpaqId);
      FileInfo fileInfo = null;
      Log.Information("Attemping to get web cva file.");
      // The download goes into a "webcva" subfolder of the given base, created if needed.
      string destinationFolder = System.IO.Path.Combine(tempFolderBase,"webcva");
      System.IO.Directory.CreateDirectory(destinationFolder);
      DownloadCVASoftpaq dlCVA = new DownloadCVASoftpaq();
      // The async download runs on a thread-pool thread, and the caller blocks until it finishes.
      // The continuation then does not need the calling UI thread, which is blocked.
      Task.Run(() => downloadResult = dlCVA.DownloadCVAFile(softpaqId,destinationFolder).Result).Wait();
      if(downloadResult != DownloadStatus.DownloadSuccess)
      {
        Log.Error("Error while trying to get web cva:"+Enum.GetName(typeof (DownloadStatus),downloadResult));
        // On failure the whole download folder is removed and null is returned, so callers test
        // for null before using the file.
        System.IO.Directory.Delete(destinationFolder,true);
      }
      else
      {
        // On success the file is expected at "<softpaqId>.cva". The FileInfo is returned even when
        // that file does not exist, so callers also check Exists.
        fileInfo = new FileInfo(System.IO.Path.Combine(destinationFolder,softpaqId+".cva"));
        if(fileInfo.Exists)
          Log.Information("Download success.");
      }
      return fileInfo;
    }

    public static string GenerateTargetTempFolder(bool isExtendedLength = true)
    {
      Guid guid = Guid.NewGuid();
      // Names the folder with a braced GUID under TEMP, such as "{…}". The folder is only named
      // here, not created.
      string folderPath = System.IO.Path.Combine(Environment.GetEnvironmentVariable("TEMP"),"{"+guid.ToString()+"}");
      if (isExtendedLength)
        return GetExtendedLengthPath(folderPath);
      return folderPath;
    }

    public static string GetDriverPackCatalogDownloadFolder()
    {
      return System.IO.Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "HPDriverPack");
    }

    public string GetSoftpaqIdFromFileName(FileInfo softpaqFileInfo)
    {
      // Strips the extension and lowercases, so "SP12345.exe" gives "sp12345". The name must start
      // with "sp", otherwise a WELTETRAException is thrown.
      string softpaqId = softpaqFileInfo.Name.Substring(0, softpaqFileInfo.Name.Length-softpaqFileInfo.Extension.Length).ToLower();
      Log.Information("Softpaq Id (based on file name):"+softpaqId);
      if(!softpaqId.ToLower().StartsWith("sp"))
      {
        throw new WELTETRAException(ErrorStrings.softpaqNotStartWithSp);
      }
      return softpaqId;
    }

    public static string GetExtendedLengthPath(string path)
    {
      // The \\?\ long-path form exists on Windows only; elsewhere the full path is the form the file functions take.
      if (!string.IsNullOrEmpty(path) && Path.DirectorySeparatorChar != '\\')
        return Path.GetFullPath(path);
      // Paths that are empty or already prefixed are returned as they are, so calling this twice
      // is harmless.
      if (string.IsNullOrEmpty(path) || path.StartsWith("\\\\?\\") || path.StartsWith("\\\\?\\UNC\\"))
        return path;
      // A UNC path such as \\server\share becomes \\?\UNC\server\share.
      if (path.StartsWith("\\\\"))
        return path.Replace("\\\\","\\\\?\\UNC\\");
      // Only a trimmed path starting with a drive letter, colon and backslash gets the \\?\
      // prefix. Relative paths are returned untrimmed and unchanged.
      return path.Trim().Length >= 3 && Regex.Match(path.Trim().Substring(0,3),"[a-zA-Z]:\\\\").Success?"\\\\?\\"+path.Trim():path;
    }

    public static string RemoveExtendedLengthPathPrefix(string path)
    {
      // Reverses GetExtendedLengthPath: \\?\UNC\server\share becomes \\server\share, and \\?\C:\x
      // becomes C:\x. Other paths pass through.
      if (string.IsNullOrEmpty(path) || !path.StartsWith("\\\\?\\"))
        return path;
      return path.StartsWith("\\\\?\\UNC\\") ? path.Replace("\\\\?\\UNC\\", "\\\\") : path.Replace("\\\\?\\", string.Empty);
    }

    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    public void VerifySignatureAndExtractDriverPack(string driverPackFileSpec, string targetFolder, EventHandler<ArchiveProgressEventArgs> progressHandler)
    {
      // The signature is checked only when the file name follows the softpaq convention, and it is
      // checked before anything is extracted. A failed check throws.
      if (IsSoftPaqFileNameConvention(Path.GetFileName(driverPackFileSpec)))
      {
        Log.Information("Verifying that the driver pack softpaq is signed by IXVEVO.");
        if (!new PeEmbeddedSignature().ValidSignedByHp(driverPackFileSpec, false))
          throw new WELTETRAException(string.Format(ErrorStrings.hpNameFailureTemplate,driverPackFileSpec));
      }
      Log.Information("Executing extraction for the selected driver pack.");
      string path = GetExtendedLengthPath(targetFolder);
      Log.Information("Extracting file "+driverPackFileSpec+" to "+path);
      // Extraction goes to the long-path form of the target, and a false result from the helper is
      // turned into a WELTETRAException.
      if (new CompressedFileHelper().ExtractAll(driverPackFileSpec,path))
        return;

        Log.Error("Failed to extract "+driverPackFileSpec+" to "+path);
        throw new WELTETRAException(ErrorStrings.errorSoftpaqExtract);
    }

    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    public string ExtractDriverPackInformationFileOnly(string driverPackFileSpec, string targetFolder)
    {
      Log.Information("Extracting the information file.");
      // The target folder is created if missing before the whole archive is unpacked into it.
      if (!Directory.Exists(targetFolder))
        Directory.CreateDirectory(targetFolder);
      string infoFileSpec = this.ExtractInfoFileByUsingCompressedFileHelper(driverPackFileSpec, targetFolder);
      // Path.Combine returns its second argument unchanged when that argument is rooted, so a full
      // path from the extraction step is passed through as it is.
      if (infoFileSpec.Length > 0)
        return System.IO.Path.Combine(targetFolder, infoFileSpec);
      return string.Empty;
    }

    public string ExtractInfoFileByUsingCompressedFileHelper(string driverPackFileSpec, string targetFolder)
    {
      try
      {
        Log.Information("Extract file: "+driverPackFileSpec);
        if (!new CompressedFileHelper().ExtractAll(driverPackFileSpec,targetFolder))
        {
          Log.Error("Failed to extract "+driverPackFileSpec+" to "+targetFolder);
          return "";
        }
        Log.Information("Extracting the information file to: "+targetFolder);
        // The whole extracted tree is searched, and the first .cva returned is used. If several
        // exist, which one comes first depends on the enumeration order.
        string[] files = Directory.GetFiles(targetFolder, "*.cva", SearchOption.AllDirectories);
        string str = "";
        if (files.Any())
          str = files.First();
        Log.Information("The extracted file=\""+str+"\"");
        return str;
      }
      catch(Exception ex)
      {
        // Any failure is logged, and the method returns an empty string, which callers treat as
        // "no information file".
        Log.Error(ex.Message);
      }
      return "";
    }

    public static List<string> GetDriverInfoFilesInDirectories(List<KeyValuePair<string, string>> dirList, bool lookForOEMFiles = false)
    {
      List<string> infoFilesInDirectory = new List<string>();
      foreach(KeyValuePair<string, string> directoryToArchitecture in dirList)
      {
        // Only each pair's key, the directory, is used; the results for all directories are
        // concatenated in list order.
        foreach(string infoFile in KitUtilities.GetDriverInfoFilesInDirectory(directoryToArchitecture.Key, lookForOEMFiles))
        {
          infoFilesInDirectory.Add(infoFile);
        }
      }
      return infoFilesInDirectory;
    }

    public static List<string> GetDriverInfoFilesInDirectory(string targetDir, bool lookForOEMFiles = false)
    {
      string path = GetExtendedLengthPath(targetDir);
      List<string> listOfInfoFiles = new List<string>();
      if (!System.IO.Directory.Exists(path))
      {
        return listOfInfoFiles;
      }

      string searchPattern = "*.inf";
      if (lookForOEMFiles)
      {
        // In OEM mode the search looks for the exact file name txtsetup.oem instead of every .inf
        // file, in all subfolders.
        searchPattern = "txtsetup.oem";
      }
      string[] infoFilesInCurrentDirectory = System.IO.Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);
      if (infoFilesInCurrentDirectory.Length != 0)
      {
        listOfInfoFiles.AddRange(infoFilesInCurrentDirectory);
      }

      return listOfInfoFiles;
    }

    public static InfoFileDriverPack ValidateDriverPackAndGetInfoFile(FileInfo driverPackFileInfo, string tempPath, bool downloadInfoFile = true, bool useHttps = false)
    {
      KitUtilities util = new KitUtilities();
      Log.Information("Selected driver pack:"+driverPackFileInfo.Name);
      // Softpaq-named files must carry a valid signature before anything else happens; other file
      // names skip the check.
      bool softpaqNameConvention = IsSoftPaqFileNameConvention(driverPackFileInfo.Name);
      if (softpaqNameConvention)
      {
        Log.Information("Verifying the signature of softpaq.");
        if (!new PeEmbeddedSignature().ValidSignedByHp(driverPackFileInfo.FullName, false))
          throw new WELTETRAException(string.Format(ErrorStrings.hpNameFailureTemplate,driverPackFileInfo.FullName));
      }
      // The web .cva is tried only when downloading is requested, the internet is reachable and
      // the name follows the convention. If it is missing or not a valid driver pack, the method
      // falls back to extracting the local file.
      if (((downloadInfoFile && NetHelper.IsInternetAccessAvailable()) & softpaqNameConvention))
      {
          string softpaqIdFromFileName = util.GetSoftpaqIdFromFileName(driverPackFileInfo);
          Log.Information("Getting the updated cva file from hp.com.");
          FileInfo webCvaUpdate = util.GetWebCVAUpdate(softpaqIdFromFileName, tempPath);
          if ((webCvaUpdate != null && webCvaUpdate.Exists) && IsDriverPack(webCvaUpdate.FullName))
          {
              Log.Information("The web CVA file is of a supported driver pack CVA.");
              return InfoFileDriverPack.GetDriverPackInfoFromCVA(webCvaUpdate.FullName,useHttps);
          }
      }
      Log.Information("Extract the information file from the selected driver pack.");
      string infoFileSpec = util.ExtractDriverPackInformationFileOnly(driverPackFileInfo.FullName, tempPath);
      Log.Information(string.Format("The information file from the selected driver pack=\"{0}\"",infoFileSpec));
      string message = string.Empty;
      // Reads the extracted .cva. The message explains the result and is only logged here.
      InfoFileDriverPack infoFromFile = InfoFileDriverPack.GetDriverPackInfo(infoFileSpec, out message, useHttps);
      Log.Information(string.Format("After extracting data from the driver pack information file. {0}",message));
      return infoFromFile;
    }

    public static InfoFileDriverPack ValidateDriverPackAndGetInfoFile(FileInfo driverPackFileInfo, SimpleLog log, string tempPath)
    {
      return ValidateDriverPackAndGetInfoFile(driverPackFileInfo, tempPath);
    }

    private static bool IsSoftPaqFileNameConvention(string fileName)
    {
      // The name must start with "sp" and contain "sp", at least five digits, one more character
      // and "exe", ignoring case. "SP12345.exe" passes, and "driver.exe" does not.
      return fileName.ToLower().StartsWith("sp") && new Regex("sp[0-9][0-9][0-9][0-9][0-9]+.exe",RegexOptions.IgnoreCase).Matches(fileName).Count > 0;
    }

    public static bool IsWinPEDriverPackByTitle(string title)
    {
      if (title == null)
        return false;
      // Any title containing "winpe", ignoring case, counts. A null title is not a WinPE pack.
      return title.ToLower().Contains("winpe");
    }

    public static void CleanResidualFiles()
    {
      string[] fileExtensions = {".cva",".exe"};
      DirectoryInfo directory = new DirectoryInfo(GetDriverPackCatalogDownloadFolder());
      // Nothing was downloaded in this run when the folder is missing. Listing it would throw,
      // and every worker calls this just before it ends its progress loop.
      if (!directory.Exists)
        return;
      // Only top-level files are examined, and the extension test is case-sensitive, so ".CVA"
      // files are kept.
      foreach (FileInfo file in directory.GetFiles().Where(p => fileExtensions.Contains(p.Extension)).ToArray())
      {
        try
        {
          // Clearing attributes first lets read-only files be deleted. A file that still fails is
          // logged as a warning and skipped, so one locked file does not stop the rest.
          file.Attributes = FileAttributes.Normal;
          File.Delete(file.FullName);
          Log.Information(string.Format("Information: Successfully removed the file {0}.",file.Name));
        }
        catch(Exception ex)
        {
          Log.Error(string.Format("Warning: Failed to remove the file {0}. Error={1}",file.Name,ex.Message));
        }
      }
    }
  }
}
