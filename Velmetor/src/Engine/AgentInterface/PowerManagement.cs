/*
 * Reference-counts open power contexts. The first context opened sets the thread execution state
 * to keep the system required, and removing the last one sets it back to continuous only. Contexts
 * are opaque tokens kept in a set under one lock. Each open and release is logged with its module,
 * task and message. The nested struct pairs one open with one release so that a using block ends
 * the hold.
 */
using System;
using System.Collections.Generic;
using Velmetor.Utils;

namespace Velmetor.Engine.AgentInterface {
    /// <summary>
    /// Keeps the machine from sleeping while any context is open. Modules reach it from their own
    /// AppDomains, so it and its contexts are passed by reference and live as long as the process.
    /// </summary>
    public class PowerManagement : MarshalByRefObject, IPowerManagement
    {
        private readonly object lockContexts = new object();
        private readonly HashSet<IPowerManagementContext> openContexts = new HashSet<IPowerManagementContext>();

        public IPowerManagementContext PreventSleepAndShutdown(string moduleId, int taskId, string msg)
        {
            var ctx = new Context();
            lock (lockContexts)
            {
                // Only the step from zero to one open context calls into the OS. If two tasks open
                // contexts, there is one native call, and the second context is only added to the
                // set.
                if (openContexts.Count == 0)
                    NativeMethods.SetThreadExecutionState(NativeMethods.ES_CONTINUOUS | NativeMethods.ES_SYSTEM_REQUIRED);
                openContexts.Add(ctx);
            }
            Logger.Info("Sleep and shutdown prevented - module: {0}, task: {1}, message: {2}", moduleId, taskId, msg);
            return ctx;
        }

        public void EnableSleepAndShutdown(IPowerManagementContext ctx, string moduleId, int taskId, string msg)
        {
            lock (lockContexts)
            {
                // Remove returns false for an unknown or already released context, so a repeated
                // release cannot clear the state. With A and B open, releasing A leaves B, and the
                // state stays set.
                if (openContexts.Remove(ctx) && openContexts.Count == 0)
                    NativeMethods.SetThreadExecutionState(NativeMethods.ES_CONTINUOUS);
            }
            Logger.Info("Sleep and shutdown enabled - module: {0}, task: {1}, message: {2}", moduleId, taskId, msg);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Carries no data: each instance is a distinct token, and the set compares tokens by
        /// reference.
        /// </summary>
        private class Context : MarshalByRefObject, IPowerManagementContext
        {
            public override object InitializeLifetimeService()
            {
                return null;
            }
        }

        // This prevents sleep and shutdown until the disposable object leaves
        // the using scope.
        public struct AutoPreventSleepAndShutdown : IDisposable
        {
            IPowerManagement _pwrMgmt;
            string _moduleId;
            int _taskId;
            string _msg;

            IPowerManagementContext _ctx;

            /// <summary>
            /// The context opens at construction, so the hold starts here.
            /// </summary>
            public AutoPreventSleepAndShutdown(IPowerManagement pwrMgmt, string moduleId, int taskId, string msg)
            {
                _pwrMgmt = pwrMgmt;
                _moduleId = moduleId;
                _taskId = taskId;
                _msg = msg;

                _ctx = _pwrMgmt.PreventSleepAndShutdown(_moduleId, _taskId, _msg);
            }


            /// <summary>
            /// Reusing the stored module, task and message makes the release log line match the
            /// open one.
            /// </summary>
            public void Dispose()
            {
                _pwrMgmt.EnableSleepAndShutdown(_ctx, _moduleId, _taskId, _msg);
            }
        }

    }

    
}
