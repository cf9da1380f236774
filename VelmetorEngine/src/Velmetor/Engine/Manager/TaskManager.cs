using System;
using System.Collections.Generic;
using System.Threading;
using Velmetor.Engine.ServiceReference;
using Velmetor.Module;
using Velmetor.Utils;
using Velmetor.Utils.Registry;

namespace Velmetor.Engine.Manager
{
    /// <summary>
    /// Asks the server for open tasks every NewTaskLookUpIntervallInMiliseconds, the first time for
    /// the on-start tasks only, and hands each task to its module on a pool thread.
    /// </summary>
    public class TaskManager
    {
        private readonly ServerCommunicator serverCommunicator;
        private readonly ModuleManager moduleManager;
        /// <summary>
        /// Manual reset: once Stop sets it, every wait returns at once until Start resets it.
        /// </summary>
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private Thread thread;

        public TaskManager(ServerCommunicator serverCommunicator, ModuleManager moduleManager)
        {
            this.serverCommunicator = serverCommunicator;
            this.moduleManager = moduleManager;
        }

        public void Start()
        {
            // Reset before the new thread starts. Otherwise a previous Stop would end the new loop
            // after its first round.
            stopEvent.Reset();
            // Background, so this thread alone never keeps the process alive.
            thread = new Thread(LookUpTasks) { Name = "TaskManager", IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            stopEvent.Set();
            // Waits for the lookup loop only. Work items already queued on the pool may still be
            // running.
            thread?.Join();
        }

        /// <summary>
        /// A failed round is logged, and the next one comes after the interval as usual.
        /// </summary>
        private void LookUpTasks()
        {
            bool onlyTaskTypeOnStart = true;

            // do-while, so the first round runs at once instead of after one interval.
            do
            {
                try
                {
                    serverCommunicator.GetOpenTasksAndHighAccuracyModules(onlyTaskTypeOnStart, out List<Task> taskList, out List<Guid> highAccuracyModuleList);
                    // Cleared only after a successful call. While the server keeps failing, every
                    // round asks for the on-start tasks only.
                    onlyTaskTypeOnStart = false;

                    foreach (Guid moduleIdentifier in highAccuracyModuleList)
                    {
                        IModuleInterface module = moduleManager.GetModule(moduleIdentifier);
                        if (module == null)
                            Logger.Warning("High accuracy for module {0}, which is not loaded", moduleIdentifier);
                        else
                            module.SetHighAccuracy();
                    }

                    // module and task are declared inside the loop, so each queued work item
                    // captures its own pair.
                    foreach (Task task in taskList)
                    {
                        IModuleInterface module = moduleManager.GetModule(task.ModuleIdentifier);
                        if (module == null)
                            Logger.Error("Task {0} is for module {1}, which is not loaded", task.TaskId, task.ModuleIdentifier);
                        else
                            ThreadPool.QueueUserWorkItem(_ => Execute(module, task));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
            while (!stopEvent.WaitOne(SettingsClass.NewTaskLookUpIntervallInMiliseconds));
        }

        /// <summary>
        /// Runs the task, or stops it and reports Stop's outcome.
        /// </summary>
        private void Execute(IModuleInterface module, Task task)
        {
            try
            {
                if (task.StopTask)
                {
                    bool success = module.Stop(task.TaskId, task.TaskAsXml);
                    serverCommunicator.SendTaskStopResult(task.TaskType, task.TaskId, success, string.Empty);
                }
                else
                {
                    module.Run(task.TaskId, task.TaskAsXml);
                }
            }
            catch (Exception ex)
            {
                // Caught here because an unhandled exception on a pool thread would end the
                // process.
                Logger.Error(ex, "Task {0} on module {1} failed", task.TaskId, task.ModuleIdentifier);
            }
        }
    }
}
