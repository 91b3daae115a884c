using System;

namespace Albevo.Mobile.Utility
{
    /// <summary>
    /// Verbosity, from least to most: a threshold lets through every level up to itself.
    /// </summary>
    public enum LogLevel
    {
        None,
        Error,
        Report,
        Info,
        Debug,
        All
    }

    public static class LogLevelExtensions
    {
        public static bool AtLeast(this LogLevel threshold, LogLevel level)
        {
            return threshold >= level;
        }
    }

    public static class MessageFormatUtility
    {
        /// <summary>
        /// Text without args is taken as is, so braces in it need no escaping.
        /// </summary>
        public static string FormatMsg(LogLevel level, string format, params object[] args)
        {
            var text = args == null || args.Length == 0 ? format : String.Format(format, args);
            return String.Format("[{0}] {1}", level, text);
        }
    }

    public interface ILogUtility
    {
        void Debug(string format, params object[] args);
        void Info(string format, params object[] args);
        void Error(string format, params object[] args);
        void Error(Exception ex, string format, params object[] args);
    }

    public interface IReportUtility
    {
        void ScreenView(String screenName, bool logOffline = false, bool customDimension = false, uint customDimensionIndex = 0, string customDimensionValue = null);
        void Event(String category, String action, String label = null, int value = 0, bool logOffline = false, bool customDimension = false, uint customDimensionIndex = 0, string customDimensionValue = null);
    }

    public interface IPlatformUtility
    {
        string ToTitleCase(string text);
    }
}
