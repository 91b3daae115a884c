/*
 * Base logger that filters each message by two thresholds before routing it. The four public
 * methods all funnel into Log. Log drops anything more verbose than Level and tags the rest with
 * its level. It then echoes to the console what ConsoleLogLevel allows and passes any exception to
 * the remote hook. Subclasses supply only the console and remote outputs.
 */
using System;
using Albevo.Mobile.Utility;

namespace Albevo.Mobile.Core
{
    public abstract class LogUtilityBase : ILogUtility
    {
        protected LogUtilityBase(LogLevel level)
        {
            Level = level;
        }

        /// <summary>
        /// Messages above this level are dropped; ConsoleLogLevel decides which of the rest are
        /// echoed to the console. Exceptions passed to Error also go to LogRemoteException.
        /// </summary>
        public LogLevel Level { get; set; }

        /// <summary>
        /// The constructor leaves this at None (0), so nothing is echoed to the console until it is
        /// raised.
        /// </summary>
        public LogLevel ConsoleLogLevel { get; set; }

        public void Debug(string format, params object[] args) { Log(LogLevel.Debug, null, format, args); }

        public void Info(string format, params object[] args) { Log(LogLevel.Info, null, format, args); }

        public void Error(string format, params object[] args) { Log(LogLevel.Error, null, format, args); }

        public void Error(Exception ex, string format, params object[] args) { Log(LogLevel.Error, ex, format, args); }

        void Log(LogLevel level, Exception ex, string format, object[] args)
        {
            // Example: with Level at Info (3), Error (1) and Info pass, but Debug (4) is dropped.
            if (!Level.AtLeast(level))
                return;
            var msg = MessageFormatUtility.FormatMsg(level, format, args);
            if (ConsoleLogLevel.AtLeast(level))
                ConsoleLog(ex == null ? msg : msg + Environment.NewLine + ex);
            // The remote hook still runs when the console echo was suppressed, but not when Level
            // dropped the message.
            if (ex != null)
                LogRemoteException(ex, msg);
        }

        protected abstract void ConsoleLog(string message);
        protected abstract void ConsoleLog(string format, params object[] args);
        protected abstract void LogRemoteException(Exception ex);
        protected abstract void LogRemoteException(Exception ex, string message);
    }

    public interface IPathUtility
    {
        string GetDocumentsPath();
        string GetLibraryPath();
        string GetLibraryPath(string subPath);
    }
}
