/*
 * Reads a package description file laid out as an INI file, using Win32 profile calls through
 * WIN32Wrapper to return titles, descriptions, versions, system IDs and names, devices,
 * dependencies, return codes and the silent install command. When the object is built, a file
 * whose byte-order mark marks it as UTF-8 is moved aside under a ".original." name and rewritten
 * as UTF-16, and all later reads use the rewritten file. Nothing parsed is cached, so every getter
 * goes back to the file through the stored path. Most getters read a whole section into a buffer
 * that doubles until the section fits, split it on NUL characters, then split each entry at its
 * first '='. Other members derive the executable beside the file, hash and size it, build a
 * download address and a GUID from an "sp" number, and map folder placeholders in paths to CSIDL
 * values.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace IXVEVO.Client.Common
{
    /// <summary>
    /// The only state is the file path and an optional log path, both set by a constructor, so one
    /// instance can be read any number of times in any order, and each call sees the file as it is
    /// on disk at that moment.
    /// </summary>
    public class CvaFile
    {
        /// <summary>
        /// Starting size of the section buffers, which grow by doubling. It is also the fixed size
        /// for single-value reads such as GetCVAValue, Languages and the version readers, which
        /// make one call and do not grow.
        /// </summary>
        const int INITIAL_BUFFER_SIZE = 1024;

        public const string ExeFileExtension = ".exe";
        public const string HtmlFileExtension = ".html";
        public const string CvaFileExtension = ".cva";

        /// <summary>
        /// Path exactly as passed to the constructor. Every profile read, the executable path and
        /// the "sp" number derived elsewhere all start from this string.
        /// </summary>
        private string strCVAFileName;
        /// <summary>
        /// Stays empty unless the two-argument constructor sets it.
        /// </summary>
        private string logFileSpec = "";

        /// <summary>
        /// The conversion runs right away, so building the object can move and rewrite the file on
        /// disk before any getter is called. A missing file is left alone and later reads return
        /// empty results.
        /// </summary>
        public CvaFile(string cvaFilename)
        {
            strCVAFileName = cvaFilename;
            SaveCVAFileAsUnicodeIfUTF8(strCVAFileName);
        }

        /// <summary>
        /// Same as the one-argument constructor, but also keeps the given log path.
        /// </summary>
        public CvaFile(string cvaFilename, string logFile)
        {
            strCVAFileName = cvaFilename;
            logFileSpec = logFile;
            SaveCVAFileAsUnicodeIfUTF8(strCVAFileName);
        }

        /// <summary>
        /// Reads the whole file as text, and only when a UTF-8 byte-order mark was found does it
        /// move the original to the ".original." name and write the same text back under the first
        /// name as UTF-16. A file with no mark, or with a UTF-16 mark, is not touched.
        /// </summary>
        private void SaveCVAFileAsUnicodeIfUTF8(string fileSpec)
        {
            if (!System.IO.File.Exists(fileSpec))
                return;

            Encoding encodingFound = Encoding.ASCII;
            String allText = String.Empty;
            try
            {
                // StreamReader detects a byte-order mark. CurrentEncoding becomes UTF-8 only after
                // a read that found a UTF-8 mark, so the encoding is taken after ReadToEnd; a file
                // with no mark stays ASCII and is left alone.
                using (StreamReader sr = new StreamReader(fileSpec, Encoding.ASCII))
                {
                    allText = sr.ReadToEnd();
                    encodingFound = sr.CurrentEncoding;
                    sr.Close();
                }

                if (encodingFound.Equals(Encoding.UTF8))
                {
                    // Save the original file
                    string tempFileName = GetOriginalCVAFileSpec(fileSpec);
                    // The move comes before the write, so the original bytes survive under the new
                    // name. If a file with the ".original." name already exists, Move throws, the
                    // catch below logs it, and the UTF-8 file stays as it is.
                    System.IO.File.Move(fileSpec, tempFileName);

                    // Save the copy as unicode file
                    using (StreamWriter writer = new StreamWriter(fileSpec, false, Encoding.Unicode))
                    {
                        // A StreamWriter built with Encoding.Unicode writes the UTF-16
                        // little-endian byte-order mark at the start of a new file, so later
                        // readers can tell what the encoding is.
                        writer.Write(allText);
                        writer.Close();
                    }

                }
            }
            catch (Exception ex)
            {
                // Any error during detection, move or rewrite only reaches the console, and the
                // constructor still finishes.
                System.Console.WriteLine("CVAFile.SaveCVAFileAsUnicodeIfUTF8:Unexpected exception: {0}, file={1}", ex.Message, fileSpec);
            }
        } // SaveCVAFileAsUnicodeIfUTF8

        /// <summary>
        /// Both the converter and GetCvaFileCreationTimeUtc build the name here, so the two agree
        /// on where the moved original lives.
        /// </summary>
        private string GetOriginalCVAFileSpec(string fileSpec)
        {
            // Every dot in the file name gets ".original." inserted, not only the one before the
            // extension. For example, C:\sp\sp123.cva becomes C:\sp\sp123.original.cva. Folder
            // names are left as they are.
            return Path.Combine(Path.GetDirectoryName(fileSpec), Path.GetFileName(fileSpec).Replace(".", ".original."));
        }

        /// <summary>
        /// After a conversion the file at the stored path is newly written, so its creation time is
        /// the conversion time. The last write time of the moved original is returned instead
        /// whenever that copy exists.
        /// </summary>
        public DateTime GetCvaFileCreationTimeUtc()
        {
            var originalFileSpec = GetOriginalCVAFileSpec(strCVAFileName);
            if(File.Exists(originalFileSpec))
                return File.GetLastWriteTimeUtc(originalFileSpec);

            return File.GetCreationTimeUtc(strCVAFileName);
        } // GetCvaFileCreationTimeUtc


        /// <summary>
        /// Checks to see if Softpaq is System Software Manager (SSM) compliant
        /// </summary>
        /// <remarks>
        /// Reads Private_SSMCompliant from the [Private] section, falling back to SSMSupported in the [Softpaq] section.
        /// </remarks>
        public bool IsSsmCompliant()
        {
            // Defaults to false. Every parse error is caught below, so the method never throws.
            bool valueOut = false;
            string value = "";

            try
            {
                value = GetCVAValue("Private", "Private_SSMCompliant").Trim();
                if (value.Length > 0)
                {
                    // Examples: "yes" or "YES" gives true, "2" gives true, "0" gives false, and
                    // "No" makes Int32.Parse throw, which is logged and leaves false.
                    if (value.ToUpper().CompareTo("YES") == 0)
                        valueOut = true;
                    else if (Int32.Parse(value) > 0)
                        valueOut = true;
                }
                else
                {
                    // Used only when the [Private] value is empty or missing. Here only "YES", in
                    // any case, gives true, and numbers are not accepted.
                    value = GetCVAValue("Softpaq", "SSMSupported").Trim();
                    if (value.ToUpper().CompareTo("YES") == 0)
                        valueOut = true;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.IsSsmCompliant:Unexpected exception: {0}, Private_SSMCompliant={1}", ex.Message, value);
            }

            return valueOut;
        }

        /// <value>Filespec of the CVA file</value>
        /// <returns>Returns the full file specification (path and file name) of the CVA file</returns>
        public string GetFilespec()
        {
            return strCVAFileName;
        }

        /// <value>Filespec of the CVA file</value>
        /// <returns>Returns the file name (no path) and no extension (such as .CVA)</returns>
        public string GetFilenameBase()
        {
            string filename;

            // When the path has no backslash or slash, LastIndexOfAny gives -1 and the whole string is kept. A
            // name without a dot makes the second Substring throw.
            filename = strCVAFileName.Substring(strCVAFileName.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            // The last dot is used, so "C:\sp\sp123.v2.cva" gives "sp123.v2".
            filename = filename.Substring(0, filename.LastIndexOf("."));

            return filename;
        }

        /// <value>Filespec of the CVA file</value>
        /// <returns>Returns the parent executable file name</returns>
        public string GetExeFilename()
        {
            string exeFilename;

            // For "C:\sp\sp123.cva" this is "sp123.exe", with no folder.
            exeFilename = GetFilenameBase() + ExeFileExtension;

            return exeFilename;
        }

        /// <value>Path to the CVA file</value>
        /// <returns>Returns the expected parent executable file name, including the path</returns>
        public string GetExeFilenameWithLocalPath()
        {
            // The lowercase copy is only used to find ".cva", so the path keeps its casing:
            // "C:\SP\SP123.CVA" gives "C:\SP\SP123.exe". A path with no ".cva" makes LastIndexOf
            // return -1, and Substring then throws to the caller, because nothing here catches it.
            return strCVAFileName.Substring(0, strCVAFileName.ToLower().LastIndexOf(CvaFileExtension)) + ExeFileExtension;
        }

        /// <remarks>
        /// Parses the [DetailFileInformation] section into a list of SigFileItems, one per entry,
        /// with the text before the first '=' as Key and the text after it as Value.
        /// </remarks>
        public List<SigFileItem> GetSignificantFiles()
        {
            // Only the part before the first '=' becomes the key. The rest of the entry, including
            // any further '=', is the value: "a.dll=ROM,x=y" gives Key "a.dll" and Value
            // "ROM,x=y".
            char[] charDelimitSigFileEntries = { '=' };
            String strKeyName;
            SigFileItem sigFileItem;
            List<SigFileItem> sigFilesList = new List<SigFileItem>();

            try
            {
                int CVAFileInfoBuffSize, CVAFileInfoSize;
                String strSection = "";
                String strValue;
                String temp = "";
                byte[] CVAFileInfoBuff = new byte[1];
                String strRet;

                strSection = "DetailFileInformation";   // This is where our records are.
                CVAFileInfoBuffSize = CVAFileInfoSize = INITIAL_BUFFER_SIZE;
                // Buffer growth loop. After each call the size is doubled first, so the check
                // compares the result with the size just used, minus two. On the first pass, with
                // 1024 bytes, a result of 1022 or more counts as a full buffer and the read
                // repeats with 2048. A result of zero, for a missing or empty section, ends the
                // loop at once.
                while ((CVAFileInfoSize != 0) && (CVAFileInfoSize >= (CVAFileInfoBuffSize / 2 - 2)))
                {
                    CVAFileInfoBuff = new byte[CVAFileInfoBuffSize];
                    CVAFileInfoSize = WIN32Wrapper.GetPrivateProfileSection(strSection,
                CVAFileInfoBuff,
                      CVAFileInfoBuffSize,
                         strCVAFileName);
                    CVAFileInfoBuffSize = CVAFileInfoBuffSize * 2;
                }

                // Only the bytes the call reported are decoded. The section comes back as entries
                // separated by NUL characters, so the text is a NUL-separated list.
                strRet = System.Text.Encoding.ASCII.GetString(CVAFileInfoBuff, 0, CVAFileInfoSize);

                int i = 0;
                // Each GetToken call splits the whole text again and takes one entry by index. The
                // loop stops at the first empty entry, which is also where the list ends.
                strValue = GetToken(strRet, new Char[] { (char)0 }, i);
                while (strValue.Length > 0)
                {
                    strKeyName = GetToken(strValue, charDelimitSigFileEntries, 0);
                    // An entry with no '=' has a key as long as the whole entry, so this Substring
                    // throws. The catch then returns the items gathered before that entry.
                    temp = strValue.Substring(strKeyName.Length + 1);
                    // The local is filled field by field without new, which the language allows
                    // only for a struct. So each Add stores its own copy, and reusing the one
                    // local does not change items already in the list.
                    sigFileItem.Key = strKeyName;
                    sigFileItem.Value = temp;
                    sigFilesList.Add(sigFileItem);
                    strValue = GetToken(strRet, new Char[] { (char)0 }, ++i);
                }

            }

            catch (Exception ex)
            {
                // Errors end the scan and only the items read so far are returned. The list is
                // never null.
                System.Console.WriteLine("CVAFile.GetSignificantFiles:Unexpected exception: {0}", ex.Message);
            }

            return sigFilesList;
        }

        // BackGround String.Split Helper Function

        private static string GetToken(string strText, char[] delimiter, int intIndex)
        {
            // Splits on every call and returns "" for an index past the last piece. Callers use
            // that "" as their end marker, so an empty entry in the middle of a list also ends
            // their loop.
            string tokenRet = "";
            string[] tokenArray = strText.Split(delimiter);
            if (tokenArray.GetUpperBound(0) >= intIndex)
            {
                tokenRet = tokenArray[intIndex];
            }
            return tokenRet;
        }

        public string GetTitle(string language)
        {
            String valueOut = "";
            Hashtable titles = GetTitles();
            // GetTitles stores lowercase keys, so the language must be passed in lowercase: "us"
            // finds a title and "US" gets an empty string.
            if (titles.ContainsKey(language))
            {
                valueOut = titles[language].ToString();
            }
            else
            {
                valueOut = string.Empty;
            }
            return valueOut;
        }

        public Hashtable GetTitles()
        {
            //Chop up the respective parts of the sections including sections and keys
            char[] charDelimitValue = { '=' };

            //Get all the titles from the file
            int valueSectionBuffSize, valueSectionSize;
            string strSection;
            Hashtable valueHashOut = new Hashtable();
            String value;
            string langCode, temp = "";
            byte[] valueSectionBuff = new byte[1];
            String ret;

            try
            {
                // Get the title for all languages from the CVA file.

                strSection = "Software Title";
                valueSectionBuffSize = valueSectionSize = INITIAL_BUFFER_SIZE;
                while ((valueSectionSize != 0) && (valueSectionSize >=
                    (valueSectionBuffSize / 2 - 2)))
                {
                    valueSectionBuff = new byte[valueSectionBuffSize];
                    valueSectionSize = WIN32Wrapper.GetPrivateProfileSection(strSection,
                      valueSectionBuff, valueSectionBuffSize, strCVAFileName);
                    valueSectionBuffSize = valueSectionBuffSize * 2;
                }

                // ISO-8859-1 maps each byte to exactly one character, so the title bytes can be
                // recovered unchanged before decoding them with the code page of their language.
                ret = System.Text.Encoding.GetEncoding("iso-8859-1").GetString(valueSectionBuff, 0,
                    valueSectionSize);

                int i = 0;
                value = GetToken(ret, new Char[] { (char)0 }, i);
                while (value.Length > 0)
                {
                    langCode = GetToken(value, charDelimitValue, 0);
                    temp = value.Substring(langCode.Length + 1);
                    if (temp.Length > 0)
                    {
                        // Turns the title back into its raw bytes, which are then decoded with the
                        // code page picked for the language code on the left of '='.
                        byte[] titleBytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(temp);
                        temp = GetLocalizedASCIIString(langCode, titleBytes, titleBytes.Length);
                        // Keys are lowercased, and a later line with the same language code
                        // replaces an earlier one. A line with an empty title is not stored.
                        valueHashOut[langCode.ToLower()] = temp;
                    }
                    value = GetToken(ret, new Char[] { (char)0 }, ++i);
                }

            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetTitles:Unexpected exception: {0}", ex.Message);
            }

            return valueHashOut;
        }

        public string GetVersion()
        {
            // Version, Revision and Pass from [General], joined as Version + "." + Revision +
            // Pass. For Version "1.2", Revision "A" and Pass "3" this gives "1.2.A3".
            return GetVersionInternal(false);
        }

        public string GetVersionStandardStyle()
        {
            // Same three values, but with a dot before Pass as well: "1.2.A.3" for the example
            // above.
            return GetVersionInternal(true);
        }

        public string GetVersionWithoutRevisionPass()
        {
            // Returns only [General] Version, or "" when it is missing. The value is read once
            // into the fixed 1024-byte buffer.
            int valueBuffSize = INITIAL_BUFFER_SIZE;
            int valueRet = 0;
            byte[] valueBuff = new byte[valueBuffSize];
            string value = "";

            try
            {
                valueRet = WIN32Wrapper.GetPrivateProfileString("General",
                  "Version", "",
                  valueBuff, valueBuffSize, strCVAFileName);
                value = System.Text.Encoding.ASCII.GetString(valueBuff, 0, valueRet);
            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetVersion:Unexpected exception: {0}", ex.Message);
            }

            return value;
        }

        /// <summary>
        /// The delimiter goes only between Revision and Pass, while Version and Revision are always
        /// joined by a dot. Missing keys read as "", so a file with only Version "1.2" gives "1.2."
        /// or "1.2.." in the two styles.
        /// </summary>
        private string GetVersionInternal(bool standardStyle)
        {
            string delimiter = "";
            if (standardStyle)
            {
                delimiter = ".";
            }

            //Get all the versions from the file
            int valueBuffSize = INITIAL_BUFFER_SIZE;
            int valueRet = 0;
            byte[] valueBuff = new byte[valueBuffSize];
            string value = "";

            try
            {
                valueRet = WIN32Wrapper.GetPrivateProfileString("General",
                  "Version", "",
                  valueBuff, valueBuffSize, strCVAFileName);
                // The same buffer is reused for all three reads. Only the byte count each call
                // returns is decoded, so text left over from an earlier value never appears.
                value = System.Text.Encoding.ASCII.GetString(valueBuff, 0, valueRet);

                valueRet = WIN32Wrapper.GetPrivateProfileString("General",
                  "Revision", "",
                  valueBuff, valueBuffSize, strCVAFileName);
                value = value + "." + System.Text.Encoding.ASCII.GetString(valueBuff, 0, valueRet);

                valueRet = WIN32Wrapper.GetPrivateProfileString("General",
                  "Pass", "",
                  valueBuff, valueBuffSize, strCVAFileName);
                value = value + delimiter + System.Text.Encoding.ASCII.GetString(valueBuff, 0, valueRet);
            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetVersion:Unexpected exception: {0}", ex.Message);
            }


            return value;
        }

        public string GetVendorVersion()
        {
            return GetCVAValue("General", "VendorVersion");
        }

        public string GetVendorName()
        {
            return GetCVAValue("General", "VendorName");
        }

        public string GetDescription(string language)
        {
            // The key lookup depends on case, and GetDescriptions stores lowercase codes, so pass
            // the language code in lowercase.
            Hashtable desc = GetDescriptions();
            if (desc.ContainsKey(language))
            {
                return desc[language].ToString();
            }
            return string.Empty;
        }

        public Hashtable GetDescriptions()
        {
            //Chop up the respective parts of the sections including sections and keys
            char[] charDelimitValue = { '=' };

            //Get all the descriptions from the file
            int CVAFileDescBuffSize, CVAFileDescSize;
            string CVAFileDesc;
            int i, j;
            string strToken, strIndivToken;
            Hashtable valueHashOut = new Hashtable();
            byte[] CVAFileDescBuff = { };
            string reqLanCode;

            try
            {
                // Get the description for all languages from the CVA file.

                CVAFileDescBuffSize = CVAFileDescSize = INITIAL_BUFFER_SIZE;
                while ((CVAFileDescSize != 0) && (CVAFileDescSize >=
                          (CVAFileDescBuffSize / 2 - 2)))
                {
                    CVAFileDescBuff = new byte[CVAFileDescBuffSize];
                    // First reads the names of every section in the file into the same
                    // NUL-separated form, using the same doubling loop.
                    CVAFileDescSize = WIN32Wrapper.GetPrivateProfileSectionNames(CVAFileDescBuff,
                          CVAFileDescBuffSize, strCVAFileName);
                    CVAFileDescBuffSize = CVAFileDescBuffSize * 2;
                }

                CVAFileDesc = System.Text.Encoding.ASCII.GetString(CVAFileDescBuff, 0, CVAFileDescSize);

                i = 0;
                strToken = GetToken(CVAFileDesc, new Char[] { (char)0 }, i);
                while (strToken.Length > 0)
                {
                    // A section is taken only when ".Software Description" begins at index 2, that
                    // is, after a two-character language code as in "US.Software Description". Any
                    // other position, including a longer prefix, skips it.
                    if (strToken.IndexOf(".Software Description") == 2)
                    {
                        // The size variables are reset before reading this section. The list of
                        // section names was already turned into a string, so reusing the buffer
                        // does not disturb the outer loop.
                        CVAFileDescBuffSize = CVAFileDescSize = INITIAL_BUFFER_SIZE;
                        while ((CVAFileDescSize != 0) && (CVAFileDescSize >=
                            (CVAFileDescBuffSize / 2 - 2)))
                        {
                            CVAFileDescBuff = new byte[CVAFileDescBuffSize];
                            CVAFileDescSize = WIN32Wrapper.GetPrivateProfileSection(strToken,
                              CVAFileDescBuff, CVAFileDescBuffSize, strCVAFileName);
                            CVAFileDescBuffSize = CVAFileDescBuffSize * 2;
                        }

                        // The two characters before ".Software Description" serve both as the
                        // code-page selector and, lowercased, as the key.
                        reqLanCode = strToken.Substring(0, 2);

                        // Here the raw section bytes are decoded straight away with the code page
                        // of the language, and each line is kept whole, '=' included.
                        string localizedDesc = GetLocalizedASCIIString(reqLanCode,
                               CVAFileDescBuff, CVAFileDescSize);

                        string descValue = "";
                        j = 0;
                        strIndivToken = GetToken(localizedDesc, new Char[] { (char)0 }, j);
                        while (strIndivToken.Length > 0)
                        {
                            // Lines are trimmed and joined with single spaces, so lines "First
                            // line" and "  second" become "First line second" after the final
                            // Trim.
                            descValue = descValue + " " + strIndivToken.Trim();
                            strIndivToken = GetToken(localizedDesc, new Char[] { (char)0 }, ++j);
                        }

                        descValue = descValue.Trim();
                        if (descValue.Length > 0)
                        {
                            // A language whose lines are all blank is not stored. A second section
                            // with the same code replaces the first.
                            valueHashOut[reqLanCode.ToLower()] = descValue;
                        }
                    }

                    strToken = GetToken(CVAFileDesc, new Char[] { (char)0 }, ++i);
                }

            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetDescription:Unexpected exception: {0}", ex.Message);
            }

            return valueHashOut;
        }


        public Hashtable GetSysIds()
        {
            //Chop up the respective parts of the sections including sections and keys
            char[] charDelimitValue = { '=' };

            int CVAFileSysIdBuffSize = 0, CVAFileSysIdSize;
            string strSection;
            Hashtable valueHashOut = new Hashtable();
            String value;
            string propToken, temp = "";
            byte[] CVAFileSysIdBuff = new byte[1];
            String strRet;

            try
            {
                // Get the system IDs from the CVA file.

                strSection = "System Information";
                CVAFileSysIdBuffSize = CVAFileSysIdSize = INITIAL_BUFFER_SIZE;
                while ((CVAFileSysIdSize != 0) && (CVAFileSysIdSize >=
                    (CVAFileSysIdBuffSize / 2 - 2)))
                {
                    CVAFileSysIdBuff = new byte[CVAFileSysIdBuffSize];
                    CVAFileSysIdSize = WIN32Wrapper.GetPrivateProfileSection(strSection,
                      CVAFileSysIdBuff, CVAFileSysIdBuffSize, strCVAFileName);
                    CVAFileSysIdBuffSize = CVAFileSysIdBuffSize * 2;
                }

                strRet = System.Text.Encoding.ASCII.GetString(CVAFileSysIdBuff, 0,
                    CVAFileSysIdSize);

                int i = 0;
                value = GetToken(strRet, new Char[] { (char)0 }, i);
                while (value.Length > 0)
                {
                    propToken = GetToken(value, charDelimitValue, 0);
                    temp = value.Substring(propToken.Length + 1);
                    // Only keys starting with "sysid", in any case, are kept. The key keeps the
                    // casing from the file, and the value is the text after the first '='.
                    if (propToken.ToLower().StartsWith("sysid"))
                    {
                        valueHashOut[propToken] = temp;
                    }
                    value = GetToken(strRet, new Char[] { (char)0 }, ++i);
                }

            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetSysIds:Unexpected exception: {0}", ex.Message);
            }

            return valueHashOut;
        }

        public List<string> GetSysNames()
        {
            //Chop up the respective parts of the sections including sections and keys
            char[] charDelimitValue = { '=' };
            char[] charDelimit = { ',' };

            int CVAFileSysNameBuffSize = 0;
            int nSize;
            string sectionName;
            String value;
            string propToken, temp = "";
            byte[] CVAFileSysNameBuff = new byte[1];
            String strRet;
            List<string> sysNameList = new List<string> ();

            try
            {
                sectionName = "System Information";
                CVAFileSysNameBuffSize = nSize = INITIAL_BUFFER_SIZE;
                while ((nSize != 0) && (nSize >=
                    (CVAFileSysNameBuffSize / 2 - 2)))
                {
                    CVAFileSysNameBuff = new byte[CVAFileSysNameBuffSize];
                    nSize = WIN32Wrapper.GetPrivateProfileSection(sectionName,
                      CVAFileSysNameBuff, CVAFileSysNameBuffSize, strCVAFileName);
                    CVAFileSysNameBuffSize = CVAFileSysNameBuffSize * 2;
                }

                strRet = System.Text.Encoding.ASCII.GetString(CVAFileSysNameBuff,
                    0, nSize);

                int i = 0;
                propToken = GetToken(strRet, new Char[] { (char)0 }, i);
                while (propToken.Length > 0)
                {
                    string key = GetToken(propToken, charDelimitValue, 0);
                    temp = propToken.Substring(key.Length + 1);
                    if (key.ToLower().StartsWith("sysname"))
                    {
                        // Each matching value can hold several names split by commas. The pieces
                        // are not trimmed, so " X" and "X" count as different names.
                        string[] sysname_array = temp.Split(charDelimit);
                        for (int j = 0; j < sysname_array.Length; j++)
                        {
                            string sysName = sysname_array[j];
                            // A name is added only if no name equal to it, ignoring case, is
                            // already in the list. So the first spelling is kept and the order
                            // follows first appearance, across all sysname keys.
                            if (sysNameList.Find(
                                delegate (String x)
                                {
                                    return x.ToString().Equals(sysName, StringComparison.OrdinalIgnoreCase);
                                }
                                ) == null)
                                sysNameList.Add(sysName);
                        }
                    }

                    propToken = GetToken(strRet, new Char[] { (char)0 }, ++i);
                }

            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetSysIds:Unexpected exception: {0}", ex.Message);
            }

            return sysNameList;
        }

        public Hashtable OperatingSystems()
        {
            //Chop up the respective parts of the sections including sections and keys
            char[] charDelimitValue = { '=' };

            int CVAFileOSBuffSize = 0, CVAFileOSSize;
            string strSection;
            Hashtable valueHashOut = new Hashtable();
            String value;
            string langCode, temp = "";
            byte[] CVAFileOSBuff = new byte[1];
            String strRet;

            try
            {
                // Get the operating systems from the CVA file.

                strSection = "Operating Systems";
                CVAFileOSBuffSize = CVAFileOSSize = INITIAL_BUFFER_SIZE;
                while ((CVAFileOSSize != 0) && (CVAFileOSSize >=
                    (CVAFileOSBuffSize / 2 - 2)))
                {
                    CVAFileOSBuff = new byte[CVAFileOSBuffSize];
                    CVAFileOSSize = WIN32Wrapper.GetPrivateProfileSection(strSection,
                      CVAFileOSBuff, CVAFileOSBuffSize, strCVAFileName);
                    CVAFileOSBuffSize = CVAFileOSBuffSize * 2;
                }

                strRet = System.Text.Encoding.ASCII.GetString(CVAFileOSBuff, 0,
                    CVAFileOSSize);

                int i = 0;
                value = GetToken(strRet, new Char[] { (char)0 }, i);
                while (value.Length > 0)
                {
                    langCode = GetToken(value, charDelimitValue, 0);
                    temp = value.Substring(langCode.Length + 1);
                    // Every entry of the section is kept, whatever its key. A Hashtable compares
                    // keys by case, and a repeated key keeps its last value.
                    valueHashOut[langCode] = temp;
                    value = GetToken(strRet, new Char[] { (char)0 }, ++i);
                }

            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.OperatingSystems:Unexpected exception: {0}", ex.Message);
            }

            return valueHashOut;
        }

        public string[] Languages()
        {
            int valueBuffSize = INITIAL_BUFFER_SIZE;
            int valueRet = 0;
            byte[] valueBuff = new byte[valueBuffSize];
            // Starts as one empty string, so a missing or empty key returns {""} and never an
            // empty array.
            string[] value = new string[1] { "" };
            string valueStr = "";

            try
            {
                valueRet = WIN32Wrapper.GetPrivateProfileString("SupportedLanguages",
              "Languages", "",
              valueBuff, valueBuffSize, strCVAFileName);
                if (valueRet == 0)
                    return value;

                valueStr = System.Text.Encoding.ASCII.GetString(valueBuff, 0, valueRet);

                char[] charDelimitValue = { ',' };
                // The pieces are not trimmed: "US, DE" gives "US" and " DE".
                value = valueStr.Split(charDelimitValue);
            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.Languages:Unexpected exception: {0}", ex.Message);
            }

            return value;
        }

        public string[] GetDevices()
        {
            //Chop up the respective parts of the sections including sections and keys
            char[] charDelimitValue = { '=' };

            int CVAFileDevicesBuffSize = 0, CVAFileDevicesSize = 0;
            string strSection;
            string strKeyName = "";
            String value;
            byte[] CVAFileDevicesBuff = new byte[1];
            String strRet;
            string[] deviceOut = new string[0];

            try
            {
                // Get the device names from the CVA file.

                strSection = "Devices";
                CVAFileDevicesBuffSize = CVAFileDevicesSize = INITIAL_BUFFER_SIZE;
                while ((CVAFileDevicesSize != 0) && (CVAFileDevicesSize >=
                    (CVAFileDevicesBuffSize / 2 - 2)))
                {
                    CVAFileDevicesBuff = new byte[CVAFileDevicesBuffSize];
                    CVAFileDevicesSize = WIN32Wrapper.GetPrivateProfileSection(strSection,
                      CVAFileDevicesBuff, CVAFileDevicesBuffSize, strCVAFileName);
                    CVAFileDevicesBuffSize = CVAFileDevicesBuffSize * 2;
                }

                strRet = System.Text.Encoding.ASCII.GetString(CVAFileDevicesBuff, 0,
                    CVAFileDevicesSize);

                int i = 0;
                value = GetToken(strRet, new Char[] { (char)0 }, i);
                while (value.Length > 0)
                {
                    string[] sectionKey = (value).Split(new Char[] { '=' });
                    if (sectionKey.Length >= 1)
                    {
                        // The key is the text before the first '='. An entry that starts with '='
                        // gives an empty key and is skipped.
                        strKeyName = sectionKey[0];
                    }
                    if (strKeyName.Length > 0)
                    {
                        // The array is rebuilt one larger for each kept entry, with the slot given
                        // by the entry index i. An entry skipped for an empty key leaves that slot
                        // null once a later entry is added.
                        string[] newDeviceOut = new string[i + 1];
                        deviceOut.CopyTo(newDeviceOut, 0);
                        newDeviceOut[i] = strKeyName;
                        deviceOut = newDeviceOut;
                    }
                    value = GetToken(strRet, new Char[] { (char)0 }, ++i);
                }

            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetDevices:Unexpected exception: {0}", ex.Message);
            }

            return deviceOut;
        }

        public string GetSilentInstallCommand(bool trimValue, bool removeSurroundQuotes)
        {
            string installProgram;

            // Reads [Install Execution] SilentInstall through GetIniValue with trimming and
            // removal of surrounding quotes. A missing section or key gives "".
            installProgram = CvaFile.GetIniValue(strCVAFileName, "Install Execution", "SilentInstall", // default is ""
                  "", true, true);

            return installProgram;
        }

        public string GetSilentInstallProgramName()
        {
            int slashIndex = strCVAFileName.LastIndexOfAny(new char[] { '\\', '/' });
            slashIndex++;

            string executableName = strCVAFileName.Substring(slashIndex);
            // Drops the last three characters of the file name and appends "exe", then lowercases:
            // "C:\SP\SP123.CVA" gives "sp123.exe". This matches the extension only when it has
            // three characters.
            executableName = executableName.Substring(0, executableName.Length - 3) + ExeFileExtension.Substring(1);
            executableName = executableName.ToLower();

            return executableName;
        }

        // programName outputs the main program, if any
        // silentInstallLine outputs the original "Private_Install Execution" , if any
        // error is set to nonempty if there is a parsing error.
        // The return value is the final arguments to call the .exe.
        public string GetSilentInstallArguments(out string programName, out string silentInstallLine, out string error)
        {
            error = "";
            programName = "";
            String dirtyString = "";
            silentInstallLine = "";

            try
            {
                // An empty command returns "" and leaves programName empty and error empty.
                silentInstallLine = GetSilentInstallCommand(true, true);
                Console.WriteLine(string.Format("[GetSilentInstallArguments] silentInstallLine={0}, length={1}", silentInstallLine, silentInstallLine.Length));
                if (silentInstallLine.Length == 0)
                {
                    return dirtyString;
                }

                silentInstallLine = silentInstallLine.Trim();

                string s = silentInstallLine;

                // Parse out the next program name and trim it from the silent install line.
                if (s.Length > 0)
                {
                    // Quotes must pair up. An odd count sets error and returns "", with no program
                    // name.
                    int quoteCount = StringHelper.CountOccurrence(s, "\"");
                    if ((quoteCount % 2) == 1)
                    {
                        error = "Odd number of quotes in silent install command [" + silentInstallLine + "]";
                        return dirtyString;
                    }

                    // The following code block takes care of the case where the string
                    // starts with a quote.
                    if (s.StartsWith("\""))
                    {
                        string leftString = "";
                        int startPos = 0;
                        int currIndx = -1;
                        quoteCount = 1;
                        // Tries each space in turn as the end of the program name and accepts the
                        // first one with an even number of quotes to its left. For "\"C:\Program
                        // Files\setup.exe\" -s", the first space leaves one quote and is passed
                        // over, and the second gives the quoted path as programName and "-s" as
                        // the rest. If no such space exists, the whole line is the program name.
                        do
                        {
                            currIndx = s.IndexOf(" ", currIndx + 1);
                            if (currIndx < 0)
                            {
                                programName = s;
                                s = "";
                            }
                            else
                            {
                                leftString = s.Substring(startPos, currIndx);
                                quoteCount = StringHelper.CountOccurrence(leftString, "\"");
                                Console.WriteLine(string.Format("leftString={0}, numQuotes={1}", leftString, quoteCount));
                                if ((quoteCount % 2) == 0)
                                {
                                    programName = leftString;
                                    s = s.Substring(currIndx);
                                    // TrimStart with an empty array removes leading white space.
                                    s = s.TrimStart(new char[] { });
                                }
                            }
                        } while ((quoteCount % 2) == 1 && currIndx >= 0);
                    }
                    else if (s.IndexOf(" ") > 0) // no quote at head of silent install command
                    {
                        // Without a leading quote the program name ends at the first space:
                        // "setup.exe /s" gives "setup.exe" and leaves "/s".
                        programName = s.Substring(0, s.IndexOf(" ", 1));
                        if (s.Length > programName.Length)
                        {
                            s = s.Substring(programName.Length);
                            s = s.TrimStart(new char[] { });
                        }
                        else
                            s = "";
                    }
                    else
                    {
                        programName = s;
                        s = "";
                    }
                }

                if (programName.Length == 0)
                {
                    return "";
                }

                // Some softpaqs will name its program name the same as the softpaq itself.
                // For those, there's no need to wrap it inside createprocess()
                string programName_base = programName.Replace("\"", "").Trim().ToLower();
                // Quotes, spaces and case are removed, and the last extension is cut only when its
                // dot comes after index 1. So "\"Setup.EXE\"" becomes "setup" before the
                // comparison.
                if (programName_base.LastIndexOf(".") > 1)
                {
                    programName_base = programName_base.Substring(0, programName_base.LastIndexOf("."));
                }
                string strCvaName = GetSilentInstallProgramName();
                // The package's own base name, taken from the executable name derived from the
                // stored path, for example "sp123".
                string strCvaName_base = strCvaName.Substring(0, strCvaName.LastIndexOf(".")).ToLower();
                Console.WriteLine(string.Format("Is the program name the softpaq itself? programName_baseLowercase='{0}', strCvaName_baseLowercase='{1}'",
                    programName_base, strCvaName_base));

                // Only a bare name can match, since the package base name has no folder:
                // "sp123.exe -s" returns just "-s". Any other program, such as "setup.exe /s",
                // returns the prefix followed by the full trimmed silent install line.
                if (programName_base.Trim().Equals(strCvaName_base))
                {
                    dirtyString = s;
                }
                else
                {
                    // return the string with enough "dirt" to break the arguments apart.
                    dirtyString = "-s -e cmd.exe -a /c " + silentInstallLine;
                }
            }

            catch (Exception ex)
            {
                Console.WriteLine("CVAFile.GetSilentInstallArguments:Unexpected exception: {0}", ex.Message);
            }

            return dirtyString;
        }



        public static string GetIniValue(string strCVAFileName, string sectionName, string keyName,
                 string defaultValue, bool trimValue, bool removeSurroundQuotes)
        {
            // Starts from the default. If the key is not found, the default itself goes through
            // the trim and quote steps, and an empty result falls back to the untouched default.
            string valueOut = defaultValue;

            //Chop up the respective parts of the sections including sections and keys
            char[] charDelimitValue = { '=' };

            //Verify that the section exists in the file
            int retSizeTemp = 0;
            byte[] SPNameBuff = new byte[INITIAL_BUFFER_SIZE];
            int j = 0;
            string strKeyName = "";
            string strRet = "";
            string temp = "";

            try
            {
                // Unlike the section readers, this makes one read into a fixed 1024-byte buffer
                // and does not grow it. A zero result, for a missing or empty section, returns the
                // default.
                retSizeTemp = WIN32Wrapper.GetPrivateProfileSection(sectionName,
                          SPNameBuff, INITIAL_BUFFER_SIZE, strCVAFileName);
                if (retSizeTemp == 0)
                    return valueOut;

                string SPName = System.Text.Encoding.ASCII.GetString(SPNameBuff,
                  0, retSizeTemp);

                char[] charDelimit = { (char)0 };
                j = 0;
                strRet = GetToken(SPName, charDelimit, j);
                while (strRet.Length > 0)
                {
                    strKeyName = GetToken(strRet, charDelimitValue, 0);
                    temp = strRet.Substring(strKeyName.Length + 1);

                    // The first key equal to keyName, ignoring case under the current culture,
                    // wins. Later duplicates are not looked at.
                    if (strKeyName.Equals(keyName, System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        valueOut = temp;
                        break;
                    }

                    strRet = GetToken(SPName, charDelimit, ++j);
                }


                if (trimValue)
                {
                    valueOut = valueOut.Trim();
                }

                // Quotes are removed only when the value is longer than two characters, starts and
                // ends with a quote, and has no quote inside. "\"a b.exe\"" becomes "a b.exe",
                // while "\"a\" \"b\"" and "\"\"" stay as they are.
                if (removeSurroundQuotes && valueOut.Length > 2 && valueOut.StartsWith("\"") && valueOut.EndsWith("\"") &&
                    !valueOut.Substring(1, valueOut.Length - 2).Contains("\""))
                {
                    valueOut = valueOut.Substring(1, valueOut.Length - 2);
                }

                if (valueOut.Length == 0)
                {
                    return defaultValue;
                }
                else
                {
                    return valueOut;
                }

            } catch (Exception ex)
            {
                // Any exception, such as an entry with no '=', returns the default instead of
                // throwing.
                Console.WriteLine(string.Format("[GetIniValue]{0}", ex.Message));
                return defaultValue;
            }
        }

        public bool IsRom()
        {
            foreach (SigFileItem file in GetSignificantFiles())
            {
                // True as soon as any significant file's value begins with "ROM", case included. A
                // file with no [DetailFileInformation] entries gives false.
                if (file.Value.StartsWith("ROM"))
                {
                    return true;
                }
            }

            return false;
        }

        public byte[] ComputeSha1Hash()
        {
            byte[] hash;
            string exeFilename = GetExeFilenameWithLocalPath();
            // Hashes the executable beside the file, not the file itself. A missing executable
            // gives an empty array. Errors while opening or reading are not caught here.
            if (File.Exists(exeFilename))
            {
                using (FileStream fileStream = new FileStream(exeFilename, FileMode.Open, FileAccess.Read))
                {
                    using (SHA1 sha1 = new SHA1CryptoServiceProvider())
                    {
                        hash = sha1.ComputeHash(fileStream);
                    }
                }
            }
            else
            {
                hash = new byte[0];
            }

            return hash;
        }

        public long GetExeSize()
        {
            long exeFileSize = 0;

            string exeFilename = GetExeFilenameWithLocalPath();
            // Returns 0 when the executable is missing. Otherwise the length of the opened stream
            // is the size in bytes.
            if (File.Exists(exeFilename))
            {
                FileAttributes attributes = File.GetAttributes(exeFilename);
                using (FileStream fileStream = new FileStream(exeFilename, FileMode.Open, FileAccess.Read))
                {
                    exeFileSize = fileStream.Length;
                }
            }

            return exeFileSize;
        }

        // Converts a CVA path, which may start with a SoftPaq-specific folder variable such as <windir>,
        // into the CSIDL of that folder and the remaining path relative to it.
        public int ConvertPathToCSIDL(ref string path)
        {
            const int CSIDL_SYSTEM = 0x0025;
            const int CSIDL_WINDOWS = 0x0024;
            const int CSIDL_PROGRAM_FILES = 0x0026;
            const int CSIDL_COMMON_FILES = 0x002B;
            const int CSIDL_FONTS = 0x0014;
            const int CSIDL_SYSTEMX86 = 0x0029;
            const int CSIDL_PROGRAM_FILESX86 = 0x002A;
            const int CSIDL_COMMON_FILESX86 = 0x002C;

            const string winFolderPrefix = "<windir>";
            const string winsysFolderPrefix = "<winsysdir>";
            const string winDiskPrefix = "<windisk>";
            const string winsysDiskPrefix = "<winsysdisk>";
            const string progFilesFolderPrefix = "<programfilesdir>";
            const string progFilesFolderPrefix2 = "<programfiles>";
            const string commonFilesFolderPrefix = "<commonfilesdir>";
            const string fontFolderPrefix = "<fontdir>";
            const string winsysFolderPrefi32x = "<winsysdirx86>";
            const string winsysDiskPrefx86 = "<winsysdiskx86>";
            const string progFilesFolderPrefix32x = "<programfilesdirx86>";
            const string commonFilesFolderPrefix32x = "<commonfilesdirx86>";
            const string driverFolderPrefix = "<drivers>";
            const string driverFolderPrefix32x = "<driversx86>";

            int intOut = 0;

            // The whole path is lowercased and handed back through ref even when no prefix
            // matches, so callers always get a lowercase path.
            path = path.ToLower();

            int quoteCount = StringHelper.CountOccurrence(path, "\"");
            // Unpaired quotes return 0 at once. The path is still lowercased, but its quotes stay.
            if ((quoteCount % 2) == 1)
            {
                return intOut;
            }

            if (quoteCount > 0)
            {
                path = path.Replace("\"", "");
            }

            // The placeholders are compared with their closing '>', so "<winsysdirx86>" does not
            // match "<winsysdir>", and "<programfilesdir>" does not match "<programfiles>". That
            // keeps the order of these checks from mattering. No match leaves 0 and the path
            // without its placeholder changes.
            if (path.StartsWith(winFolderPrefix))
            {
                intOut = CSIDL_WINDOWS;
                path = path.Substring(winFolderPrefix.Length);
            }
            else if (path.StartsWith(winsysFolderPrefix))
            {
                intOut = CSIDL_SYSTEM;
                path = path.Substring(winsysFolderPrefix.Length);
            }
            else if (path.StartsWith(progFilesFolderPrefix))
            {
                intOut = CSIDL_PROGRAM_FILES;
                path = path.Substring(progFilesFolderPrefix.Length);
            }
            else if (path.StartsWith(progFilesFolderPrefix2))
            {
                intOut = CSIDL_PROGRAM_FILES;
                path = path.Substring(progFilesFolderPrefix2.Length);
            }
            else if (path.StartsWith(commonFilesFolderPrefix))
            {
                intOut = CSIDL_COMMON_FILES;
                path = path.Substring(commonFilesFolderPrefix.Length);
            }
            else if (path.StartsWith(fontFolderPrefix))
            {
                intOut = CSIDL_FONTS;
                path = path.Substring(fontFolderPrefix.Length);
            }
            else if (path.StartsWith(winsysFolderPrefi32x))
            {
                intOut = CSIDL_SYSTEMX86;
                path = path.Substring(winsysFolderPrefi32x.Length);
            }
            else if (path.StartsWith(progFilesFolderPrefix32x))
            {
                intOut = CSIDL_PROGRAM_FILESX86;
                path = path.Substring(progFilesFolderPrefix32x.Length);
            }
            else if (path.StartsWith(commonFilesFolderPrefix32x))
            {
                intOut = CSIDL_COMMON_FILESX86;
                path = path.Substring(commonFilesFolderPrefix32x.Length);
            }
            else if (path.StartsWith(driverFolderPrefix))
            {
                // Drivers map to the system folder, and the text after the placeholder is passed,
                // with "drivers", to IODirectoryHelper.MakePath to build the relative path.
                intOut = CSIDL_SYSTEM;
                path = IODirectoryHelper.MakePath("drivers", path.Substring(driverFolderPrefix.Length));
            }
            else if (path.StartsWith(driverFolderPrefix32x))
            {
                intOut = CSIDL_SYSTEMX86;
                path = IODirectoryHelper.MakePath("drivers", path.Substring(driverFolderPrefix32x.Length));
            }
            else if (path.StartsWith(winDiskPrefix)) // e.g. files pointed to C:\SWSetup\<package number>\xxx.yyy
            {
                // The disk placeholder becomes ".." relative to the Windows folder, so
                // "<windisk>\swsetup\a.txt" gives CSIDL_WINDOWS with "..\swsetup\a.txt".
                intOut = CSIDL_WINDOWS;
                path = SpecialHandleWinDiskFolder(path, winDiskPrefix);
            }
            else if (path.StartsWith(winsysDiskPrefix)) // e.g. files pointed to <windisk>\SWSetup\<package number>\xxx.yyy
            {
                intOut = CSIDL_WINDOWS;
                path = SpecialHandleWinDiskFolder(path, winsysDiskPrefix);
            }
            else if (path.StartsWith(winsysDiskPrefx86))
            {
                // The x86 disk placeholder is relative to the x86 system folder and becomes
                // "..\..", two levels up.
                intOut = CSIDL_SYSTEMX86;
                path = SpecialHandleWinDiskFolder(path, winsysDiskPrefx86);
            }

            // Leading backslashes are stripped only when a placeholder matched:
            // "<windir>\\notepad.exe" gives 0x0024 and "notepad.exe". The disk cases start with
            // "..", so they are not changed here.
            if (intOut != 0 && path.StartsWith("\\"))
            {
                int consecutiveSlashes = StringHelper.CountConsecutiveCharOccurrenceAtPos(path, '\\', 0);
                if (consecutiveSlashes > 0)
                {
                    path = path.Substring(consecutiveSlashes);
                }
            }

            return intOut;
        }

        /// <summary>
        /// This method needs to treat CVA paths containing <winsysdiskx86> and <winsysdisk> differently as they translate
        /// to 32 bit and 64 bit base path each, respectively.
        /// </summary>
        /// <param name="path">original path as written in CVA</param>
        /// <param name="folderName">either <winsysdiskx86> or <winsysdisk> folder name</param>
        /// <returns></returns>
        public string SpecialHandleWinDiskFolder(string path, string folderName)
        {
            // Relies on the caller having lowercased the path, since Replace is case-sensitive.
            // "<windisk>" and "<winsysdisk>" both become "..", and only "<winsysdiskx86>" becomes
            // "..\..". Every occurrence of folderName is replaced, not only the first.
            if (path.ToLower().IndexOf("<winsysdiskx86>") >= 0)
            {
                return path.Replace(folderName, ".." + "\\" + "..");
            }
            else // path includes <winsysdisk>
            {
                return path.Replace(folderName, "..");
            }
        }

        // fileType: specify if the original URI is ".exe", ".cva", or ".html"
        public string GetOriginalUri(SoftPaqFileType fileType = SoftPaqFileType.ExeFile, bool useHttps = false)
        {
            // Only a base name that starts with "sp", in any case, gives an address. Any other
            // name gives "".
            string baseName = GetFilenameBase().ToLower();

            if (!baseName.StartsWith("sp"))
            {
                return "";
            }

            return ConvertSpNumberToUri(baseName.Substring(2), fileType, useHttps);
        }

        private string ConvertSpNumberToUri(string spId, SoftPaqFileType fileType, bool useHttps = false)
        {
            uint numberId = 0;
            // "sp" followed by nothing, or by anything that is not an unsigned number, gives an
            // empty string. Leading zeros are lost in parsing, so "sp012345" points at "sp12345".
            if (!UInt32.TryParse(spId, out numberId))
            {
                return string.Empty;
            }

            string fileExtension = ExeFileExtension;
            if (fileType == SoftPaqFileType.CvaFile)
            {
                fileExtension = CvaFileExtension;
            }
            else if (fileType == SoftPaqFileType.HtmlFile)
            {
                fileExtension = HtmlFileExtension;
            }

            // Numbers are grouped in folders of 500. For 12345, (12344 / 500) is 24, so firstId is
            // 12001 and lastId is 12500, and the address ends "/sp12001-12500/sp12345.exe".
            uint firstId = ((numberId - 1) / 500) * 500 + 1;
            uint lastId = (((numberId - 1) / 500) + 1) * 500;

            return GetSoftpaqFtpURI(useHttps) + "/sp" + firstId.ToString() + "-" + lastId.ToString() + "/sp" + numberId.ToString() + fileExtension;
        }

        static private string GetSoftpaqFtpURI(bool https = false)
        {
            // Only the scheme changes with the flag. The host and path stay the same.
            string uri = "http";
            if (https)
            {
                uri = "https";
            }

            return uri + "://ftp.vendor.example/pub/softpaq";
        }

        /// <summary>
        /// This function is used when Private_SystemSoftwarePackageGUID is not defined in the CVA file.
        /// If it defines the keyname, you can get the guid by the following call:
        /// GetCVAValue("General", "Private_SystemSoftwarePackageGUID");
        /// or
        /// GetCVAValue("Private", "Private_SystemSoftwarePackageGUID");
        /// 
        /// NOTE: This function doesn't do much net-new. It uses base filename to create a GUID.
        /// </summary>
        /// <remarks>
        /// Based on the Softpaq file name, return an appropriate GUID
        /// 
        /// Valid guid example:    00004850-0000-0000-5350-000000000000
        /// sp12345 -> 00004850-0000-0000-5350-000000012345
        /// sp345678 -> 00004850-0000-0000-5350-000000345678
        /// 
        /// If not of the format above, we'll generate a random GUID for you.
        /// You should be aware that subsequent SoftPaqs of the same type will receive a 
        /// different GUID number, and your Manager will be unable to determine when 
        /// the two softpaqs are to be replaced.
        /// </remarks>
        public string GuidFromFileName()
        {
            string guid = "";
            string baseName = GetFilenameBase().ToLower();

            char[] numericChars = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
                                      'a', 'b', 'c', 'd', 'e', 'f'};

            // Verify the basename is of the right format

            if (baseName.StartsWith("sp"))
            {
                string numericPart = baseName.Substring(2);
                // This finds the last character that is a digit or a-f. The test passes when that
                // character is the last one of the part after "sp", so only the final character is
                // checked. "sp" alone passes too and gives twelve zeros after the prefix.
                int nonNumericIndex = numericPart.LastIndexOfAny(numericChars);
                if (numericPart.Length - 1 == nonNumericIndex)
                {
                    // Name is valid, base GUID of 00004850-0000-0000-5350-000000000000
                    // where the trailing part is the actual number padded to 12 positions
                    guid = "00004850-0000-0000-5350-";
                    // Pad the GUID to have the actual number; maximum nonNumericIndex must be less or equal to 12
                    if (numericPart.Length <= 12)
                    {
                        // Pads with zeros to twelve characters: "sp1" gets eleven zeros before
                        // "1". The text placed after them is the lowercased base name after "sp".
                        for (int i = 12 - numericPart.Length; i > 0; i--)
                        {
                            guid = guid + "0";
                        }
                        // Place the actual ID on the end.
                        guid = guid + baseName.Substring(2);
                    }
                    else
                    {
                        // More than twelve characters cannot fit the last GUID group, so the name
                        // falls through to a random GUID.
                        guid = "";
                    }
                }
            }

            // If the GUID is blank at this point, the base name of the file
            // is not of the form of a SoftPaq.  That means we need to generate a
            // random GUID.

            if (guid.Length == 0)
            {
                Console.WriteLine("     WARNING: Softpaq filename {0} is not of SPnnnnn format. Generate random GUID for package ID.", baseName);
                Guid newGuid = new Guid();
                // Each call makes a new random value, so for a name not in "sp" form two calls on
                // the same file give different GUIDs.
                newGuid = Guid.NewGuid();
                guid = newGuid.ToString();
            }

            return guid;
        }

        /// <summary>
        /// This function performs the same processing as GuidFromFileName, but allows
        ///    you to indicate a particular item GUID you want to return.
        /// </summary>
        /// <param name="itemIndex">Item index you want to return.</param>
        public string ItemGuidFromFileName(int itemIndex)
        {
            string sInitialItemGuid = GuidFromFileName();
            // The index is formatted as four hex digits padded with zeros: 1 gives "-0001-5" and
            // 26 gives "-001A-5". This replaces "-0000-5", which sits in the fixed prefix just
            // before "5350", so "00004850-0000-0000-5350-000000012345" becomes
            // "00004850-0000-0001-5350-000000012345". A random GUID holds that pattern only by
            // chance.
            string InsertStrPattern = string.Format("-{0,4:X}-5", itemIndex).Replace(" ", "0");
            return sInitialItemGuid.Replace("-0000-5", InsertStrPattern);
        }

        /// <summary>
        /// This function performs the same processing as GuidFromFileName, but allows
        ///    you to indicate a particular item GUID you want to return.
        /// Item 1 is the Bundle.
        /// </summary>
        public string ItemGuidFromFileName()
        {
            return ItemGuidFromFileName(1);
        }


        public string GetCategory()
        {
            return GetCVAValue("General", "Category");
        }

        public string GetCVAValue(string section, string key)
        {
            int buffSize = INITIAL_BUFFER_SIZE;
            int ret = 0;
            byte[] buff = new byte[buffSize];
            string value = "";

            try
            {
                // One read into a fixed 1024-byte buffer, decoded as ASCII. A missing key or
                // section gives "".
                ret = WIN32Wrapper.GetPrivateProfileString(section, key, "",
                  buff, buffSize, strCVAFileName);
                value = System.Text.Encoding.ASCII.GetString(buff, 0, ret);
            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetCVAValue[section={0}, key={1}]:Unexpected exception: {2}", section, key, ex.Message);
            }

            return value;
        }

        public string GetLocalizedASCIIString(string SolvorixLanguageCode,
             byte[] buffer, int size)
        {
            // The language code is uppercased before the lookup. A code with no mapping (result 0)
            // uses the "US" code page instead.
            int codePage = Mapping.CpqCodeToCodePage(SolvorixLanguageCode.ToUpper());

            if (codePage == 0)
            {
                codePage = Mapping.CpqCodeToCodePage("US");
            }

            // An unsupported code page makes GetEncoding throw. Every caller in this class calls
            // it inside its own try.
            return System.Text.Encoding.GetEncoding(codePage).GetString(buffer,
                     0, size);
        }

        public List<string> GetSoftwareDependencies()
        {
            // Details of software dependencies in the CVA file
            char[] charDelimitValue = { '=' };
            char[] charDelimit = { (char)0 };
            int CVAFileSoftDepsBuffSize, CVAFileSoftDepsSize;
            int i;
            string strToken, strIndivToken;
            byte[] CVAFileVerBuff = new byte[1];
            string strRet;
            List<string> depList = new List<string>();
            try
            {
                int sectionBuffSize, sectionSize;
                string section;
                string strKeyName = "";
                string value = "";
                byte[] subSectionBuff = new byte[1];

                // Get all the softpaq IDs from the CVA file.
                section = "Software Dependencies";
                CVAFileSoftDepsBuffSize = CVAFileSoftDepsSize = INITIAL_BUFFER_SIZE;
                while ((CVAFileSoftDepsSize != 0) && (CVAFileSoftDepsSize >=
                (CVAFileSoftDepsBuffSize / 2 - 2)))
                {
                    CVAFileVerBuff = new byte[CVAFileSoftDepsBuffSize];
                    CVAFileSoftDepsSize = WIN32Wrapper.GetPrivateProfileSection(section,
                      CVAFileVerBuff, CVAFileSoftDepsBuffSize, strCVAFileName);
                    CVAFileSoftDepsBuffSize = CVAFileSoftDepsBuffSize * 2;
                }

                strRet = System.Text.Encoding.ASCII.GetString(CVAFileVerBuff, 0,
                CVAFileSoftDepsSize);

                i = 0;
                strToken = GetToken(strRet, charDelimit, i);
                while (strToken.Length > 0)
                {
                    // Only the text before '=' is kept, and an entry with no '=' is kept whole.
                    // Duplicates stay in file order.
                    strKeyName = GetToken(strToken, charDelimitValue, 0);
                    depList.Add(strKeyName);
                    strToken = GetToken(strRet, charDelimit, ++i);
                }

            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetSoftwareDependencies:Unexpected exception: {0}", ex.Message);
            }

            return depList;
        }

        public Hashtable GetReturnCodes()
        {
            // Details of return codes in the CVA file
            char[] charDelimitValue = { '=' };
            char[] charDelimit = { (char)0 };
            int CVAFileReturnCodeBuffSize, CVAFileReturnCodeSize;
            int i;
            string strToken, strIndivToken;
            byte[] CVAFileVerBuff = new byte[1];
            string strRet;
            Hashtable returnCodeHash = new Hashtable();

            try
            {
                int sectionBuffSize, sectionSize;
                string section;
                string strKeyName = "";
                string strValue = "";
                byte[] subSectionBuff = new byte[1];

                // Get all the return codes from the CVA file.
                section = "ReturnCode";
                CVAFileReturnCodeBuffSize = CVAFileReturnCodeSize = INITIAL_BUFFER_SIZE;
                while ((CVAFileReturnCodeSize != 0) && (CVAFileReturnCodeSize >=
                (CVAFileReturnCodeBuffSize / 2 - 2)))
                {
                    CVAFileVerBuff = new byte[CVAFileReturnCodeBuffSize];
                    CVAFileReturnCodeSize = WIN32Wrapper.GetPrivateProfileSection(section,
                      CVAFileVerBuff, CVAFileReturnCodeBuffSize, strCVAFileName);
                    CVAFileReturnCodeBuffSize = CVAFileReturnCodeBuffSize * 2;
                }

                strRet = System.Text.Encoding.ASCII.GetString(CVAFileVerBuff, 0,
                CVAFileReturnCodeSize);

                i = 0;
                strToken = GetToken(strRet, charDelimit, i);
                while (strToken.Length > 0)
                {
                    strKeyName = GetToken(strToken, charDelimitValue, 0);
                    strValue = strToken.Substring(strKeyName.Length + 1);
                    // Maps each key to its raw text, which ParseReturnCode can take apart. A
                    // repeated key keeps its last value.
                    returnCodeHash[strKeyName] = strValue;
                    strToken = GetToken(strRet, charDelimit, ++i);
                }

            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetReturnCodes:Unexpected exception: {0}", ex.Message);
            }

            return returnCodeHash;
        }

        public bool ParseReturnCode(string value,
            out string returnCode,
            out bool isSucceeded,
            out bool isRebootRequired)
        {
            char[] charDelimitValue = { ':' };
            string[] tokens = { "" };

            returnCode = "";
            isSucceeded = false;
            isRebootRequired = false;

            // Expects at least three parts split by ':'; any extra parts are ignored.
            // "5:FAILURE:NOREBOOT" gives "5", false, false and returns true.
            tokens = value.Split(charDelimitValue);
            if (tokens.Length < 3)
                return false;

            int code = 0;
            if (!Int32.TryParse(tokens[0], out code))
                return false;

            // The outputs are set as parsing goes on. So on a false return, returnCode, and
            // sometimes isSucceeded, may already hold values from the parts that did parse.
            returnCode = tokens[0];

            if (tokens[1].ToUpper().Equals("SUCCESS"))
                isSucceeded = true;
            else if (tokens[1].ToUpper().Equals("FAILURE"))
                isSucceeded = false;
            else
                return false;

            if (tokens[2].ToUpper().Equals("NOREBOOT"))
                isRebootRequired = false;
            else if (tokens[2].ToUpper().Equals("REBOOT"))
                isRebootRequired = true;
            else
                return false;

            return true;
        }

        // From the sectionName value of [Devices_INFPath], create the list of paths from INF file location
        // relative to the topmost folder unpacked from current Softpaq.
        public string[] GetInfPathList(string[] targetOS)
        {
            // An empty OS list, or no matching entry, returns null rather than an empty array.
            if (targetOS.Length == 0)
                return null;

            List<string> infPathList = new List<string>();

            foreach (KeyValuePair<string, string> device in GetSectionKeyValues("Devices_INFPath"))
            {
                foreach (string os in targetOS)
                {
                    // Each OS name is matched against a key such as "X_INFPath", ignoring case.
                    // The result follows the order of the section entries first, then the OS list.
                    string suffix = os + "_INFPath";
                    string infPath = device.Value.Trim();
                    if (device.Key.Equals(suffix, StringComparison.CurrentCultureIgnoreCase) &&
                        infPath.Length > 0)
                    {
                        // "." stands for the top folder and is returned as a single backslash.
                        if (infPath.Equals("."))
                        {
                            infPath = "\\";
                        }

                        // Duplicates are dropped by an exact comparison, so paths that differ only
                        // in case are both kept.
                        if (!infPathList.Contains(infPath))
                        {
                            infPathList.Add(infPath);
                        }
                    }
                }
            }

            if (infPathList.Count == 0)
                return null;

            return infPathList.ToArray();
        }

        public List<KeyValuePair<string, string>> GetSectionKeyValues(string sectionName)
        {
            //Chop up the respective parts of the sections including sections and keys
            char[] charDelimitValue = { '=' };

            int sectionBuffSize, sectionSize;
            string strSection;
            List<KeyValuePair<string, string>> hashList = new List<KeyValuePair<string, string>>();
            String strValue;
            string propToken, temp = "";
            byte[] sectionBuff = new byte[1];
            String strRet;

            try
            {
                // Get the key/value pairs of the section from the CVA file.

                sectionBuffSize = sectionSize = INITIAL_BUFFER_SIZE;
                while ((sectionSize != 0) && (sectionSize >=
                    (sectionBuffSize / 2 - 2)))
                {
                    sectionBuff = new byte[sectionBuffSize];
                    sectionSize = WIN32Wrapper.GetPrivateProfileSection(sectionName,
                      sectionBuff, sectionBuffSize, strCVAFileName);
                    sectionBuffSize = sectionBuffSize * 2;
                }

                strRet = System.Text.Encoding.ASCII.GetString(sectionBuff, 0,
                    sectionSize);

                int i = 0; 
                propToken = GetToken(strRet, new Char[] { (char)0 }, i);
                while (propToken.Length > 0)
                {
                    strValue = GetToken(propToken, charDelimitValue, 0);
                    temp = propToken.Substring(strValue.Length + 1);
                    // Entries with an empty value are skipped. Repeated keys are all kept, in file
                    // order.
                    if (temp.Length > 0)
                    {
                        KeyValuePair<string, string> entry = new KeyValuePair<string, string>(strValue, temp);
                        hashList.Add(entry);
                    }
                    propToken = GetToken(strRet, new Char[] { (char)0 }, ++i);
                }

            }

            catch (Exception ex)
            {
                System.Console.WriteLine("CVAFile.GetSectionKeyValues:Unexpected exception: {0}", ex.Message);
            }

            return hashList;
        }

        /// <summary>
        /// This returns the file name used for .msi file as specified in the silent installation
        /// command. e.g. remote.msi when the silent installation line reads:
        ///     msiexec.exe /q /x remote.msi /l*v %temp%\HP_REMOVE.TXT 
        /// Or
        ///     remote.msi /quiet
        /// </summary>
        /// <returns>"" if the Private_Install Execution key value doesn't define .msi file.</returns>
        public string GetMsiFile()
        {
            // Uses the silent install command, already trimmed. The search for ".msi" below
            // depends on case.
            string silentInstallLine = GetSilentInstallCommand(true, false);
            if (silentInstallLine.Length == 0)
            {
                return string.Empty;
            }
            if (silentInstallLine.Contains(".msi") == false)
            {
                return string.Empty;
            }

            int strIndx = silentInstallLine.IndexOf(".msi");
            if (strIndx < 0)
            {
                return string.Empty;
            }

            // When the character right after ".msi" is a quote, the name starts after the last
            // quote before ".msi": "msiexec /i \"a b.msi\" /q" gives "a b.msi".
            if (silentInstallLine.Length > strIndx + 3+1 &&
                silentInstallLine.Substring(strIndx + 3 + 1, 1).Equals("\""))
                {
                    // find if the head contains '"' before .msi file
                    int strIndx2 = silentInstallLine.Substring(0, strIndx).LastIndexOf("\"");
                    if (strIndx2 >= 0)
                    {
                        return silentInstallLine.Substring(strIndx2 + 1, (strIndx + 3 - (strIndx2)));
                    }
                    else
                    {
                        return silentInstallLine.Substring(0, strIndx + 3);
                    }
            }
            else if (!silentInstallLine.StartsWith("msiexec") && !silentInstallLine.StartsWith("\"msiexec"))
            {
                // A command that does not start with msiexec, quoted or not, is taken to begin
                // with the package itself, so everything up to and including ".msi" is returned:
                // "remote.msi /quiet" gives "remote.msi".
                return silentInstallLine.Substring(0, strIndx + 3 + 1);
            }
            else // Find the file name just after "/i " (/install) or "/x" (/uninstall) switch
            {
                int endIndx = silentInstallLine.Length;
                // The name starts after the last space before ".msi" and ends with ".msi", so any
                // later switches are left out.
                int strIndx2 = silentInstallLine.LastIndexOf(" ", strIndx);
                if (strIndx2 < 0)
                {
                    return string.Empty;
                }
                // For "msiexec.exe /q /x remote.msi /l*v log" this gives "remote.msi". With no
                // space before ".msi" it returns "".
                return silentInstallLine.Substring(strIndx2 + 1, strIndx + 3 - strIndx2);
            }
        }

        public string GetMD5Value()
        {
            // Returns the stored [Softpaq] SoftPaqMD5 text unchanged, or "" when missing. Nothing
            // is computed here.
            return this.GetCVAValue("Softpaq", "SoftPaqMD5");
        }

        public string GetSHA256Value()
        {
            // Returns the stored [Softpaq] SoftPaqSHA256 text unchanged, or "" when missing. Only
            // ComputeSha1Hash actually hashes a file.
            return this.GetCVAValue("Softpaq", "SoftPaqSHA256");
        }
    }
}
