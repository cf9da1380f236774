namespace Velmetor.Module
{
    using System;
    using System.Threading;
    using System.Runtime.ExceptionServices;
    using Velmetor.Engine;
    using Velmetor.Utils;
    using Velmetor.SharedTools;

    /// <summary>
    /// Base for every module. Initialize must succeed before Run, the send methods or Unload, since
    /// they call through AgentInterface. Instances are passed between AppDomains by reference.
    /// </summary>
    public abstract class ModuleBase : MarshalByRefObject, IModuleInterface, IDisposable
    {
        #region Member Fields

        /// <summary>
        /// AgentInterface is inherited into all loaded modules
        /// </summary>
        protected IAgentInterface AgentInterface;
        /// <summary>
        /// These three hold null until Initialize stores them, and a failed Initialize leaves
        /// earlier values in place.
        /// </summary>
        private string moduleIdentifier;
        private string moduleVersion;
        private string moduleName;
        private bool moduleInitialized;

        /// <summary>
        /// This is the taskId Stop receives when called from Dispose.
        /// </summary>
        protected const Int32 Shutdown = -1;

        /// <summary>
        /// Holds the indicator if the module has to shut down
        /// </summary>
        protected bool IsUnloading;
        // high accuracy data
        private DateTime _lastHighAccuracyTime;

        // performance monitoring
        private Timer performanceTimer;

        private bool _disposed;

        public class WaitUntilHighAccuracyOrModuleUnloadingResult
        {
            /// <summary>
            /// This is the sum of requested sleep steps, not measured elapsed time.
            /// </summary>
            public int WaitMilliseconds = 0;
            /// <summary>
            /// UNKNOWN is only the initial value; every return path of the wait methods sets
            /// another reason.
            /// </summary>
            public RETURN_REASON ReturnReason = RETURN_REASON.UNKNOWN;
            public enum RETURN_REASON {
                UNKNOWN,
                UNLOADING,
                HIGH_ACCURACY_ON,
                TIMEOUT,
                BACKGROUNDWORKER_CANCELLATIONPENDING
            }
        }
        #endregion
        #region Public Abstract Methods 

        /// <summary>
        /// Runs the module
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="taskAsXml"></param>
        /// <returns>Success</returns>
        public abstract bool Run(int taskId, string taskAsXml);

        /// <summary>
        /// Stops the module
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="taskAsXml"></param>
        /// <returns>Success</returns>
        public virtual bool Stop(int taskId = Shutdown, string taskAsXml = "")
        {
            // The default does nothing and reports success; Dispose ignores the return value.
            return true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Holds the identifier of the module
        /// </summary>
        public string Identifier
        {
            get { return moduleIdentifier; }
        }

        /// <summary>
        /// Holds the version of the module
        /// </summary>
        public string Version
        {
            get { return moduleVersion; }
        }

        /// <summary>
        /// Holds the name of the module
        /// </summary>
        public string Name
        {
            get { return moduleName; }
        }

        /// <summary>
        /// Holds the initialization state of the module
        /// </summary>
        public bool IsInitialized
        {
            get { return moduleInitialized; }
        }

        /// <summary>
        /// Holds the current tag from agent config (for supporters only)
        /// </summary>
        public string SupportTag
        {
            get
            {
                // Read through the agent on every access; nothing is cached here.
                if (AgentInterface != null) {
                    return AgentInterface.SettingsClass.SupportTag;
                }
                else {
                    // This fallback tag is returned when no agent interface has been set.
                    return "SPTx";
                }
            }
        }

        #endregion

        #region Public Base Method Implementations

        /// <summary>
        /// A method called to get the lifetime service
        /// </summary>
        /// <returns>null</returns>
        public override object InitializeLifetimeService()
        {
            // this is needed for contol of the object in the remoted appdomain
            return null;
        }

        ~ModuleBase()
        {
            // Passing false skips Stop and the agent callback, which are not run from the
            // finalizer thread.
            this.Dispose(false);
        }

        #endregion

        #region Initialize Module

        /// <summary>
        /// Initializes the module parameters
        /// </summary>
        /// <param name="AgentInterface"></param>
        /// <param name="identifier">unique module identifier</param>
        /// <param name="name">module name readable</param>
        /// <param name="version">module version</param>
        public void Initialize(IAgentInterface AgentInterface, string identifier, string name, string version)
        {
            // Stored before the null check, so a null argument also drops an interface from an
            // earlier call, and SupportTag then returns the fallback.
            this.AgentInterface = AgentInterface;
            
            // The logger is set up before the null check so that failure can be logged.
            Logger.Initialize(name, false, false, true);
            
            // Throwing here leaves IsInitialized unchanged and registers no handler or timer.
            if (AgentInterface == null)
            {
                Logger.Error("AgentInterface not initialized!");
                throw new ArgumentNullException("global AgentInterface");
            }

            this.moduleIdentifier = identifier;
            this.moduleName = name;
            this.moduleVersion = version;
            this.IsUnloading = false;
            // Resetting this lets a later Dispose run Stop and report the unload again after
            // re-initialization.
            this._disposed = false;

            // register unhandled exception handler and enable monitoring; a repeated Initialize
            // keeps one handler and one timer
            System.AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
            System.AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            this.performanceTimer?.Dispose();

            if (AgentInterface.SettingsClass.DoMonitoring)
            {
                // The Monitoring* properties read in the callback require this flag. Once enabled
                // it cannot be switched back off. The timer first fires after five minutes, then
                // every five minutes. The field keeps it referenced so it is not collected.
                System.AppDomain.MonitoringIsEnabled = true;
                this.performanceTimer = new Timer(PerformanceTimerCallback, null, TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(5));
            }
            // This setting applies to every later HTTP request in this AppDomain, not just this
            // module's.
            System.Net.ServicePointManager.Expect100Continue = false;
            // Set last, so a throw from any earlier step, including reading SettingsClass, leaves
            // it as it was.
            this.moduleInitialized = true;
        }

        // periodically log performance data
        private void PerformanceTimerCallback(object state)
        {
            // Runs on a thread-pool thread. CPU time and total allocated bytes are running totals,
            // so only the growth between two entries shows use in that five-minute span. Memory 1
            // is the bytes that survived the last collection and are referenced from this domain.
            Logger.Info("CPU-Time: {0}", System.AppDomain.CurrentDomain.MonitoringTotalProcessorTime);
            Logger.Info("Memory 1: {0}", System.AppDomain.CurrentDomain.MonitoringSurvivedMemorySize);
            Logger.Info("Memory 2: {0}", System.AppDomain.CurrentDomain.MonitoringTotalAllocatedMemorySize);
        }

        /// <summary>
        /// The attribute lets this handler run for corrupted-state exceptions such as access
        /// violations too. It only logs and does not keep the process from ending.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // The handler is registered only after Name and Version are stored, so both are set
            // when it runs.
            Logger.Error("Unhandled exception in: {0} / Version: {1}", Name, Version);
        }

        #endregion

        #region Module unloading

        /// <summary>
        /// Sets the IsUnloading member
        /// </summary>
        public void Unload()
        {
            // The flag is set first so wait loops on other threads return UNLOADING. Dispose then
            // stops the module and reports it unloaded.
            this.IsUnloading = true;
            // Unlike Dispose(), this does not suppress finalization; after a successful
            // Dispose(true) the finalizer's Dispose(false) returns at once because the object is
            // already marked disposed.
            this.Dispose(true);
        }

        /// <summary>
        /// Sends the information about the module being successfully unloaded to the modules manager
        /// </summary>
        protected void UnloadedSuccessfull()
        {
            // Requires a successful Initialize; with a null AgentInterface this throws
            // NullReferenceException.
            AgentInterface.ModuleCallbacks.ModuleUnloaded(this);
        }

        #endregion
        #region Communication to the Agent

        /// <summary>
        /// Relays the results of the module to the core
        /// </summary>
        /// <param name="taskType">Holds the type of the task</param>
        /// <param name="taskId">Holds the ID of the task</param>
        /// <param name="result">String representation of the result</param>
        protected void SendResult(int taskType, int taskId, string result)
        {
            AgentInterface.ModuleCallbacks.SendResult(this, taskType, taskId, result);
        }

        protected void SendResult(int taskId, String resultString)
        {
            // Results sent without a task type use type 0.
            SendResult(0, taskId, resultString);
        }
        
        protected void SendResult(int taskId, Object obj)
        {
            // The object is sent as its XML serialization through the string overload.
            SendResult(taskId, Serialization.SerializeObjectToXML(obj));
        }

        /// <summary>
        /// Sends an error originated from the module to the core
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="taskType"></param>
        /// <param name="taskId"></param>
        protected void SendError(Exception ex, int taskType = -1, int taskId = -1)
        {
            // ToString includes the exception type, message and stack trace.
            SendError(ex.ToString(), taskType, taskId);
        }

        /// <summary>
        /// Sends an error originated from the module to the core
        /// </summary>
        /// <param name="err"></param>
        /// <param name="taskType"></param>
        /// <param name="taskId"></param>
        protected void SendError(string err, int taskType = -1, int taskId = -1)
        {
            // -1 is passed on unchanged when the caller gives no task type or task id.
            AgentInterface.ModuleCallbacks.SendError(this, taskType, taskId, err);
        }

        #endregion

        #region Handling High Accuracy State

        // called from command handling
        public void SetHighAccuracy()
        {
            // UTC keeps the three-minute window from shifting when local time changes.
            this._lastHighAccuracyTime = DateTime.UtcNow;
        }

        protected bool GetHighAccuracy() {
            // High accuracy counts as on for three minutes after the last SetHighAccuracy call.
            // Example: set at 10:00:00 UTC, it reads true until 10:03:00. Before any call the
            // field holds DateTime.MinValue, so it reads false.
            return ((this._lastHighAccuracyTime + new TimeSpan(0, 0, 3, 0)) > DateTime.UtcNow);
        }

        protected WaitUntilHighAccuracyOrModuleUnloadingResult WaitUntilHighAccuracyOrModuleUnloading(int timeOutInMilliseconds, int minWaitBeforeFirstHighAccuracyCheckInMilliseconds = 100, int stepsInMilliseconds = 100) {
            WaitUntilHighAccuracyOrModuleUnloadingResult result = new WaitUntilHighAccuracyOrModuleUnloadingResult();
            // This is a snapshot taken on entry; later changes do not affect the initial delay.
            bool didAlreadyHighAccuracy = this.GetHighAccuracy();

            // The loop uses <=, so the final check happens at the timeout itself and one more step
            // is slept. Example: timeout 1000, step 100 gives checks at 0 through 1000 and returns
            // TIMEOUT with WaitMilliseconds 1100. A negative timeout returns TIMEOUT at once with
            // 0. A zero step never advances the counter, so only unloading or high accuracy can
            // end the loop.
            while (result.WaitMilliseconds <= timeOutInMilliseconds) {
                if (this.IsUnloading) {
                    result.ReturnReason = WaitUntilHighAccuracyOrModuleUnloadingResult.RETURN_REASON.UNLOADING;
                    return result;
                }

                // If high accuracy was already on at entry, the first minWait milliseconds are
                // slept through, so a caller looping on this method still pauses between rounds
                // instead of returning HIGH_ACCURACY_ON immediately.
                if (didAlreadyHighAccuracy && result.WaitMilliseconds < minWaitBeforeFirstHighAccuracyCheckInMilliseconds) {
                    // The warm-up is counted in whole steps: minWait 150 with step 100 sleeps 200
                    // ms before high accuracy is checked.
                    Thread.Sleep(stepsInMilliseconds);
                    result.WaitMilliseconds += stepsInMilliseconds;
                    continue;
                }

                // Read again each step, so a SetHighAccuracy call from another thread ends the
                // wait after at most one more step once the warm-up is over.
                if (this.GetHighAccuracy()) {
                    result.ReturnReason = WaitUntilHighAccuracyOrModuleUnloadingResult.RETURN_REASON.HIGH_ACCURACY_ON;
                    return result;
                }

                Thread.Sleep(stepsInMilliseconds);
                result.WaitMilliseconds += stepsInMilliseconds;
            }

            result.ReturnReason = WaitUntilHighAccuracyOrModuleUnloadingResult.RETURN_REASON.TIMEOUT;

            return result;
        }

        /// <summary>
        /// Same loop as WaitUntilHighAccuracyOrModuleUnloading, with the worker's cancellation as
        /// an extra exit. The worker must not be null. CancellationPending only turns true after
        /// CancelAsync, which requires WorkerSupportsCancellation.
        /// </summary>
        protected WaitUntilHighAccuracyOrModuleUnloadingResult WaitUntilHighAccuracyOrModuleUnloadingOrBackgroundWorkerIsCancellationPending(ref System.ComponentModel.BackgroundWorker backgroundWorker, int timeOutInMilliseconds, int minWaitBeforeFirstHighAccuracyCheckInMilliseconds = 100, int stepsInMilliseconds = 100) {
            WaitUntilHighAccuracyOrModuleUnloadingResult result = new WaitUntilHighAccuracyOrModuleUnloadingResult();
            bool didAlreadyHighAccuracy = this.GetHighAccuracy();

            while (result.WaitMilliseconds <= timeOutInMilliseconds) {
                // Cancellation is checked before unloading, so CANCELLATIONPENDING is reported
                // when both hold.
                if (backgroundWorker.CancellationPending) {
                    result.ReturnReason = WaitUntilHighAccuracyOrModuleUnloadingResult.RETURN_REASON.BACKGROUNDWORKER_CANCELLATIONPENDING;
                    return result;
                }

                if (this.IsUnloading) {
                    result.ReturnReason = WaitUntilHighAccuracyOrModuleUnloadingResult.RETURN_REASON.UNLOADING;
                    return result;
                }

                // Warm-up as in the other wait method, rounded up to whole steps.
                if (didAlreadyHighAccuracy && result.WaitMilliseconds < minWaitBeforeFirstHighAccuracyCheckInMilliseconds) {
                    Thread.Sleep(stepsInMilliseconds);
                    result.WaitMilliseconds += stepsInMilliseconds;
                    continue;
                }

                if (this.GetHighAccuracy()) {
                    result.ReturnReason = WaitUntilHighAccuracyOrModuleUnloadingResult.RETURN_REASON.HIGH_ACCURACY_ON;
                    return result;
                }

                Thread.Sleep(stepsInMilliseconds);
                result.WaitMilliseconds += stepsInMilliseconds;
            }

            result.ReturnReason = WaitUntilHighAccuracyOrModuleUnloadingResult.RETURN_REASON.TIMEOUT;

            return result;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// <see cref="IDisposable.Dispose()"/>
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Skipped when Dispose(true) throws; _disposed then stays false, so the finalizer
            // still runs Dispose(false), which only marks the object disposed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the unmanaged resources
        /// </summary>
        /// <param name="disposing">Flag indicating whether this method is being called from IDisposable.Dispose() or from Finalizer</param>
        protected virtual void Dispose(bool disposing)
        {
            // Later calls do nothing, so ModuleUnloaded is reported at most once per Initialize.
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                // Stop receives taskId Shutdown (-1) and empty XML. It runs before the agent is
                // told the module is unloaded.
                this.Stop();
                // If Stop or this callback throws, the handler and timer stay registered and
                // _disposed stays false, so the next Dispose runs Stop again.
                this.UnloadedSuccessfull();
                // Initialize registers the handler and starts the timer again.
                System.AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
                this.performanceTimer?.Dispose();
            }

            this._disposed = true;
        }

        #endregion
    }
}
