/*
 * A hand-driven test form for BCUPackage and related calls, with every result or exception
 * appended to the read-only output box. Clicking "Use local source files" or "Use expected package
 * name" creates the shared bcuPackage instance, so one of them must come first. The presence check
 * and CVA-data load then call into that instance, and any exception they throw is caught and
 * printed. The connection and log passed to the constructor are shared by all handlers.
 */
namespace IXVEVO.Client.SccmIntegrationKit
{
    using global::IXVEVO.Client.Common;
    using global::IXVEVO.Client.SccmCommon;

    using IXVEVO.Client.SccmIntegrationKit.Package;

    using Microsoft.ConfigurationManagement.ManagementProvider;

    using System;
    using System.Windows.Forms;

    public partial class DebugPackageInstall : Form
    {
        /// <summary>
        /// Supplied by the caller and used for the package-presence check and the SMS_Package
        /// query.
        /// </summary>
        ConnectionManagerBase connection;
        SimpleLog log;
        /// <summary>
        /// Null until one of the two source buttons is clicked; each such click replaces the
        /// previous instance.
        /// </summary>
        BCUPackage bcuPackage;

        public DebugPackageInstall(ConnectionManagerBase connection, SimpleLog log)
        {
            InitializeComponent();
            this.connection = connection;
            this.log = log;
        }

        private void buttonLocal_Click(object sender, EventArgs e)
        {
            textBoxDebugOutput.AppendText("Using local files" + Environment.NewLine);
            string localDir = textBoxSourceDir.Text;
            // The directory text goes to BCUPackage unchecked, exactly as typed.
            bcuPackage = new BCUPackage(log, localDir);
        }

        private void buttonExpectedName_Click(object sender, EventArgs e)
        {
            textBoxDebugOutput.AppendText("Using expected name" + Environment.NewLine);
            bcuPackage = new BCUPackage(log);
        }

        private void buttonIsInstalled_Click(object sender, EventArgs e)
        {
            textBoxDebugOutput.AppendText("Calling IsPackagePresent()" + Environment.NewLine);
            try
            {
                // Exceptions from the lookup, or from bcuPackage still being null, land in the
                // catch below and print the full exception text.
                bool result = bcuPackage.IsPackagePresent(connection);
                textBoxDebugOutput.AppendText("result:" + result + Environment.NewLine);
            }
            catch (Exception ex)
            {
                textBoxDebugOutput.AppendText(ex.ToString());
            }
        }

        private void buttonLatestVersion_Click(object sender, EventArgs e)
        {

        }

        private void buttonExpectedFiles_Click(object sender, EventArgs e)
        {
            textBoxDebugOutput.AppendText("ExpectedFiles TBD" + Environment.NewLine);
        }

        private void buttonInstallPackage_Click(object sender, EventArgs e)
        {

        }

        private void buttonLoadCVAData_Click(object sender, EventArgs e)
        {
            textBoxDebugOutput.AppendText("Calling LoadCVAData()" + Environment.NewLine);
            try
            {
                bool result = bcuPackage.LoadCVAData();
                textBoxDebugOutput.AppendText("result:" + result + Environment.NewLine);
            }
            catch (Exception ex)
            {
                textBoxDebugOutput.AppendText(ex.ToString());
            }
        }

        private void buttonPkgList_Click(object sender, EventArgs e)
        {
            // Writes every SMS_Package name, one per line; with no try/catch here, a query failure
            // propagates out of the click handler.
            IResultObject resultObjColl = connection.QueryProcessor.ExecuteQuery("SELECT * FROM SMS_Package");
            foreach (IResultObject resultObj in resultObjColl)
            {
                textBoxDebugOutput.AppendText(resultObj["Name"].StringValue + Environment.NewLine);
            }
        }

        private void buttonDownload_Click(object sender, EventArgs e)
        {
            DownloadCVASoftpaq softpaqDownloader = new DownloadCVASoftpaq();
            try
            {
                // Task.Run runs the download off the UI thread, but .Result blocks this thread
                // until it ends, and failures arrive wrapped in an AggregateException; files go to
                // the TEMP directory.
                DownloadCVASoftpaq.DownloadStatus status = System.Threading.Tasks.Task.Run(() => softpaqDownloader.DownloadCVAFile(textBoxSoftpaqId.Text, Environment.GetEnvironmentVariable("TEMP"))).Result;
                // Enum.GetName prints the status member's name rather than its number.
                textBoxDebugOutput.AppendText(string.Format("Download result:{0}{1}", Enum.GetName(typeof(DownloadCVASoftpaq.DownloadStatus), status),Environment.NewLine));
            }
            catch (Exception ex)
            {
                textBoxDebugOutput.AppendText(ex.ToString()+Environment.NewLine);
            }
        }
    }
}
