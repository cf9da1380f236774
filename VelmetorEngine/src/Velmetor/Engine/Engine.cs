/*
 * Engine creates one ServerCommunicator and shares it with the agent interface and with the
 * heartbeat, module and task managers. It then starts and stops them in a fixed order. Start
 * brings up the communicator first, then heartbeats and modules, reports Online once modules have
 * started, and starts tasks last. Stop runs in reverse, tasks first and the communicator last, so
 * each component stops while the connection it was given is still running.
 */
using Velmetor.Engine.Manager;
using Velmetor.EngineBase;
using Velmetor.Utils;
using System;
using System.Diagnostics;
using System.Threading;

using static Velmetor.Utils.EventLog;
using Constants = Velmetor.Utils.Constants;
using Logger = Velmetor.Utils.Logger;

namespace Velmetor.Engine
{
    public class Engine : EngineBase.EngineBase
    {
        private readonly ServerCommunicator serverCommunicator;
        private readonly IAgentInterface agentInterface;
        private readonly HeartbeatManager heartbeatManager;
        private readonly ModuleManager moduleManager;
        private readonly TaskManager taskManager;
        private EventWaitHandle Event_ThreadRequest;

        public Engine()
        {
            this.serverCommunicator = new ServerCommunicator();
            this.agentInterface = new AgentInterfaceImpl(serverCommunicator);
            this.heartbeatManager = new HeartbeatManager(serverCommunicator);
            // The module manager receives the agent interface built just above, and the task
            // manager on the next line receives the module manager, so these constructions must
            // stay in this order.
            this.moduleManager = new ModuleManager(serverCommunicator, agentInterface);
            this.taskManager = new TaskManager(serverCommunicator, moduleManager);
        }

        public override void Start(Action<string>? trustFileAction, bool engineTrusted, bool bootstrapperTrusted)
        {
            Stopwatch startupStopwatch = new Stopwatch();
            startupStopwatch.Start();

            Logger.Initialize("Engine", true, true, true);
            Logger.Info("Engine wird gestartet!");

            serverCommunicator.Start();
            heartbeatManager.Start();
            moduleManager.Start(trustFileAction);
            // The Online heartbeat goes out only after moduleManager.Start has returned.
            heartbeatManager.SendHeartbeat(Velmetor.Engine.ServiceReference.HeartbeatType.Online);
            taskManager.Start();

            Logger.Info("Engine ist gestartet! ({0}ms)", startupStopwatch.ElapsedMilliseconds);
            WriteTo(Constants.GetProgramEventlogSource(), "Engine is started!", System.Diagnostics.EventLogEntryType.Information, 0);
        }


        public override void Stop(bool sendShutdown = true)
        {
            Stopwatch shutdownStopwatch = new Stopwatch();
            shutdownStopwatch.Start();

            Logger.Info("Engine wird gestoppt!");
            // The null-conditional call signals the handle only when it has been assigned; while
            // it is null this step is skipped.
            Event_ThreadRequest?.Set();

            taskManager.Stop();
            moduleManager.Stop();
            // sendShutdown is passed straight through to the heartbeat manager.
            heartbeatManager.Stop(sendShutdown);
            serverCommunicator.Stop();

            Logger.Info("Engine ist gestoppt! ({0}ms)", shutdownStopwatch.ElapsedMilliseconds);
            WriteTo(Constants.GetProgramEventlogSource(), "Engine is stopped!", System.Diagnostics.EventLogEntryType.Information, 0);
        }

        /// <summary>
        /// Der GC löscht die Instanz des Remote objektes in unbestimmten Zeitabständen.
        /// Damit es also für immer da ist müssen wir die InitializeLifetimeService methode überschreiben
        /// </summary>
        [Obsolete]
        public override object InitializeLifetimeService()
        {
            return null;
        }

    }
}
