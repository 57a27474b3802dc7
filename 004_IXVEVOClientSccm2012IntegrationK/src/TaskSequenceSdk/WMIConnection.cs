/*
 * Supplies the provider connection for the task sequence helpers. A named server gets its own WQL
 * connection, made and connected in the constructor. A null server falls back to the console's
 * shared connection, and the site name and code are read from whichever connection is in use.
 */
using IXVEVO.Client.Sccm2012.IntegrationKit;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace IXVEVO.SCCM.SDK.TaskSequence
{
    /// <summary>
    /// The connection to a site's provider: with no server named, the console's own connection.
    /// </summary>
    public class WMIConnection
    {
        private ConnectionManagerBase connection;

        public WMIConnection(string server)
        {
            // With no server, the field stays null, and Connection falls back to the shared
            // connection.
            if (server != null)
            {
                connection = new WqlConnectionManager(new SmsNamedValuesDictionary());
                connection.Connect(server);
            }
        }

        public ConnectionManagerBase Connection
        {
            // Evaluated on every call, so a null-server instance always uses the connection
            // GlobalSettingsHelper holds at that moment.
            get { return connection ?? GlobalSettingsHelper.ConnectionManager; }
        }

        /// <summary>
        /// The site server's name.
        /// </summary>
        public string ServerSiteName
        {
            get { return (string)Connection.NamedValueDictionary["ServerName"]; }
        }

        public string ServerSiteCode
        {
            get { return (string)Connection.NamedValueDictionary["ConnectedSiteCode"]; }
        }
    }
}
