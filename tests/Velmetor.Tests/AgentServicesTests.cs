using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Xml.Linq;
using Velmetor.Engine;
using Velmetor.Engine.AgentInterface;
using Velmetor.Engine.Manager;
using Velmetor.Module;
using Velmetor.Utils;
using Xunit;

namespace Velmetor.Tests
{
    [Collection(nameof(Stub))]
    public class AgentServicesTests
    {
        private readonly Stub stub;

        public AgentServicesTests(Stub stub)
        {
            this.stub = stub;
        }

        private XElement ResultOf(int taskId)
        {
            var record = stub.WaitFor("ReportTaskResult", r => (int)r["request"]["TaskId"] == taskId).Single();
            return XElement.Parse((string)record["message"]);
        }

        [Fact]
        public void TheExampleModuleReachesEveryServiceFromItsOwnDomain()
        {
            var communicator = new ServerCommunicator();
            var agent = new AgentInterfaceImpl(communicator);
            var modules = new ModuleManager(communicator, agent);
            communicator.Start();
            modules.Start(null);
            try
            {
                IModuleInterface module = modules.GetModule(new Guid(Stub.ModuleId));
                Assert.True(RemotingServices.IsTransparentProxy(module));
                int first = Stub.NewTaskId(), second = Stub.NewTaskId();

                Assert.True(module.Run(first, "/"));
                Assert.True(module.Run(second, "/"));

                XElement firstResult = ResultOf(first), secondResult = ResultOf(second);
                Assert.Equal("SPT-TEST", (string)firstResult.Element("SupportTag"));
                Assert.Equal((string)firstResult.Element("FreeBytes"), (string)secondResult.Element("FreeBytesLastRun"));
                Assert.Equal((string)secondResult.Element("FreeBytes"), new SettingsDatabaseImpl().GetCustomData("FreeSpace /"));

                Assert.Equal(NativeMethods.ES_CONTINUOUS, NativeMethods.SetThreadExecutionState(NativeMethods.ES_CONTINUOUS));
                using (new PowerManagement.AutoPreventSleepAndShutdown(agent.PowerManagement, Stub.ModuleId, first, "test"))
                {
                    using (new PowerManagement.AutoPreventSleepAndShutdown(agent.PowerManagement, Stub.ModuleId, second, "test"))
                    {
                    }

                    Assert.Equal(NativeMethods.ES_CONTINUOUS | NativeMethods.ES_SYSTEM_REQUIRED,
                        NativeMethods.SetThreadExecutionState(NativeMethods.ES_CONTINUOUS | NativeMethods.ES_SYSTEM_REQUIRED));
                }

                Assert.Equal(NativeMethods.ES_CONTINUOUS, NativeMethods.SetThreadExecutionState(NativeMethods.ES_CONTINUOUS));
            }
            finally
            {
                modules.Stop();
                communicator.Stop();
            }
        }

        [Fact]
        public void AKeyThatWasNeverSetReadsAsNull()
        {
            Assert.Null(new SettingsDatabaseImpl().GetCustomData(Guid.NewGuid().ToString()));
        }
    }

    [Collection(nameof(Stub))]
    public class ModuleBaseTests
    {
        public class Sample
        {
            public int Value;
        }

        private class Callbacks : MarshalByRefObject, IModuleCallbacks
        {
            public readonly List<string> Results = new List<string>();
            public int Unloaded;

            public void SendResult(IModuleInterface module, int taskType, int taskId, string result) { Results.Add(taskType + "/" + taskId + ":" + result); }
            public void SendError(IModuleInterface module, int taskType, int taskId, string err) { }
            public void ModuleUnloaded(IModuleInterface module) { Unloaded++; }
        }

        private class Agent : IAgentInterface
        {
            public IModuleCallbacks ModuleCallbacks { get; } = new Callbacks();
            public ILogger Logger { get; } = new LoggerImpl();
            public ISettingsClass SettingsClass { get; } = new SettingsClassImpl();
            public ISettingsDatabase SettingsDatabase { get { return null; } }
            public IPowerManagement PowerManagement { get { return null; } }
        }

        private class TestModule : ModuleBase
        {
            public int Stops;

            public override bool Run(int taskId, string taskAsXml)
            {
                SendResult(taskId, new Sample { Value = 42 });
                return true;
            }

            public override bool Stop(int taskId = Shutdown, string taskAsXml = "")
            {
                Stops++;
                return true;
            }

            public WaitUntilHighAccuracyOrModuleUnloadingResult Wait(int timeOutInMilliseconds)
            {
                return WaitUntilHighAccuracyOrModuleUnloading(timeOutInMilliseconds);
            }

            public WaitUntilHighAccuracyOrModuleUnloadingResult WaitOrCancel(int timeOutInMilliseconds)
            {
                var worker = new System.ComponentModel.BackgroundWorker();
                return WaitUntilHighAccuracyOrModuleUnloadingOrBackgroundWorkerIsCancellationPending(ref worker, timeOutInMilliseconds);
            }
        }

        private static TestModule Initialized(Agent agent)
        {
            var module = new TestModule();
            module.Initialize(agent, Stub.ModuleId, "Test", "1.0");
            return module;
        }

        [Fact]
        public void InitializeWithoutAnAgentThrows()
        {
            Assert.Throws<ArgumentNullException>(() => new TestModule().Initialize(null, Stub.ModuleId, "Test", "1.0"));
        }

        [Fact]
        public void UnloadStopsOnceAndReportsOnce()
        {
            var agent = new Agent();
            TestModule module = Initialized(agent);

            module.Unload();
            module.Unload();
            module.Dispose();

            Assert.Equal(1, module.Stops);
            Assert.Equal(1, ((Callbacks)agent.ModuleCallbacks).Unloaded);
        }

        [Fact]
        public void WaitingEndsOnTimeoutHighAccuracyOrUnloading()
        {
            TestModule module = Initialized(new Agent());
            var reason = ModuleBase.WaitUntilHighAccuracyOrModuleUnloadingResult.RETURN_REASON.TIMEOUT;

            var result = module.Wait(300);
            Assert.Equal((reason, 400), (result.ReturnReason, result.WaitMilliseconds));

            module.SetHighAccuracy();
            result = module.Wait(5000);
            reason = ModuleBase.WaitUntilHighAccuracyOrModuleUnloadingResult.RETURN_REASON.HIGH_ACCURACY_ON;
            Assert.Equal((reason, 100), (result.ReturnReason, result.WaitMilliseconds));
            result = module.WaitOrCancel(5000);
            Assert.Equal((reason, 100), (result.ReturnReason, result.WaitMilliseconds));

            module.Unload();
            result = module.Wait(5000);
            reason = ModuleBase.WaitUntilHighAccuracyOrModuleUnloadingResult.RETURN_REASON.UNLOADING;
            Assert.Equal((reason, 0), (result.ReturnReason, result.WaitMilliseconds));
        }

        [Fact]
        public void SendResultWithAnObjectSendsItsXml()
        {
            var agent = new Agent();

            Initialized(agent).Run(7, "");

            string result = Assert.Single(((Callbacks)agent.ModuleCallbacks).Results);
            Assert.StartsWith("0/7:<?xml", result);
            Assert.Contains("<Value>42</Value>", result);
        }
    }
}
