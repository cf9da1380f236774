/*
 * Lets a module report a task's result or error by task type and id, and announce its unload.
 */
using Velmetor.Module;
namespace Velmetor.Engine.AgentInterface {

    public interface IModuleCallbacks
    {
        void SendResult(IModuleInterface module, int taskType, int taskId, string result);

        void SendError(IModuleInterface module, int taskType, int taskId, string err);

        void ModuleUnloaded(IModuleInterface module);
    }

}
