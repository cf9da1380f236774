/*
 * Contract for holding off sleep and shutdown: one call returns a context, the other releases it.
 */
namespace Velmetor.Engine.AgentInterface {
 
    public interface IPowerManagement
    {
        IPowerManagementContext PreventSleepAndShutdown(string moduleId, int taskId, string msg);

        void EnableSleepAndShutdown(IPowerManagementContext ctx, string moduleId, int taskId, string msg);
    }

}
