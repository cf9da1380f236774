/*
 * Declares a five-level logging contract, Debug through Fatal, where each level has an enabled
 * check and overloads for plain text, format arguments and exceptions. Initialize names the logger
 * and picks its outputs.
 */
using System;

namespace Velmetor.Engine.AgentInterface {

    public interface ILogger
    {
        /// <summary>
        /// By default console output is off, and the event log receives only errors and above.
        /// </summary>
        void Initialize(string loggerName, bool writeToConsoleToo = false, bool writeToEventlogToo = true, bool writeToEventlogOnlyErrorOrAbove = true);

        bool IsDebugEnabled();

        void Debug(string message);

        void Debug(object obj);

        void Debug(string message, params object[] parameters);

        /// <summary>
        /// A call passing a message and an exception binds here, not to the params overload,
        /// because Exception is the closer match.
        /// </summary>
        void Debug(string message, Exception ex);

        bool IsInfoEnabled();

        void Info(string message);

        void Info(object obj);

        void Info(string message, params object[] parameters);

        void Info(string message, Exception ex);

        bool IsWarningEnabled();

        void Warning(string message);

        void Warning(string message, params object[] parameters);

        void Warning(Exception ex, string message, params object[] parameters);

        void Warning(Exception ex);

        bool IsErrorEnabled();

        void Error(string message);

        void Error(string message, params object[] parameters);
        
        void Error(Exception ex, string message, params object[] parameters);
        void Error(Exception ex);

        bool IsFatalEnabled();

        void Fatal(string message);

        void Fatal(string message, params object[] parameters);

        void Fatal(string message, Exception ex);
        
        void Fatal(Exception ex);

    }

}
