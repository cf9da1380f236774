using System;

namespace Velmetor.Engine.AgentInterface {
    public class PowerManagement
    {
        // This prevents sleep and shutdown until the disposable object leaves
        // the using scope.
        public struct AutoPreventSleepAndShutdown : IDisposable
        {
            /// <summary>
            /// The struct is meant to be declared in a using statement; a copy disposed separately
            /// would release the same context a second time.
            /// </summary>
            IPowerManagement _pwrMgmt;
            string _moduleId;
            int _taskId;
            string _msg;

            IPowerManagementContext _ctx;

            public AutoPreventSleepAndShutdown(IPowerManagement pwrMgmt, string moduleId, int taskId, string msg)
            {
                _pwrMgmt = pwrMgmt;
                _moduleId = moduleId;
                _taskId = taskId;
                _msg = msg;

                // Sleep and shutdown are blocked from construction onward, so create this right
                // before the guarded work.
                _ctx = _pwrMgmt.PreventSleepAndShutdown(_moduleId, _taskId, _msg);
            }


            public void Dispose()
            {
                // The same module id, task id and message passed at construction are handed back
                // with the context.
                _pwrMgmt.EnableSleepAndShutdown(_ctx, _moduleId, _taskId, _msg);
            }
        }

    }

    
}
