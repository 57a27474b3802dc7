/*
 * P/Invoke declarations for the kernel32 ANSI profile functions, which copy section names, a whole
 * section, or a single key's string from an INI file into a caller-supplied byte buffer of nSize
 * bytes.
 */
using System.Runtime.InteropServices;

namespace IXVEVO.Client.Common
{
    internal class WIN32Wrapper
    {
        /// <summary>
        /// Names come back separated by nulls and end with a double null; the return value counts
        /// the bytes copied, without the final null.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileSectionNamesA")]
        public static extern int GetPrivateProfileSectionNames([MarshalAs(UnmanagedType.LPArray)] byte[] lpReturnedString, int nSize, string lpFileName);

        //http://msdn.microsoft.com/en-us/library/ms724871%28VS.85%29.aspx
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileSectionA")]
        public static extern int GetPrivateProfileSection(string lpAppName, [MarshalAs(UnmanagedType.LPArray)] byte[] lpReturnedString, int nSize, string lpFileName);

        //http://msdn.microsoft.com/en-us/library/ms724353%28VS.85%29.aspx
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileStringA")]
        public static extern int GetPrivateProfileString(string lpSectionName, string lpKeyName,
           string lpDefaultValue, [MarshalAs(UnmanagedType.LPArray)] byte[] lpReturnedString,
           int nSize, string lpFileName);
    }
}
