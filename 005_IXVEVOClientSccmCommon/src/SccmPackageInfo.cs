/*
 * Holds a package's Id, Name and Flags; ToString joins them with commas, e.g. "ABC00012, Tools,
 * 0".
 */
namespace IXVEVO.Client.SccmCommon
{
    using System;

    public class SccmPackageInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Flags { get; set; }

        public override string ToString()
        {
            return String.Format("{0}, {1}, {2}", Id, Name, Flags);
        }
    }
}
