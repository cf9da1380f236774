using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Velmetor.Engine;
using Velmetor.Engine.Properties;
using Velmetor.Engine.ServiceReference;
using Velmetor.SharedTools;
using Xunit;

namespace Velmetor.Tests
{
    [Collection(nameof(Stub))]
    public class TaskResultCacheTests
    {
        private readonly Stub stub;

        public TaskResultCacheTests(Stub stub)
        {
            this.stub = stub;
        }

        private static SQLiteHelper CacheFile()
        {
            return new SQLiteHelper(ConstantResources.TaskResultCacheFileName, ConstantResources.TaskResultCachePassword, 1);
        }

        private static SQLiteHelper.DBItem Row(int taskId)
        {
            return CacheFile().ExecuteQueryFirstOrDefault(ConstantResources.TaskResultCacheQueryGetByTaskId,
                new SQLiteHelper.DBParameter(ConstantResources.TaskResultCacheParameterNameTaskId, taskId));
        }

        private static bool Cache(int taskId, ref string message, out string diffBaseHash)
        {
            return TaskResultCache.GetInstance().Cache(taskId, ref message, out _, out _, out diffBaseHash);
        }

        [Fact]
        public void AResultGoesWholeThenNotAgainThenAsAPatch()
        {
            var communicator = new ServerCommunicator();
            communicator.Start();
            int taskId = Stub.NewTaskId();
            string text = string.Concat(Enumerable.Range(0, 300).Select(i => "line " + i + "\n"));
            string changed = text.Replace("line 150\n", "line 150 changed\n");
            var moduleId = new Guid(Stub.ModuleId);

            // The first send goes whole, the identical second one must not be sent, and the third
            // goes as a patch against the first.
            communicator.SendTaskResult(moduleId, "1", TYPE.Standard, taskId, text);
            communicator.SendTaskResult(moduleId, "1", TYPE.Standard, taskId, text);
            communicator.SendTaskResult(moduleId, "1", TYPE.Standard, taskId, changed);
            var results = stub.WaitFor("ReportTaskResult", r => (int)r["request"]["TaskId"] == taskId, 2);
            // Leaves time for any further result to be recorded before the exact count below.
            System.Threading.Thread.Sleep(500);
            communicator.Stop();

            // A count of 0 makes WaitFor read the records once without waiting.
            Assert.Equal(2, stub.WaitFor("ReportTaskResult", r => (int)r["request"]["TaskId"] == taskId, 0).Count);
            Assert.True((bool)results[0]["hashMatches"]);
            Assert.Equal(text, (string)results[0]["message"]);
            JObject patch = results[1];
            Assert.Equal(Hash.GetHashString(text), (string)patch["request"]["DiffBaseHash"]);
            Assert.Equal(Hash.GetHashString(changed), (string)patch["request"]["MessageHash"]);
            Assert.Contains("changed", (string)patch["message"]);
            // One changed line out of 300 should make the patch much shorter than the full text.
            Assert.True(((string)patch["message"]).Length < changed.Length);
        }

        [Fact]
        public void APatchThatIsNotShorterIsNotUsed()
        {
            int taskId = Stub.NewTaskId();
            string message = "abc";
            Cache(taskId, ref message, out _);

            message = "xyz";
            // A patch from "abc" to "xyz" is no shorter than "xyz" itself, so the whole message
            // stays and no base hash is given.
            Assert.False(Cache(taskId, ref message, out string diffBaseHash));

            Assert.Equal("xyz", message);
            Assert.Null(diffBaseHash);
        }

        [Fact]
        public void AnEntryOlderThanSevenDaysIsGoneOnceTheCacheIsOpenedAgain()
        {
            int oldId = Stub.NewTaskId(), newId = Stub.NewTaskId();
            string message = "result";
            Cache(oldId, ref message, out _);
            Cache(newId, ref message, out _);
            Assert.InRange(DateTime.Parse(Row(newId).GetString("DateOfModification")), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
            // Eight days back puts this row past the seven-day limit.
            CacheFile().ExecuteScript("update taskresultcache set DateOfModification = @Date where TaskID = @TaskId", new System.Collections.Generic.List<SQLiteHelper.DBParameter>
            {
                new SQLiteHelper.DBParameter("@Date", DateTime.UtcNow.AddDays(-8)),
                new SQLiteHelper.DBParameter("@TaskId", oldId)
            });

            // Clearing the singleton makes the next GetInstance open the cache again, which is
            // when old rows are removed.
            typeof(TaskResultCache).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            TaskResultCache.GetInstance();

            Assert.Null(Row(oldId));
            Assert.NotNull(Row(newId));
        }

        [Fact]
        public void AnUnreadableRowIsReplaced()
        {
            int taskId = Stub.NewTaskId();
            // The ServerExpectedResponse of this row cannot be read, so Cache has to overwrite the
            // row rather than fail.
            CacheFile().ExecuteScript("insert into taskresultcache (TaskID, Hash, Message, ServerExpectedResponse) values (@TaskId, 'x', 'y', 'unreadable')",
                new SQLiteHelper.DBParameter("@TaskId", taskId));
            string message = "result";

            Assert.False(Cache(taskId, ref message, out _));

            Assert.Equal("result", message);
            Assert.Equal(Hash.GetHashString("result"), Row(taskId).GetString("Hash"));
            // Once the row is replaced, the same message counts as already cached.
            Assert.True(Cache(taskId, ref message, out _));
        }
    }
}
