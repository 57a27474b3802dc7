/*
 * Holds a four-part CVA version as strings (major, minor, revision, pass). It is built either from
 * one dotted string or from a dotted version plus separate revision and pass values. Both
 * constructors first reset every part to "0", so any part not supplied keeps that value. Equality
 * compares the four parts as strings, and ToString rejoins them with dots.
 */
using System;

namespace IXVEVO.Client.Common
{
    public class CVAVersionV2
    {
        public string MajorVersion { get; private set; }
        public string MinorVersion { get; private set; }
        public string VersionString { get; private set; }
        public string Revision { get; private set; }
        public string Pass { get; private set; }

        public CVAVersionV2(string cvaVersion)
        {
            InitVersionFields();

            string[] versions = cvaVersion.Split('.');
            // Input with fewer than four dot-separated parts is rejected. Parts past the fourth
            // are ignored, so "2.1.3.7.9" yields 2, 1, 3, 7.
            if (versions.Length < 4)
            {
                throw new FormatException();
            }

            for (int i = 0; i < 4; i++)
            {
                switch (i)
                {
                    case 0: MajorVersion = versions[i]; break;
                    case 1: MinorVersion = versions[i]; break;
                    case 2: Revision = versions[i]; break;
                    case 3: Pass = versions[i]; break;
                }
            }
        }

        public CVAVersionV2(string version, string revision, string pass)
        {
            // The defaults matter here: a version of "5" sets only MajorVersion and leaves
            // MinorVersion at "0".
            InitVersionFields();

            string[] versions = version.Split('.');
            for (int i = 0; i < versions.Length; i++)
            {
                switch (i)
                {
                    case 0: MajorVersion = versions[i]; break;
                    case 1: MinorVersion = versions[i]; break;
                }
            }

            Revision = revision;
            Pass = pass;
        }

        private void InitVersionFields()
        {
            MajorVersion = "0";
            MinorVersion = "0";
            Revision = "0";
            Pass = "0";
        }

        public override string ToString()
        {
            return MajorVersion + "." + MinorVersion + "." + Revision + "." + Pass;
        }

        public static bool operator !=(CVAVersionV2 version1, CVAVersionV2 version2)
        {
            // Defined as the negation of == so that both operators always agree.
            if (version1 == version2)
            {
                return false;
            }

            return true;
        }

        public static bool operator ==(CVAVersionV2 version1, CVAVersionV2 version2)
        {
            if (version1.MajorVersion == version2.MajorVersion &&
                version1.MinorVersion == version2.MinorVersion &&
                version1.Revision == version2.Revision &&
                version1.Pass == version2.Pass)
            {
                return true;
            }

            return false;
        }
    }    
}
