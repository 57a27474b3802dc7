/*
 * Holds the descriptive fields of one driver pack as plain mutable strings, with no behavior,
 * validation or parsing beyond get and set.
 */
using System;

namespace IXVEVO.Client.Common
{
    /// <summary>
    /// Every backing field starts as an empty string, so a new instance returns "" rather than null
    /// from each property, though a setter still accepts null.
    /// </summary>
    public class DriverPackObject
    {
        private string id = string.Empty;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        private string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string version = string.Empty;
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        private string category = string.Empty;
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        /// <summary>
        /// The date is kept as text with no format enforced, so callers needing a date must parse
        /// it and handle failure.
        /// </summary>
        private string releasedDate = string.Empty;
        public string ReleasedDate
        {
            get { return releasedDate; }
            set { releasedDate = value; }
        }

        private string downloadLink = string.Empty;
        public string DownloadLink
        {
            get { return downloadLink; }
            set { downloadLink = value; }
        }

        /// <summary>
        /// Size is text rather than a number, so empty or non-numeric values pass through unchanged
        /// and any arithmetic requires parsing first.
        /// </summary>
        private string sizeInBytes = string.Empty;
        public string SizeInBytes
        {
            get { return sizeInBytes; }
            set { sizeInBytes = value; }
        }

        /// <summary>
        /// The hash is stored as given; nothing here computes it or checks its length or case.
        /// </summary>
        private string hashMD5 = string.Empty;
        public string HashMD5
        {
            get { return hashMD5; }
            set { hashMD5 = value; }
        }

        private string cvaLink = string.Empty;
        public string CvaLink
        {
            get { return cvaLink; }
            set { cvaLink = value; }
        }

        private string releaseNoteLink = string.Empty;
        public string ReleaseNoteLink
        {
            get { return releaseNoteLink; }
            set { releaseNoteLink = value; }
        }

        /// <summary>
        /// Set independently of CvaLink; nothing keeps the two consistent.
        /// </summary>
        private string cvaTitle = string.Empty;
        public string CvaTitle
        {
            get { return cvaTitle; }
            set { cvaTitle = value; }
        }

    }
}
