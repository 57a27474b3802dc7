using System;
using System.Collections.Generic;

namespace IXVEVO.Client.Common
{
    public static class Mapping
    {
        /// <summary>
        /// Windows ANSI code page of each two-letter package language code.
        /// </summary>
        private static readonly Dictionary<string, int> codePages = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "US", 1252 }, { "FR", 1252 }, { "GR", 1252 }, { "IT", 1252 }, { "SP", 1252 }, { "NL", 1252 },
            { "DK", 1252 }, { "FI", 1252 }, { "NO", 1252 }, { "SE", 1252 }, { "PT", 1252 }, { "BR", 1252 },
            { "CZ", 1250 }, { "HU", 1250 }, { "PL", 1250 }, { "SK", 1250 }, { "SL", 1250 }, { "HR", 1250 }, { "RO", 1250 },
            { "RU", 1251 }, { "BG", 1251 }, { "GK", 1253 }, { "TR", 1254 }, { "HE", 1255 }, { "AR", 1256 },
            { "ET", 1257 }, { "LV", 1257 }, { "LT", 1257 }, { "TH", 874 },
            { "JP", 932 }, { "SC", 936 }, { "KR", 949 }, { "TC", 950 }
        };

        /// <summary>
        /// Returns the code page for a language code such as "US" or "JP", or 0 when unknown.
        /// </summary>
        public static int CpqCodeToCodePage(string cpqLanguageCode)
        {
            int codePage;
            return codePages.TryGetValue(cpqLanguageCode ?? string.Empty, out codePage) ? codePage : 0;
        }
    }
}
