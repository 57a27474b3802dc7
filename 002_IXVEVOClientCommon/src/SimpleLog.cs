/*
 * Writes timestamped lines to a text file and rotates the file into numbered backups once it grows
 * past 2 MB. Every public write funnels into WriteLog, which adds the time and hands off to
 * SaveLogToFile. SaveLogToFile appends the line, and on the first call and every eleventh one
 * after that it measures the file and may call HandleMaxSizeReached to move it aside. Debug output
 * is gated by a flag that is set directly or read from the registry at construction. Failures
 * while writing are swallowed, so a write call does not throw into the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace IXVEVO.Client.Common
{
    public class SimpleLog
    {
        private FileInfo logFile;
        private string fileExtension;
        /// <summary>
        /// Starts at 10 so the first save already passes the threshold and checks the file size.
        /// After that the counter resets to 0, and the next check comes 11 saves later.
        /// </summary>
        private int writeCounter = 10;
        private const int maxLogFileSize = 2048;

        private bool debugLogging;

        // dummy log will not create a file
        private bool dummyLog;

        public FileInfo LogFileInfo
        {
            get { return logFile; }
        }

        /// <summary>
        /// A dummy instance never gets a file, so every write on it returns at once.
        /// </summary>
        public SimpleLog()
        {
            dummyLog = true;
        }

        /// <summary>
        /// A null or empty name leaves logFile null, which WriteLog treats like a dummy log. The
        /// extension, including its dot, is kept for building and matching backup names.
        /// </summary>
        public SimpleLog(string logFileName)
        {
            if (!String.IsNullOrEmpty(logFileName))
            {
                logFile = new FileInfo(logFileName);
                fileExtension = logFile.Extension;
            }
        }

        /// <summary>
        /// Debug logging ends up on only when the registry value reads as the integer 1.
        /// </summary>
        public SimpleLog(string logFileName, RegistryKey rKey, string regSubKeyDebug, string regValueDebug)
            : this(logFileName)
        {
            debugLogging = GetDebugLoggingValueFromRegistry(rKey, regSubKeyDebug, regValueDebug);
        }

        public SimpleLog(string logFileName, bool debugLogging)
            : this(logFileName)
        {
            this.debugLogging = debugLogging;
        }

        public bool DebugLogging
        {
            get { return debugLogging; }
            set { debugLogging = value; }
        }

        /// <summary>
        /// Writes only when the caller's own flag is set, ignoring DebugLogging.
        /// </summary>
        public void WriteDebugLog(string message, bool debugWrite)
        {
            if (debugWrite)
            {
                WriteLog(message);
            }
        }

        public void WriteDebugLog(string message)
        {
            if (DebugLogging)
            {
                WriteLog(message);
            }
        }

        /// <summary>
        /// Utility to write two messages in a row; first the debug message, then the standard message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="debugLogMessage"></param>
        public void WriteLog(string message, string debugLogMessage)
        {
            WriteDebugLog(debugLogMessage);
            WriteLog(message);
        }

        public void WriteLog(string message)
        {
            // Without a file there is nothing to write to, and returning here keeps SaveLogToFile
            // from dereferencing a null logFile.
            if (dummyLog || logFile == null)
            {
                return;
            }

            try
            {
                // The prefix is local time to the millisecond, and each entry ends with CRLF.
                message = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " :: " + message;
                SaveLogToFile(message + "\r\n", FileMode.Append);
            }
            catch (Exception)
            {
            }
        }

        private bool GetDebugLoggingValueFromRegistry(RegistryKey rKey, string regSubKeyDebug, string regValueDebug)
        {
            // Without a root key or with empty names, debug logging stays off.
            if (rKey == null || regSubKeyDebug == String.Empty || regValueDebug == String.Empty)
            {
                return false;
            }
            try
            {
                RegistryKey registryKey = rKey.OpenSubKey(regSubKeyDebug);
                // A missing subkey, a missing value or a value that is not a boxed int makes this
                // line throw, and the catch turns that into false.
                if ((int)registryKey.GetValue(regValueDebug) == 1)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Synchronized locks on this instance, so concurrent writers on one log append one at a
        /// time, and the size check and rotation cannot interleave with another save.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SaveLogToFile(string textString, FileMode mode)
        {
            // Recreates a missing directory so the file can still be opened.
            if (!Directory.Exists(logFile.DirectoryName))
            {
                Directory.CreateDirectory(logFile.DirectoryName);
            }
            FileStream fileStream = null;
            StreamWriter streamWriter = null;
            try
            {
                fileStream = new FileStream(logFile.FullName, mode, FileAccess.Write, FileShare.Read);
                streamWriter = new StreamWriter(fileStream);
                // The writer now owns the stream and closes it; nulling the local keeps finally
                // from closing it a second time.
                fileStream = null;
                streamWriter.Write(textString);
                streamWriter.Close();
                streamWriter = null;
                ++writeCounter;
                if (writeCounter <= 10)
                    return;
                writeCounter = 0;
                // Refresh is needed because FileInfo otherwise keeps the Length it read earlier.
                logFile.Refresh();
                // 2097152 bytes is 2 MB; the file is rotated only once it exceeds that.
                if (logFile.Length <= 2097152L)
                    return;
                HandleMaxSizeReached();
            }
            catch
            {
            }
            finally
            {
                if (streamWriter != null)
                    streamWriter.Close();
                if (fileStream != null)
                    fileStream.Close();
            }
        }

        /// <summary>
        /// It is reached from SaveLogToFile while the same lock is already held, which the monitor
        /// allows because the lock is reentrant.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool HandleMaxSizeReached()
        {
            bool handled = false;
            try
            {
                if (logFile.Exists)
                {
                    // Matches backups named after the log in the same directory, for example
                    // app_0001.log for app.log.
                    string[] files = Directory.GetFiles(logFile.DirectoryName, Path.GetFileNameWithoutExtension(logFile.Name) + "_*" + fileExtension);
                    int highestIndex = 0;
                    foreach (string file in files)
                    {
                        int startIndex = 0;
                        // Backup names are taken to end in an underscore, four characters and the
                        // extension. For C:\logs\app_0003.log, startIndex lands on the underscore;
                        // removing through it leaves "0003.log", and stripping ".log" gives 3.
                        // Tails that do not parse are skipped.
                        if (file.Length > "_0000".Length + fileExtension.Length)
                            startIndex = file.Length - ("_0000".Length + fileExtension.Length);
                        if (startIndex > 0)
                        {
                            string suffix = file.Remove(0, startIndex + 1);
                            string indexText = suffix.Replace(fileExtension, "");
                            try
                            {
                                int index = Convert.ToInt16(indexText);
                                if (index > highestIndex)
                                    highestIndex = index;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    string targetPath;
                    // Up to four backups are made, _0001 through _0004. Once the highest existing
                    // index is 4 or more, the backup with the oldest last write time is
                    // overwritten instead.
                    if (++highestIndex < 5)
                    {
                        string indexSuffix = "000" + highestIndex;
                        targetPath = logFile.DirectoryName + "\\" + Path.GetFileNameWithoutExtension(logFile.Name) + "_" + indexSuffix + fileExtension;
                    }
                    else
                    {
                        // Reaching here means some file parsed to at least 4, so files is not
                        // empty.
                        DateTime oldestWriteTime = File.GetLastWriteTime(files[0]);
                        string oldestFile = files[0];
                        foreach (string candidate in files)
                        {
                            DateTime writeTime = File.GetLastWriteTime(candidate);
                            if (writeTime.CompareTo(oldestWriteTime) < 0)
                            {
                                oldestWriteTime = writeTime;
                                oldestFile = candidate;
                            }
                        }
                        targetPath = oldestFile;
                    }
                    // Copying with overwrite and then deleting lets an existing backup be
                    // replaced, and the next save starts a fresh log file.
                    File.Copy(logFile.FullName, targetPath, true);
                    File.Delete(logFile.FullName);
                    handled = true;
                }
            }
            catch (Exception)
            {
            }
            return handled;
        }

        /// <summary>
        /// These static helpers do nothing when given a null log.
        /// </summary>
        public static void WriteLog(string message, SimpleLog log)
        {
            if (log != null)
                log.WriteLog(message);
        }

        public static void WriteDebugLog(string message, SimpleLog log)
        {
            if (log != null)
                log.WriteDebugLog(message);
        }

        /// <summary>
        /// Errors are ordinary lines with a prefix, written whether or not DebugLogging is set.
        /// </summary>
        public static void WriteErrorLog(string error, SimpleLog log)
        {
            SimpleLog.WriteLog(string.Format("ERROR:{0}", error), log);
        }

        public static void WriteErrorLog(string description, string error, SimpleLog log)
        {
            SimpleLog.WriteLog(string.Format("{0}. ERROR:{1}", description, error), log);
        }
    }

}
