/************************************************************************************************
 * File Name:   EnvironmentHelper.cs
 *
 * Abstract:    Utility class with environment helper methods.
 *
 * Environment:
 *               Windows
 *               C# Visual Studio 2022
 *
 ***********************************************************************************************/

using System;
using System.Management;

namespace IXVEVO.Client.Common
{
    public class EnvironmentHelper
    {
        /// <summary>
        /// Returns the Version of the first Win32_OperatingSystem instance. The result is empty
        /// only when WMI returns no instance; WMI errors propagate as exceptions.
        /// </summary>
        public static string GetOSVersion()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_OperatingSystem");
            foreach (ManagementObject queryObj in searcher.Get())
            {
                return queryObj.GetPropertyValue("Version").ToString();
            }
            return string.Empty; // Return empty string if unable to retrieve OS version
        }

    }
}
