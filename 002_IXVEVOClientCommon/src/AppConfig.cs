using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;

namespace IXVEVO.Client.Common
{
	/// <summary>
	/// Summary description for AppConfig.
	/// </summary>
	public class AppConfig
	{
		private const string defaultStringValue = "";

		public AppConfig()
		{
		}

		/// <summary>
		/// Get the URL for the FTP site where the Softpaqs are.
		/// </summary>
		/// <returns></returns>
		public static string GetSoftpaqFtpURI()
		{
			return GetAppSetting("ftpURI", "ftp://ftp.hp.example/pub/softpaq");
		}

		/// <summary>
		/// Get the URL for the FTP site where the Softpaqs that contain the catalog are.
		/// </summary>
		/// <returns></returns>
		public static string GetCatalogFtpURI()
		{
			return GetAppSetting("catalogFtpURI", "ftp://ftp.hp.example/pub/softlib/software/sms_catalog/HpCatalogForSms.latest.cab");
		}

		/// <summary>
		/// Get the URI for the Active Check Engine web page.
		/// </summary>
		/// <returns></returns>
		public static string GetActiveCheckURI()
		{
			return GetAppSetting("activeCheckURI", "http://apps.hp.example/hpapps/onlinediag/ActiveCheck/");
		}

		/// <summary>
		/// Get the file spec for the file listing the SystemIDs to filter on.
		/// If the file spec is empty then don't filter by SystemID.
		/// </summary>
		/// <returns></returns>
		public static string GetSystemIDFileSpec()
		{
			return GetAppSetting("sysIDList", "");
		}

		/// <summary>
		/// Get the "flag" value used to indicate whether or not to use the SystemID file to filter SystemIDs.
		/// </summary>
		/// <returns></returns>
		public static string GetFlagToUseSystemIDFile()
		{
			// Returned as text, so callers compare it as a string; with no setting present
			// filtering is on.
			return GetAppSetting("useSysIDList", "true");
		}

		/// <summary>
		/// Get the setting for this key. If not found, return the default value.
		/// An empty string is returned if there is no default value.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string GetAppSetting(string key)
		{
			return GetAppSetting(key, defaultStringValue);
		}

		/// <summary>
		/// Get the IRS connection string
		/// </summary>
		/// <returns></returns>
		public static string GetIRSConnectionString()
		{
			return GetAppSetting("IRSConnectionString", "");
		}

		/// <summary>
		/// Get the SDM connection string
		/// </summary>
		/// <returns></returns>
		public static string GetSDMConnectionString()
		{
			return GetAppSetting("SDMConnectionString", "");
		}

		/// <summary>
		/// Get the SDM filter value for OS containing
		/// </summary>
		/// <returns></returns>
		public static string GetSDMExcludedOSFilter()
		{
			return GetAppSetting("SDMExcludedOSFilter", "");
		}

		/// <summary>
		/// Return the maximum time to wait on a DB operation before canceling the operation. Value is in seconds.
		/// </summary>
		/// <returns></returns>
		public static int GetDBOperationMaxWaitSeconds()
		{
			int nRetVal = 60;

			string sVal = GetAppSetting("databaseOperationTimeout", "");
			// TryParse sets nRetVal to 0 on failure, so the 60 second fallback has to be returned
			// explicitly; an empty or non-numeric setting gives 60.
			if (!Int32.TryParse(sVal, out nRetVal))
				return 60;

			return nRetVal;
		}

		/// <summary>
		/// Get the maximum time to wait in minutes for a Softpaq download.
		/// If the download takes longer then we abort the download and go on.
		/// </summary>
		/// <returns></returns>
		public static string GetSPMaxDownloadWaitTime()
		{
			// Returned as raw text; an empty string means the setting is absent and the caller
			// must parse and pick its own limit.
			return GetAppSetting("maxSPDownloadWaitTime", "");
		}

		/// <summary>
		/// Get the maximum time to wait in minutes for extract to finish.
		/// If the extract takes longer then we abort the extract and go on.
		/// </summary>
		/// <returns></returns>
		public static string GetSPMaxExtractWaitTime()
		{
			return GetAppSetting("maxSPExtractWaitTime", "");
		}

		/// <summary>
		/// Get the minimum bytes per second for download rate to consider the download too slow.
		/// If the download rate drops below this, abort the download and go on.
		/// </summary>
		/// <returns></returns>
		public static string GetMinDownloadRate()
		{
			return GetAppSetting("minDownloadRate", "");
		}

		/// <summary>
		/// Get the minimum bytes per second for extract rate to consider the extract too slow.
		/// If the extract rate drops below this, abort extract and go on
		/// </summary>
		/// <returns></returns>
		public static string GetMinExtractRate()
		{
			return GetAppSetting("minExtractRate", "");
		}		

		/// <summary>
		/// Get list of IP Addresses/URLs for FTP servers we don't want to use for downloads.
		/// </summary>
		/// <returns></returns>
		public static string GetBadFtpServerIPList()
		{
			return GetAppSetting("badFtpServerIPList", "");
		}

		/// <summary>
		/// Get list of IP Addresses/URLs for FTP servers we only use again if local Softpaq cache is empty.
		/// </summary>
		/// <returns></returns>
		public static string GetRetryFtpServerList()
		{
			return GetAppSetting("retryFtpServerList", "");
		}

		/// <summary>
		/// Gets the specified app setting.
		/// If the setting is not found the default value is returned.
		/// If no default value, then an empty string is returned.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="defaultVal"></param>
		/// <returns></returns>
		public static string GetAppSetting(string key, string defaultVal)
		{
			NameValueCollection appSettings = ConfigurationManager.AppSettings;
			string[] arrResults = appSettings.GetValues(key);

			// GetValues returns null when the key is absent, so a missing setting falls back to
			// the default rather than failing.
			if (arrResults == null)
				return defaultVal;

			// For a key listed more than once only the first value is used.
			if (arrResults.Length > 0)
				return arrResults[0];

			return defaultVal;
		}

		/// <summary>
		/// Get the configFile setting with the given section and key.
		/// If not found an empty string is returned.
		/// Note: For a section with single key it returns the value from first index.
		/// For a section with multiple keys with the same name it returns the value from default key.
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static string GetConfigValue(string section, string key)
		{
			try
			{
				// The cast assumes the section is declared with a handler that yields a
				// NameValueCollection; any other section type throws and lands in the catch, which
				// returns an empty string.
				NameValueCollection appSettings = (NameValueCollection)System.Configuration.ConfigurationManager.GetSection(section);
				if (appSettings == null)
					return defaultStringValue;
				
				// For a section with single key- it returns the value from first index
				string[] arrResults = appSettings.GetValues(key);
				// The exact key wins; only when it is absent is the "default" entry of the same
				// section used.
				if (arrResults != null && arrResults.Length > 0)
					return arrResults[0];

				// For a section with multiple keys with the same name- it returns the value from default key 
				arrResults = appSettings.GetValues("default");
				if (arrResults == null)
					return defaultStringValue;

				if (arrResults.Length > 0)
					return arrResults[0];

				return defaultStringValue;
			}
			catch (Exception err)
			{
				// Errors are written to the console and swallowed, so callers cannot tell a
				// failure from an unmapped value.
				Console.WriteLine("GetConfigValue:Unexpected error {0}", err.Message);
				return defaultStringValue;
			}
		}

		/// <summary>
		/// Maps the MSRC severity to the SMS severity
		/// </summary>
		/// <param name="severity"></param>
		/// <returns></returns>
		public static string MapSeverity(string severity)
		{
			// The incoming severity is the lookup key; with no match and no "default" entry the
			// result is an empty string, not the input.
			return GetConfigValue("smsMappings/msrcSeverity", severity);
		}

		/// <summary>
		/// Maps SPM update classification to the SMS update classification
		/// </summary>
		/// <param name="classification"></param>
		/// <returns></returns>
		public static string MapUpdateClassification(string classification)
		{
			return GetConfigValue("smsMappings/updateClassification", classification);
		}

		/// <summary>
		/// Maps the SPM product category to SMS product category
		/// </summary>
		/// <param name="category"></param>
		/// <returns></returns>
		public static string MapProductCategory(string category)
		{
			return GetConfigValue("smsMappings/productCategory", category);
		}

		/// <summary>
		/// Maps the SPM installation impact to SMS installation impact
		/// </summary>
		/// <param name="category"></param>
		/// <returns></returns>
		public static string MapInstallationImpact(string category)
		{
			return GetConfigValue("smsMappings/installationImpact", category);
		}

		/// <summary>
		/// Get the WindowsVersionNumber section for the give OS
		/// Side Effect: Only majorVersion, minorVersion and processorArchitecture have a value
		/// </summary>
		/// <param name="OS"> Windows Vista since the String name contain space we need to replace space with "_"</param>
		/// <returns></returns>
		public static void GetWindowsVersionNumber(string OS, out string majorVersion, out string minorVersion, out string processorArchitecture)
		{
			// All outputs start empty so callers get empty strings when the section is missing or
			// reading it fails.
			majorVersion = minorVersion = processorArchitecture = string.Empty;

			// A windows version always has a string name
			if (OS.Trim().Length == 0)
				return;

			
			try
			{
				// OS is joined to the section path as given, so it must match the section name
				// exactly, with spaces replaced by "_" as the parameter note says.
				Hashtable appSettings = (Hashtable) ConfigurationManager.GetSection("windowVersion/"+OS);
				if (appSettings != null)
				{
					// A missing entry makes the indexer return null and ToString throw; the catch
					// then leaves the values set so far and empties the rest.
					majorVersion = appSettings["majorVersion"].ToString();
					minorVersion = appSettings["minorVersion"].ToString();
					processorArchitecture = appSettings["processorArchitecture"].ToString();
				}
				
			}
			catch (Exception err)
			{
				Console.WriteLine("GetWindowsVersionNumber:Unexpected error {0} (OS='{1}')", err.Message, OS);
			}
		}

		/// <summary>
		/// Get all the email addresses.
		/// </summary>
		/// <param name="fromEmail"></param>
		/// <param name="toEmail"></param>
		/// <param name="ccEmail"></param>
		/// <param name="bccEmail"></param>
		/// <param name="supportEmail"></param>
		public static void GetEmailAddress(out string fromEmail, out string toEmail, out string ccEmail, out string bccEmail, 
													out string supportEmail)
		{
			string defaultEmail = "deployment.contact@hp.example";

			// fromEmail is mandatory, so supply a default value.
			fromEmail = GetAppSetting("fromEmail", defaultEmail);

			// if no toEmail value, set to default value.
			toEmail = GetAppSetting("toEmail", defaultEmail);

			ccEmail = GetAppSetting("ccEmail", "");
			bccEmail = GetAppSetting("bccEmail", "");

			// if no supportEmail value, just set it to the default value.
			supportEmail = GetAppSetting("supportEmail", defaultEmail);
		}

		/// <summary>
		/// Get the SMTP server.
		/// </summary>
		/// <returns></returns>
		public static string GetSmtpServer()
		{
			return GetAppSetting("smtpServer", "");
		}

		/// <summary>
		/// Get the date increment we need to ADD to the Softpaq CreationDate.
		/// </summary>
		/// <returns></returns>
		public static int GetCreationDateIncrement()
		{
			string strValue = GetAppSetting("CreationDateIncrement", "0");
			int addValue = 0;
			// A missing or non-numeric setting gives 0, meaning no change to the CreationDate;
			// negative values parse and are returned as they are.
			if (Int32.TryParse(strValue, out addValue))
				return addValue;

			return 0;
		}

		/// <summary>
		/// Get the Flash Check Version.
		/// </summary>
		/// <returns></returns>
		public static string GetFlashVersionCheck()
		{
			return GetAppSetting("flashVersionCheck", "4.1.1.1");
		}
	}
}
