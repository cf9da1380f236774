using Velmetor.Engine.AgentInterface;
using Velmetor.Engine.ServiceReference;
using Velmetor.Module;
using System;
using Logger = Velmetor.Utils.Logger;

namespace Velmetor.Engine
{
    /// <summary>
    /// Hands what modules report on to the server.
    /// </summary>
    public class ModuleCallbacksImpl : MarshalByRefObject, IModuleCallbacks
    {
        private readonly ServerCommunicator serverCommunicator;

        public ModuleCallbacksImpl(ServerCommunicator serverCommunicator)
        {
            this.serverCommunicator = serverCommunicator;
        }

        public void SendResult(IModuleInterface module, int taskType, int taskId, string result)
        {
            // new Guid throws on a malformed Identifier, and that exception goes back to the
            // calling module.
            serverCommunicator.SendTaskResult(new Guid(module.Identifier), module.Version, (TYPE)taskType, taskId, result);
        }

        public void SendError(IModuleInterface module, int taskType, int taskId, string err)
        {
            Logger.Error("Module {0} ({1}), task type {2}, task {3}: {4}", module.Name, module.Identifier, taskType, taskId, err);
            // Logged locally first, because the forward to the server is skipped when
            // SendErrorsToServer is off.
            serverCommunicator.SendErrorToServer(module.Identifier, err);
        }

        public void ModuleUnloaded(IModuleInterface module)
        {
            Logger.Info("Module {0} ({1}) unloaded", module.Name, module.Identifier);
        }

        /// <summary>
        /// A null lease keeps this remoting object alive for good, so modules in other AppDomains
        /// can still call back after long idle periods.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
