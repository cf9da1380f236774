using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Velmetor.Engine;
using Velmetor.Engine.ServiceReference;
using Velmetor.SharedTools;
using Xunit;

namespace Velmetor.Tests
{
    [Collection(nameof(Stub))]
    public class ServerCommunicatorTests
    {
        private static readonly Guid moduleId = new Guid(Stub.ModuleId);
        private readonly Stub stub;

        public ServerCommunicatorTests(Stub stub)
        {
            this.stub = stub;
        }

        private JObject Result(int taskId)
        {
            return stub.WaitFor("ReportTaskResult", r => (int)r["request"]["TaskId"] == taskId).FirstOrDefault();
        }

        [Fact]
        public void AHeartbeatIsAcceptedAndARefusedOneThrows()
        {
            var communicator = new ServerCommunicator();
            string credential = Utils.Registry.SettingsClass.CredentialIdentifier.ToString();

            Assert.True(communicator.SendHeartbeat(HeartbeatType.Online));
            Stub.Set("CredentialIdentifier", "");
            try
            {
                var ex = Assert.Throws<Exception>(() => communicator.SendHeartbeat(HeartbeatType.Online));
                Assert.Contains("CredentialIdentifier is empty", ex.Message);
            }
            finally
            {
                Stub.Set("CredentialIdentifier", credential);
            }

            Assert.Equal(credential, (string)stub.Records().Last(r => (string)r["returnCode"] == "0")["request"]["Authentication"]["CredentialIdentifier"]);
        }

        [Fact]
        public void OpenTasksAndHighAccuracyModulesComeBack()
        {
            int taskId = Stub.NewTaskId();
            stub.SetOpenWork(new[] { new { TaskId = taskId, TaskType = "Standard", ModuleIdentifier = Stub.ModuleId, StopTask = true, TaskAsXml = "/" } }, Stub.ModuleId);

            Assert.True(new ServerCommunicator().GetOpenTasksAndHighAccuracyModules(false, out List<Task> tasks, out List<Guid> modules));

            Task task = Assert.Single(tasks);
            Assert.Equal(taskId, task.TaskId);
            Assert.Equal(moduleId, task.ModuleIdentifier);
            Assert.True(task.StopTask);
            Assert.Equal("/", task.TaskAsXml);
            Assert.Equal(moduleId, Assert.Single(modules));
        }

        [Fact]
        public void ResultsAreDeliveredWholeCompressedOrBlankAndStopResultsToo()
        {
            var communicator = new ServerCommunicator();
            communicator.Start();
            int shortId = Stub.NewTaskId(), longId = Stub.NewTaskId(), blankId = Stub.NewTaskId(), stopId = Stub.NewTaskId();
            string longText = string.Concat(Enumerable.Repeat("free space\r\n", 60));

            communicator.SendTaskResult(moduleId, "1.2", TYPE.Standard, shortId, new string('a', 511));
            communicator.SendTaskResult(moduleId, "1.2", TYPE.Standard, longId, longText);
            communicator.SendTaskResult(moduleId, "1.2", TYPE.Standard, blankId, "  ");
            communicator.SendTaskStopResult(TYPE.Standard, stopId, true, "stopped");

            JObject whole = Result(shortId), compressed = Result(longId), blank = Result(blankId);
            JObject stop = stub.WaitFor("ReportTaskStopResult", r => (int)r["request"]["TaskId"] == stopId).Single();
            communicator.Stop();

            Assert.Equal("false", (string)whole["request"]["IsMessageCompressed"]);
            Assert.True((bool)whole["hashMatches"]);
            Assert.Equal("true", (string)compressed["request"]["IsMessageCompressed"]);
            Assert.Equal(longText.Replace("\r\n", "\n"), (string)compressed["message"]);
            Assert.True((bool)compressed["hashMatches"]);
            Assert.Equal("0", (string)blank["request"]["TotalNumberOfMessageParts"]);
            Assert.Equal("", (string)blank["message"]);
            Assert.Equal(Hash.GetHashString("  "), (string)blank["request"]["MessageHash"]);
            Assert.Equal("stopped", (string)stop["request"]["Message"]);
            Assert.Equal("true", (string)stop["request"]["Success"]);
        }

        [Fact]
        public void AResultSentWhileTheServerIsAwayIsDeliveredInOrderLater()
        {
            var communicator = new ServerCommunicator();
            communicator.Start();
            int first = Stub.NewTaskId(), second = Stub.NewTaskId(), third = Stub.NewTaskId();

            Stub.Set("WebServiceUrl", "https://localhost:1/WebService.asmx");
            communicator.SendTaskResult(moduleId, "1", TYPE.Standard, first, "first");
            communicator.SendTaskResult(moduleId, "1", TYPE.Standard, second, "second");
            System.Threading.Thread.Sleep(1000);
            Assert.Null(stub.Records().FirstOrDefault(r => (string)r["request"]?["TaskId"] == first.ToString()));

            Stub.Set("WebServiceUrl", stub.Url);
            communicator.SendTaskResult(moduleId, "1", TYPE.Standard, third, "third");
            Result(third);
            communicator.Stop();

            var order = stub.Records().Where(r => (string)r["operation"] == "ReportTaskResult").Select(r => (int)r["request"]["TaskId"]).ToList();
            Assert.True(order.IndexOf(first) >= 0 && order.IndexOf(first) < order.IndexOf(second) && order.IndexOf(second) < order.IndexOf(third));
        }
    }
}
