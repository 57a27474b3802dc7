/*************************************************************************
 * Class to parse CVA version strings.
 * 
 * Format is MMM.m.v.s
 * 
 * Where MMM = major, m = minor, v = release, s = pass.
 * 
 * */
using System;
using Serilog;

namespace IXVEVO.Client.Common
{
    /// <summary>
    /// Keeps the four dotted parts as strings without parsing them as numbers, so "03" and "3" are
    /// different parts and compare unequal.
    /// </summary>
    public class CVAVersionRevised
    {
        public string MajorVersion { get; private set; }
        public string MinorVersion { get; private set; }
        public string VersionString { get; private set; }
        public string Revision { get; private set; }
        public string Pass { get; private set; }

        /// <summary>
        /// Creates a Version object by breaking down the LCVA version field 
        /// ex: 3.5.8.0
        /// </summary>
        /// <param name="cvaVersion"></param>
        public CVAVersionRevised(string cvaVersion)
        {
            // Every part starts as "0" before parsing.
            InitVersionFields();

            // If cvaVersion is null, Split throws a NullReferenceException.
            string[] splitVersion = cvaVersion.Split('.');

            // Fewer than four parts throws a FormatException; parts after the fourth are ignored,
            // so "3.5.8.0.1" keeps 3, 5, 8 and 0.
            if (splitVersion.Length < 4)
            {
                throw new System.FormatException();
            }

            for(int i=0; i < 4; i++)
            {
                switch (i)
                {
                    case 0:
                        this.MajorVersion = splitVersion[i];
                        break;
                    case 1:
                        this.MinorVersion = splitVersion[i];
                        break;
                    case 2:
                        this.Revision = splitVersion[i];
                        break;
                    case 3:
                        this.Pass = splitVersion[i];
                        break;
                }
            }
        }
        /// <summary>
        /// Only major and minor are taken from version: "3.5" gives major 3 and minor 5, "3" leaves
        /// minor at "0", and any further parts are ignored. Revision and pass are stored as passed,
        /// even when they are null.
        /// </summary>
        public CVAVersionRevised(string version, string revision, string pass)
        {
            InitVersionFields();

            string[] splitVersion = version.Split('.');

            for (int i = 0; i < splitVersion.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        this.MajorVersion = splitVersion[i];
                        break;
                    case 1:
                        this.MinorVersion = splitVersion[i];
                        break;

                }
            }

            this.Revision = revision;
            this.Pass = pass;
        }

        private void InitVersionFields()
        {
            this.MajorVersion = "0";
            this.MinorVersion = "0";
            this.Revision = "0";
            this.Pass = "0";
        }

        public override string ToString()
        {
            return this.MajorVersion + "."
                + this.MinorVersion + "."
                + this.Revision + "."
                + this.Pass;
        }

        /// <summary>
        /// Negates == so that both operators treat nulls the same way.
        /// </summary>
        public static bool operator !=(CVAVersionRevised version1, CVAVersionRevised version2)
        {
            if (version1 == version2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Matching references, including two nulls, are equal. A single null is unequal. Otherwise
        /// all four parts must match by ordinal string comparison.
        /// </summary>
        public static bool operator ==(CVAVersionRevised version1, CVAVersionRevised version2)
        {
            if (ReferenceEquals(version1, version2))
            {
                return true;
            }
            if (ReferenceEquals(version1, null) || ReferenceEquals(version2, null))
            {
                return false;
            }
            if(version1.MajorVersion == version2.MajorVersion
                && version1.MinorVersion == version2.MinorVersion
                && version1.Revision == version2.Revision
                && version1.Pass == version2.Pass)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the same four parts as ==, but it reads version2's members directly, so a null
        /// argument throws. It is an overload for this type, not an override of object.Equals.
        /// </summary>
        public bool Equals(CVAVersionRevised version2)
        {
            if (this.MajorVersion == version2.MajorVersion
                && this.MinorVersion == version2.MinorVersion
                && this.Revision == version2.Revision
                && this.Pass == version2.Pass)
            {
                return true;
            }
            return false;
        }
    }
}
