using System;
using System.Diagnostics;
using System.IO;
using Velmetor.Utils.Registry;

namespace Velmetor.Utils
{
    /// <summary>
    /// Writes lines with time and level to Logs/&lt;logger name&gt;.log under the application's base
    /// folder, and to the console and the event log where Initialize asks for it. Debug lines are
    /// written only when the DoFullLogging setting is on.
    /// </summary>
    public static class Logger
    {
        private static readonly object lockFile = new object();
        private static string _loggerName = Constants.GetProgramEventlogSource();
        private static bool _writeToConsole;
        private static bool _writeToEventlog = true;
        private static bool _writeToEventlogOnlyErrorOrAbove = true;

        public static void Initialize(string loggerName, bool writeToConsoleToo = false, bool writeToEventlogToo = true, bool writeToEventlogOnlyErrorOrAbove = true)
        {
            _loggerName = loggerName;
            _writeToConsole = writeToConsoleToo;
            _writeToEventlog = writeToEventlogToo;
            _writeToEventlogOnlyErrorOrAbove = writeToEventlogOnlyErrorOrAbove;
        }

        private static string LogFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", _loggerName + ".log"); }
        }

        public static bool IsDebugEnabled() { return SettingsClass.DoFullLogging; }
        public static bool IsInfoEnabled() { return true; }
        public static bool IsWarningEnabled() { return true; }
        public static bool IsErrorEnabled() { return true; }
        public static bool IsFatalEnabled() { return true; }

        public static void Debug(string message) { if (IsDebugEnabled()) Write("DEBUG", message); }
        public static void Debug(object obj) { if (IsDebugEnabled()) Write("DEBUG", Serialization.SerializeObjectToJSON(obj)); }
        public static void Debug(string message, params object[] parameters) { if (IsDebugEnabled()) Write("DEBUG", string.Format(message, parameters)); }
        public static void Debug(string message, Exception ex) { if (IsDebugEnabled()) Write("DEBUG", message + Environment.NewLine + ex); }

        public static void Info(string message) { Write("INFO", message); }
        public static void Info(object obj) { Write("INFO", Serialization.SerializeObjectToJSON(obj)); }
        public static void Info(string message, params object[] parameters) { Write("INFO", string.Format(message, parameters)); }
        public static void Info(string message, Exception ex) { Write("INFO", message + Environment.NewLine + ex); }

        public static void Warning(string message) { Write("WARNING", message); }
        public static void Warning(string message, params object[] parameters) { Write("WARNING", string.Format(message, parameters)); }
        public static void Warning(Exception ex, string message, params object[] parameters) { Write("WARNING", string.Format(message, parameters) + Environment.NewLine + ex); }
        public static void Warning(Exception ex) { Write("WARNING", ex.ToString()); }

        public static void Error(string message) { Write("ERROR", message); }
        public static void Error(string message, params object[] parameters) { Write("ERROR", string.Format(message, parameters)); }
        public static void Error(Exception ex, string message, params object[] parameters) { Write("ERROR", string.Format(message, parameters) + Environment.NewLine + ex); }
        public static void Error(Exception ex) { Write("ERROR", ex.ToString()); }

        public static void Fatal(string message) { Write("FATAL", message); }
        public static void Fatal(string message, params object[] parameters) { Write("FATAL", string.Format(message, parameters)); }
        public static void Fatal(string message, Exception ex) { Write("FATAL", message + Environment.NewLine + ex); }
        public static void Fatal(Exception ex) { Write("FATAL", ex.ToString()); }

        /// <summary>
        /// A logger never throws: a line that can't be written is dropped.
        /// </summary>
        private static void Write(string level, string message)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}", DateTime.Now, level, _loggerName, message);
            bool errorOrAbove = level == "ERROR" || level == "FATAL";

            try
            {
                lock (lockFile)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                    File.AppendAllText(LogFilePath, line + Environment.NewLine);
                }

                if (_writeToConsole)
                    Console.WriteLine(line);

                if (_writeToEventlog && (errorOrAbove || !_writeToEventlogOnlyErrorOrAbove))
                    EventLog.WriteTo(Constants.GetProgramEventlogSource(), message,
                        errorOrAbove ? EventLogEntryType.Error : level == "WARNING" ? EventLogEntryType.Warning : EventLogEntryType.Information, 0);
            }
            catch
            {
            }
        }
    }
}
