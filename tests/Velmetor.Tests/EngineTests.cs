using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Velmetor.Tests
{
    [Collection(nameof(Stub))]
    public class EngineTests
    {
        private readonly Stub stub;

        public EngineTests(Stub stub)
        {
            this.stub = stub;
        }

        private static string EngineLog
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "Engine.log"); }
        }

        [Fact]
        public void TheEngineReportsItselfRunsAndStopsTasksAndShutsDown()
        {
            int runId = Stub.NewTaskId(), stopId = Stub.NewTaskId();
            stub.SetOpenWork(new object[]
            {
                new { TaskId = runId, TaskType = "OnStart", ModuleIdentifier = Stub.ModuleId, TaskAsXml = "/" },
                new { TaskId = stopId, TaskType = "Standard", ModuleIdentifier = Stub.ModuleId, StopTask = true }
            });
            int before = stub.Records().Count;

            var engine = new Engine.Engine();
            engine.Start(null, false, false);
            JObject result = stub.WaitFor("ReportTaskResult", r => (int)r["request"]["TaskId"] == runId).Single();
            JObject stop = stub.WaitFor("ReportTaskStopResult", r => (int)r["request"]["TaskId"] == stopId).Single();
            long logLength = new FileInfo(EngineLog).Length;
            engine.Stop();

            var heartbeats = stub.Records().Skip(before).Where(r => (string)r["operation"] == "ReportHeartbeat").ToList();
            Assert.Equal(new[] { "Start", "Online", "Shutdown" }, heartbeats.Select(r => (string)r["request"]["Type"]));
            JToken details = heartbeats[0]["request"]["BasicComputerInfo"];
            Assert.Equal("Architecture64bit", (string)details["Architecture"]);
            Assert.Equal(Environment.OSVersion.Version.Major.ToString(), (string)details["OperatingSystem"]["Version"]["Major"]);
            Assert.StartsWith("SPT-TEST:", (string)details["OperatingSystem"]["OtherTypeDescription"]);
            Assert.Contains("<Drive>/</Drive>", (string)result["message"]);
            Assert.Equal("true", (string)stop["request"]["Success"]);

            using (var log = new FileStream(EngineLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                log.Seek(logLength, SeekOrigin.Begin);
                Assert.Contains("Module DriveSpace (" + Stub.ModuleId + ") unloaded", new StreamReader(log).ReadToEnd());
            }
        }

        [Fact]
        public void TheTaskManagerGoesOnAfterAnUnknownModuleAndARefusingServer()
        {
            int unknownId = Stub.NewTaskId(), laterId = Stub.NewTaskId();
            stub.SetOpenWork(new[] { new { TaskId = unknownId, TaskType = "OnStart", ModuleIdentifier = Guid.NewGuid().ToString(), TaskAsXml = "/" } });
            string credential = Utils.Registry.SettingsClass.CredentialIdentifier.ToString();
            Func<JObject, bool> refused = r => (string)r["returnCode"] == "1";
            int refusedBefore = stub.WaitFor("GetTasksAndHighAccuracyModules", refused, 0).Count;

            var engine = new Engine.Engine();
            engine.Start(null, false, false);
            try
            {
                stub.WaitFor("GetTasksAndHighAccuracyModules", r => r.ToString().Contains(unknownId.ToString()));
                Stub.Set("CredentialIdentifier", "");
                Assert.True(stub.WaitFor("GetTasksAndHighAccuracyModules", refused, refusedBefore + 1).Count > refusedBefore);
                Stub.Set("CredentialIdentifier", credential);
                stub.SetOpenWork(new[] { new { TaskId = laterId, TaskType = "Standard", ModuleIdentifier = Stub.ModuleId, TaskAsXml = "/" } });

                Assert.Single(stub.WaitFor("ReportTaskResult", r => (int)r["request"]["TaskId"] == laterId));
            }
            finally
            {
                Stub.Set("CredentialIdentifier", credential);
                engine.Stop();
            }
        }
    }
}
