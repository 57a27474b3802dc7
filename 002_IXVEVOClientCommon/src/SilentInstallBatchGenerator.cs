/*
 * Writes Windows batch files that run software packages silently. For each package folder it fills
 * an embedded template with the silent install command and a block of return-code remarks, then
 * saves the result as install.cmd. It then writes InstallAll.cmd in the source location, which
 * changes into each package folder that has an install.cmd and calls it. One path works from a
 * list of folder paths, and the other from BatchFileArgs, which also carry a package name, a
 * return-code table and dependency lines. Per-package files must be written before InstallAll.cmd,
 * because a package is listed only if its install.cmd already exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace IXVEVO.Client.Common
{
	public class SilentInstallBatchGenerator
	{
		private const string EchoOffHeader = "@echo off";

		private const string RemStatement = "rem Switch to batch file directory";

		public List<string> SoftpaqPathList { get; set; }

		public string SourceLocation { get; set; }

		public List<BatchFileArgs> BatchFiles { get; set; }

		/// <summary>
		/// The {0} is replaced with the class's namespace by every constructor, giving the manifest
		/// resource name of the template that GetEmbeddedResourceStreamData reads.
		/// </summary>
		private string batchTemplateFilePath = "{0}.BatchTemplate.install.cmd";

		#region Constructor and Destructor

		/// <summary>
		/// Fills BatchFiles for GenerateSilentInstallRootFile; the other two constructors fill
		/// SoftpaqPathList for GenerateSilentInstallBatch.
		/// </summary>
		public SilentInstallBatchGenerator(string sourceLocation, List<BatchFileArgs> selectedSoftpaqs)
		{
			batchTemplateFilePath = string.Format(batchTemplateFilePath, typeof(SilentInstallBatchGenerator).Namespace);
			SourceLocation = sourceLocation;
			BatchFiles = selectedSoftpaqs;
		}

		public SilentInstallBatchGenerator(List<string> programPathList)
		{
			batchTemplateFilePath = string.Format(batchTemplateFilePath, typeof(SilentInstallBatchGenerator).Namespace);
			SoftpaqPathList = programPathList;
		}

		public SilentInstallBatchGenerator(string sourceLocation, List<string> programPathList)
		{
			SourceLocation = sourceLocation;
			SoftpaqPathList = programPathList;
			batchTemplateFilePath = string.Format(batchTemplateFilePath, typeof(SilentInstallBatchGenerator).Namespace);
		}

		#endregion

		public string GenerateSilentInstallBatch()
		{
			if (SoftpaqPathList == null || SoftpaqPathList.Count == 0)
			{
				return string.Empty;
			}

			foreach (string deviceProgramPath in SoftpaqPathList)
			{
				List<string> returnCodeList = new List<string>();

				GenerateSoftpaqBatchFile(null, returnCodeList, deviceProgramPath);
			}

			return GenerateInstallAllBatchFile(SoftpaqPathList, SourceLocation);
		}

		/// <summary>
		/// Returns null and writes nothing when there are no packages or no source location.
		/// Otherwise it writes each package's install.cmd first, printing its path, then writes
		/// InstallAll.cmd and returns that path.
		/// </summary>
		public string GenerateSilentInstallRootFile()
		{
			if (BatchFiles == null || BatchFiles.Count == 0 || string.IsNullOrEmpty(SourceLocation))
			{
				return null;
			}

			foreach (BatchFileArgs args in BatchFiles)
			{
				Console.WriteLine(GenerateSoftpaqBatchFile(args));
			}

			return GenerateInstallAllBatchFile(SourceLocation, BatchFiles);
		}

		public string GenerateSoftpaqBatchFile(string silentCommand, List<string> returnCodeList, string sourcePath)
		{
			try
			{
				if (string.IsNullOrEmpty(silentCommand) || string.IsNullOrEmpty(sourcePath))
				{
					throw new ArgumentNullException();
				}

				string batchFileTextFormat = GetEmbeddedResourceStreamData(batchTemplateFilePath);

				if (string.IsNullOrEmpty(batchFileTextFormat))
				{
					return string.Empty;
				}

				string errorCodeEchoStatement = createErrorCodeString(returnCodeList);
				// The template takes {0} for the silent command and {1} for the return-code
				// remarks; any literal braces in it must be doubled, or string.Format throws into
				// the catch.
				object[] args = { silentCommand, errorCodeEchoStatement };

				string content = string.Format(batchFileTextFormat, args);

				return createBatchFile(sourcePath, content);
			}
			catch (Exception ex)
			{
				// Any failure, including a missing command or path, is printed to the console and
				// returned as an empty string rather than thrown.
				Console.WriteLine(ex.Message);
				return string.Empty;
			}
		}

		public string GenerateSoftpaqBatchFile(BatchFileArgs args)
		{
			try
			{
				if (string.IsNullOrEmpty(args.SilentInstallCommand) || string.IsNullOrEmpty(args.SoftpaqPath))
				{
					throw new ArgumentNullException();
				}

				string batchFileTextFormat = GetEmbeddedResourceStreamData(batchTemplateFilePath);

				if (string.IsNullOrEmpty(batchFileTextFormat))
				{
					return string.Empty;
				}

				// The Hashtable overload of createErrorCodeString builds the remark block from
				// this table.
				string errorCodeEchoStatement = createErrorCodeString(args.ReturnCodesTable);
				object[] programArgs = { args.SilentInstallCommand, errorCodeEchoStatement };

				string content = string.Format(batchFileTextFormat, programArgs);

				return createBatchFile(args.SoftpaqPath, content);
			}
			catch (Exception ex)
			{
				// Unlike the list-based overload, this one returns null on failure.
				Console.WriteLine(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Recreates InstallAll.cmd from scratch and returns its path. A folder without an
		/// install.cmd is left out with no message.
		/// </summary>
		public string GenerateInstallAllBatchFile(List<string> softpaqBatchFileList, string sourcePath)
		{
			string path = Path.Combine(sourcePath, "InstallAll.cmd");

			string error = string.Empty;
			if (File.Exists(path))
			{
				IOFileHelper.DeleteFile(path, out error);
			}
			StreamWriter w = new StreamWriter(path);

			generateBatchHeader(ref w);

			// Add silent install for each SoftPaq
			foreach (string softpaqPath in softpaqBatchFileList)
			{
				if (File.Exists(Path.Combine(softpaqPath, "install.cmd")))
				{
					// The name is taken from the first seven characters of the package folder
					// name in softpaqPath.
					string softpaqNumber = extractSoftpaqName(Path.GetFileName(softpaqPath.TrimEnd('\\', '/')));

					w.WriteLine("echo Installing " + softpaqNumber);

					// pushd resolves this name relative to the script's own folder, set by the
					// header's pushd %~dp0, so a folder with exactly this name must sit next to
					// InstallAll.cmd.
					string pushdCommand = "pushd \"" + softpaqNumber + "\"";
					w.WriteLine(pushdCommand);
					w.WriteLine("call install.cmd");
					w.WriteLine("popd");
					w.WriteLine("");
				}
			}

			generateBatchFooter(ref w);

			w.Close();

			return path;
		}

		public string GenerateInstallAllBatchFile(string sourcePath, List<BatchFileArgs> batchFiles)
		{
			string path = Path.Combine(sourcePath, "InstallAll.cmd");

			string error = string.Empty;
			if (File.Exists(path))
			{
				IOFileHelper.DeleteFile(path, out error);
			}
			StreamWriter w = new StreamWriter(path);

			generateBatchHeader(ref w);

			// Add silent install for each SoftPaq
			foreach (BatchFileArgs args in batchFiles)
			{
				// Uses the same filter as the other overload, but the folder entered is named by
				// SoftpaqName rather than taken from the path.
				if (File.Exists(Path.Combine(args.SoftpaqPath, "install.cmd")))
				{
					string softpaqNumber = args.SoftpaqName;

					w.WriteLine("echo Installing " + softpaqNumber);

					string pushdCommand = "pushd \"" + softpaqNumber + "\"";
					w.WriteLine(pushdCommand);
					w.WriteLine("call install.cmd");

					// if dependencies for this SoftPaq
					generateSoftpaqDependenciesEchoStatements(ref w, args.SoftpaqDependencies);

					w.WriteLine("popd");
					w.WriteLine("");
				}
			}

			generateBatchFooter(ref w);

			w.Close();

			return path;
		}
		/// <summary>
		/// Concatenates the completed batch file footer
		/// </summary>
		/// <param name="w"></param>
		private void generateBatchFooter(ref StreamWriter w)
		{
			// Leaves a :done label as a jump target; popd undoes the header's pushd %~dp0.
			w.WriteLine(":done");
			w.WriteLine("popd");
		}

		/// <summary>
		/// Concatenates the complete batch file header
		/// </summary>
		/// <param name="w"></param>
		private void generateBatchHeader(ref StreamWriter w)
		{
			w.WriteLine(EchoOffHeader);
			w.WriteLine("set LOGFILE=C:\\ProgramData\\HP_CIK_Batch.log");
			// Everything after :LOG runs as a subroutine with its output sent to the log file,
			// which is overwritten on each run. exit /B then ends the outer script so the body
			// does not run a second time without redirection.
			w.WriteLine("call :LOG > %LOGFILE%");
			w.WriteLine("exit /B");
			w.WriteLine(":LOG");
			w.WriteLine(RemStatement);
			w.WriteLine("pushd %~dp0");
			w.WriteLine("");
		}

		private void generateSoftpaqDependenciesEchoStatements(ref StreamWriter w, List<string> softpaqDependencies)
		{
			if (w == null || softpaqDependencies == null || softpaqDependencies.Count == 0)
			{
				return;
			}

			foreach (string dependency in softpaqDependencies)
			{
				w.WriteLine("echo " + dependency);
			}
		}

		private string createBatchFile(string sourcePath, string sModifiedContent)
		{
			// The old install.cmd is deleted before the empty check. Empty content therefore
			// leaves the folder with no install.cmd, and InstallAll.cmd will skip that package.
			string path = Path.Combine(sourcePath, "install.cmd");

			string error = string.Empty;
			if (File.Exists(path))
			{
				IOFileHelper.DeleteFile(path, out error);
			}

			// If nothing needed to be modified, don't write an empty file
			if (string.IsNullOrEmpty(sModifiedContent))
			{
				return string.Empty;
			}

			StreamWriter w = new StreamWriter(path);
			w.WriteLine(sModifiedContent);
			w.Close();

			return path;
		}

		/// <summary>
		/// This method returns the concatenated version of error codes and their retrieval method from .NET (if any).
		/// </summary>
		/// <param name="returnCodeList"></param>
		private string createErrorCodeString(List<string> returnCodeList)
		{
			string errorCodesString = string.Empty;

			// For example, ["0 Success", "1 Failed"] gives "@\nrem 0 Success@\nrem 1 Failed"; an
			// empty list gives an empty string.
			foreach (string errorCodeEnumVal in returnCodeList)
			{
				// add newline because it will be out of the rem of 'Return Code Reference'
				// add @ as well to not show command being run
				errorCodesString += "@\nrem " + errorCodeEnumVal;
			}

			return errorCodesString;
		}

		/// <summary>
		/// This method returns the concatenated version of error codes and their retrieval method from .NET (if any).
		/// </summary>
		/// <param name="returnCodes"></param>
		private string createErrorCodeString(Hashtable returnCodes)
		{
			string errorCodesString = string.Empty;

			// The heading remark is added only when there is at least one entry, so an empty table
			// gives an empty string. Entries follow the Hashtable's own enumeration order; {0: OK,
			// 3010: Reboot} can give "rem ERRORLEVEL\nrem 0=OK\nrem 3010=Reboot", and a null key
			// or value leaves that side of "=" blank.
			if (returnCodes.Count > 0)
			{
				errorCodesString += "rem ERRORLEVEL";
			}
			foreach (DictionaryEntry errorCode in returnCodes)
			{
				string errorCodeString = errorCode.Key?.ToString() + "=" + errorCode.Value?.ToString();
				errorCodesString += "\nrem " + errorCodeString;
			}

			return errorCodesString;
		}

		private string extractSoftpaqName(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				return string.Empty;
			}

			return filePath.Substring(0, 7);
		}

		private string GetEmbeddedResourceStreamData(string resourceName)
		{
			string content = null;
			// GetManifestResourceStream returns null for an unknown name, and the StreamReader
			// constructor then throws; the GenerateSoftpaqBatchFile overloads catch that
			// exception.
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				using (StreamReader reader = new StreamReader(stream))
				{
					content = reader.ReadToEnd();
					reader.Close();
				}
			}
			return content;
		}

		private string[] GetEmbeddedResourceNames()
		{
			return Assembly.GetExecutingAssembly().GetManifestResourceNames();
		}
	}
}
