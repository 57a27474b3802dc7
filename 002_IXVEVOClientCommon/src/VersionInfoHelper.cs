/*
 * Orders dotted version strings such as "1.10.2" against each other, one part at a time from the
 * left, so the first unequal part decides.
 */
using System;

namespace IXVEVO.Client.Common
{
    public static class VersionInfoHelper
    {
        /// <summary>
        /// Compares dotted versions part by part, numerically where both parts are numbers;
        /// missing or empty parts count as 0. Returns -1, 0 or 1.
        /// </summary>
        public static int CompareVersion(string version1, string version2)
        {
            string[] parts1 = (version1 ?? string.Empty).Split('.');
            string[] parts2 = (version2 ?? string.Empty).Split('.');

            for (int i = 0; i < Math.Max(parts1.Length, parts2.Length); i++)
            {
                // "1" and "1.0" compare equal because a missing part becomes "0".
                string part1 = i < parts1.Length && parts1[i].Trim().Length > 0 ? parts1[i].Trim() : "0";
                string part2 = i < parts2.Length && parts2[i].Trim().Length > 0 ? parts2[i].Trim() : "0";
                long number1, number2;
                // Numbers compare by value, so "1.10" is above "1.9". If either part is not a
                // number, both compare as text ignoring case, so "2" is below "b".
                int result = long.TryParse(part1, out number1) && long.TryParse(part2, out number2)
                    ? number1.CompareTo(number2)
                    : string.Compare(part1, part2, StringComparison.OrdinalIgnoreCase);
                if (result != 0)
                {
                    // string.Compare may return any magnitude, so only its sign is kept.
                    return Math.Sign(result);
                }
            }

            return 0;
        }
    }
}
