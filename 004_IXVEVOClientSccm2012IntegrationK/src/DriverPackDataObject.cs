/*
 * Holds the catalog details of one driver pack (title, version, id, links, size, MD5 hash)
 * together with its download or import status and whether it already exists in Configuration
 * Manager. Each new object starts as InProgress and not present in Configuration Manager.
 */
using IXVEVO.Client.Catalog;
using IXVEVO.Client.Common;
using IXVEVO.Client.Sccm2012.IntegrationKit;
using IXVEVO.Client.SccmCommon;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Serilog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    public class DriverPackDataObject
    {
        public string Title { get; set; }
        public string Version { get; set; }
        public string DownloadLink { get; set; }
        public string ReleaseNotesLink { get; set; }
        public string Id { get; set; }
        public string MD5Hash { get; set; }
        public DownloadImportStatus Status { get; set; }
        public bool ExistInConfigMgr { get; set; }
        public ulong Size { get; set; }
        /// <summary>
        /// Public list that callers append error messages to; it starts empty for each object.
        /// </summary>
        public List<string> Errors = new List<string>();

        public DriverPackDataObject(string title, string version, string id, string downloadLink, string releaseNotesLink, ulong size, string MD5)
        {
            this.Title = title;
            this.Version = version;
            this.Id = id;
            this.DownloadLink = downloadLink;
            this.ReleaseNotesLink = releaseNotesLink;
            this.Status = DownloadImportStatus.InProgress;
            this.ExistInConfigMgr = false;
            this.Size = size;
            this.MD5Hash = MD5;
        }

        ~DriverPackDataObject()
        {
            Errors.Clear();
            Errors = null;
        }
    }


}
