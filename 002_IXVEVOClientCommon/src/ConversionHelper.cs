/************************************************************************************************
 * File Name:   ConversionHelper.cs
 *
 * Abstract:    Utility class to convert values.
 *
 * Environment:
 *               Windows
 *               C# Visual Studio 2022
 *
 ***********************************************************************************************/

using System;

namespace IXVEVO.Client.Common
{
    public class ConversionHelper
    {
        // 2 GB
        public static ulong Default2GB = 2147483648;
        /// <summary>
        /// Parses the input as a float byte count and divides it by 1048576 (2^20), so "2097152"
        /// gives 2.0. Blank or unparsable input returns defaultValue. Float keeps only about seven
        /// significant digits.
        /// </summary>
        public static double ByteToMegaByte(string valueInMegaBytes, ulong defaultValue = 0)
        {
            if (valueInMegaBytes == null || valueInMegaBytes.Trim().Length == 0)
            {
                return defaultValue;
            }
            double valueInMegaByteDbl = defaultValue;
            float valueInMegaByteFloat = 0;
            if (float.TryParse(valueInMegaBytes, out valueInMegaByteFloat) == true)
            {
                valueInMegaByteDbl = valueInMegaByteFloat / 1048576;
            }
            return valueInMegaByteDbl;
        }

        /// <summary>
        /// Convert.ToUInt64 rounds to the nearest integer, with halves going to the even value, so
        /// 2.5 MB becomes 2. A negative result throws an OverflowException.
        /// </summary>
        public static ulong ByteToMegaByteULong(string valueInMegaBytes, ulong defaultValue = 0)
        {
            return Convert.ToUInt64(ByteToMegaByte(valueInMegaBytes, defaultValue));
        }

        /// <summary>
        /// Multiplies megabytes by 1048576, so "512" gives 536870912. Null or unparsable input
        /// returns Default2GB (2^31 bytes), and defaultValue is not consulted.
        /// </summary>
        public static ulong MegaByteToByte(string valueInMegaBytes, ulong defaultValue = 0)
        {
            ulong outValue = Default2GB;
            float valueInMegaByteFloat = 0;
            if (float.TryParse(valueInMegaBytes, out valueInMegaByteFloat) == true)
            {
                outValue = Convert.ToUInt64((valueInMegaByteFloat * 1048576));
            }
            return outValue;
        }
    }
}
