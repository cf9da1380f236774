using Velmetor.Engine.AgentInterface;
using System;

namespace Velmetor.Engine
{
    /// <summary>
    /// ILogger on the engine's Velmetor.Utils.Logger, for modules in other AppDomains.
    /// </summary>
    public class LoggerImpl : MarshalByRefObject, ILogger
    {
        /// <summary>
        /// A module's call runs in the engine's AppDomain and reaches the same static Utils.Logger
        /// that Engine.Start initialized as "Engine"; these defaults apply only when the module
        /// leaves the arguments out.
        /// </summary>
        public void Initialize(string loggerName, bool writeToConsoleToo = false, bool writeToEventlogToo = true, bool writeToEventlogOnlyErrorOrAbove = true) { Utils.Logger.Initialize(loggerName, writeToConsoleToo, writeToEventlogToo, writeToEventlogOnlyErrorOrAbove); }

        public bool IsDebugEnabled() { return Utils.Logger.IsDebugEnabled(); }
        public void Debug(string message) { Utils.Logger.Debug(message); }
        /// <summary>
        /// Arguments cross the AppDomain boundary, so objects passed here, in params arrays and as
        /// exceptions must be serializable or MarshalByRefObject, or the call fails before reaching
        /// the logger.
        /// </summary>
        public void Debug(object obj) { Utils.Logger.Debug(obj); }
        public void Debug(string message, params object[] parameters) { Utils.Logger.Debug(message, parameters); }
        public void Debug(string message, Exception ex) { Utils.Logger.Debug(message, ex); }

        public bool IsInfoEnabled() { return Utils.Logger.IsInfoEnabled(); }
        public void Info(string message) { Utils.Logger.Info(message); }
        public void Info(object obj) { Utils.Logger.Info(obj); }
        public void Info(string message, params object[] parameters) { Utils.Logger.Info(message, parameters); }
        public void Info(string message, Exception ex) { Utils.Logger.Info(message, ex); }

        public bool IsWarningEnabled() { return Utils.Logger.IsWarningEnabled(); }
        public void Warning(string message) { Utils.Logger.Warning(message); }
        public void Warning(string message, params object[] parameters) { Utils.Logger.Warning(message, parameters); }
        public void Warning(Exception ex, string message, params object[] parameters) { Utils.Logger.Warning(ex, message, parameters); }
        public void Warning(Exception ex) { Utils.Logger.Warning(ex); }

        public bool IsErrorEnabled() { return Utils.Logger.IsErrorEnabled(); }
        public void Error(string message) { Utils.Logger.Error(message); }
        public void Error(string message, params object[] parameters) { Utils.Logger.Error(message, parameters); }
        public void Error(Exception ex, string message, params object[] parameters) { Utils.Logger.Error(ex, message, parameters); }
        public void Error(Exception ex) { Utils.Logger.Error(ex); }

        public bool IsFatalEnabled() { return Utils.Logger.IsFatalEnabled(); }
        public void Fatal(string message) { Utils.Logger.Fatal(message); }
        public void Fatal(string message, params object[] parameters) { Utils.Logger.Fatal(message, parameters); }
        public void Fatal(string message, Exception ex) { Utils.Logger.Fatal(message, ex); }
        public void Fatal(Exception ex) { Utils.Logger.Fatal(ex); }

        /// <summary>
        /// Null gives an infinite lease, so a module's logger proxy does not expire while this
        /// AppDomain is alive.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
