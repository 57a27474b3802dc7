using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXVEVO.Client.Sccm2012.IntegrationKit;
using IXVEVO.Client.Sccm2012.IntegrationKit.CreateTaskSequence;
using IXVEVO.SCCM.SDK.TaskSequence;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The Settings page's task-sequence choices run through TaskSequenceWorker against an
    /// in-memory site holding a driver package, a package with a program, a distribution point and
    /// a task sequence that already has the kit's driver group (from an earlier run).
    /// </summary>
    public class TaskSequenceTests : IDisposable
    {
        private const string Site =
            "<site server='TSSRV' code='TSC'>" +
            "<SMS_SystemResourceList><RoleName>SMS Distribution Point</RoleName><NALPath>\\\\DP1</NALPath><ServerName>DP1</ServerName><SiteCode>TSC</SiteCode></SMS_SystemResourceList>" +
            "<SMS_DriverPackage><PackageID>TSC00003</PackageID><Name>Pack B</Name></SMS_DriverPackage>" +
            "<SMS_Package><PackageID>TSC00004</PackageID><Name>Soft</Name></SMS_Package>" +
            "<SMS_TaskSequencePackage><PackageID>TSC00010</PackageID><Name>Deploy</Name><Sequence type='object'><SMS_TaskSequence><Steps type='object[]'>" +
            "<SMS_TaskSequence_Group><Name>Install Operating System</Name><Steps type='object[]'>" +
            "<SMS_TaskSequence_ApplyNetworkSettingsAction><Name>Apply Network Settings</Name></SMS_TaskSequence_ApplyNetworkSettingsAction>" +
            "<SMS_TaskSequence_Group><Name>IXVEVO Driver Packs</Name><Steps type='object[]'>" +
            "<SMS_TaskSequence_ApplyDriverPackageAction><Name>Pack A</Name><DriverPackageID>TSC00001</DriverPackageID></SMS_TaskSequence_ApplyDriverPackageAction>" +
            "<SMS_TaskSequence_ApplyDriverPackageAction><Name>Pack B</Name><DriverPackageID>TSC00002</DriverPackageID></SMS_TaskSequence_ApplyDriverPackageAction>" +
            "</Steps></SMS_TaskSequence_Group>" +
            "<SMS_TaskSequence_SetupWindowsAndSMSAction><Name>Setup Windows and ConfigMgr</Name></SMS_TaskSequence_SetupWindowsAndSMSAction>" +
            "</Steps></SMS_TaskSequence_Group></Steps></SMS_TaskSequence></Sequence></SMS_TaskSequencePackage>" +
            "</site>";

        private readonly string dir = Path.Combine(Path.GetTempPath(), "ts-" + Guid.NewGuid().ToString("N"));
        private readonly WqlConnectionManager connection;

        public TaskSequenceTests()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "site.xml"), Site);
            connection = InMemorySite.Load(Path.Combine(dir, "site.xml")).Connect();
            GlobalSettingsHelper.ConnectionManager = connection;
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private TaskSequenceWorker Run(TaskSequenceMode mode)
        {
            TaskSequenceArgument argument = new TaskSequenceArgument { Mode = mode, TaskSequenceName = "New TS", TaskSequenceDescription = "Kit steps", TaskSequenceID = "TSC00010" };
            argument.DriverPackIDList.Add(new DriverStepInput { StepName = "Pack B", DriverPackID = "TSC00003", Description = "new B", SelectedPlatforms = { "8549" } });
            argument.SoftwarePackIDList.Add(new SoftwarePackInput { StepName = "Soft", SoftwarePackID = "TSC00004", Description = "soft", SelectedPlatforms = { "8549" }, Programs = new List<string> { "Install" } });
            TaskSequenceWorker worker = new TaskSequenceWorker(connection, argument, null, null, new List<string> { "DP1" });
            worker.DoWork();
            Assert.Null(worker.Error);
            Assert.True(worker.DistributionStatus);
            return worker;
        }

        private List<string> Query(string query, string property)
        {
            List<string> values = new List<string>();
            foreach (IResultObject row in connection.QueryProcessor.ExecuteQuery(query))
            {
                values.Add(row[property].StringValue);
            }
            return values;
        }

        /// <summary>The sequence of a task sequence package as Name(id)[steps], conditions as "?".</summary>
        private string Outline(string packageId)
        {
            return Outline(new TaskSequenceEditor(connection, connection.GetInstance("SMS_TaskSequencePackage.PackageID='" + packageId + "'")).TaskSequenceSteps);
        }

        private static string Outline(List<IResultObject> steps)
        {
            return string.Join(" ", steps.Select(s => s["Name"].StringValue + (s["DriverPackageID"].StringValue ?? s["PackageID"].StringValue)
                + (s.GetSingleItem("Condition") != null ? "?" : "") + (s.ObjectClass == "SMS_TaskSequence_Group" ? "[" + Outline(s.GetArrayItems("Steps")) + "]" : "")));
        }

        [Fact]
        public void None_OnlyDistributesThePackages()
        {
            Run(TaskSequenceMode.None);

            Assert.Equal(new[] { "TSC00003", "TSC00004" }, Query("SELECT * FROM SMS_DistributionPoint", "PackageID").OrderBy(id => id));
            Assert.Equal(new[] { "Deploy" }, Query("SELECT * FROM SMS_TaskSequencePackage", "Name"));
        }

        [Fact]
        public void New_CreatesATaskSequenceWithTheKitGroupsAndDistributesIt()
        {
            Run(TaskSequenceMode.AddToNew);

            string id = Query("SELECT * FROM SMS_TaskSequencePackage WHERE Name='New TS'", "PackageID").Single();
            Assert.Equal("IXVEVO Driver Packs[Pack BTSC00003?] IXVEVO Software Packs[SoftTSC00004? Restart Computer]", Outline(id));
            Assert.Contains(id, Query("SELECT * FROM SMS_DistributionPoint", "PackageID"));
        }

        [Fact]
        public void Existing_ReplacesTheKitsEarlierStepsAndKeepsTheOthers()
        {
            Run(TaskSequenceMode.AddToExisting);

            Assert.Equal("Install Operating System[Apply Network Settings IXVEVO Driver Packs[Pack ATSC00001 Pack BTSC00003?] Setup Windows and ConfigMgr"
                + " IXVEVO Software Packs[SoftTSC00004? Restart Computer]]", Outline("TSC00010"));
            Assert.Equal(new[] { "Deploy" }, Query("SELECT * FROM SMS_TaskSequencePackage", "Name"));
            Assert.Contains("TSC00010", Query("SELECT * FROM SMS_DistributionPoint", "PackageID"));
        }
    }
}
