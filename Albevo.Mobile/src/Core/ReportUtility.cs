/*
 * Holds an analytics record type and a base reporter that routes screen views, views, events and
 * social actions to abstract platform hooks. Each public call first sets a custom dimension when
 * asked, then calls its matching Log hook. Then, when ConsoleLogLevel is at least Report, it
 * writes a readable line through Report, which formats the text and hands it to LogReport.
 * Subclasses supply the six hooks.
 */
using System;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Utility;

namespace Albevo.Mobile.Core
{
    /// <summary>
    /// Its fields cover the arguments of the event, social, screen and custom-dimension calls in
    /// the reporter below.
    /// </summary>
    public class OfflineAnalytics : BaseEntity
    {
        public OfflineAnalytics()
        {
        }

        public int TrackingCategory { get; set; }
        public string Name { get; set; }
        public string Network { get; set; }
        public string EventCategory { get; set; }
        public string Action { get; set; }
        public string Target { get; set; }
        public string Label { get; set; }
        public bool CustomDimension { get; set; }
        public uint Index { get; set; }
        public string Value { get; set; }
    }
}

namespace Albevo.Mobile.Core
{
    public abstract class ReportUtilityBase : IReportUtility
    {
        protected ReportUtilityBase()
        {
        }

        /// <summary>
        /// Checked with AtLeast(LogLevel.Report) before each readable echo line; it starts at
        /// Report and can be changed on the instance.
        /// </summary>
        public LogLevel ConsoleLogLevel = LogLevel.Report;

        public virtual void Report(string message)
        {
            String logMsg = MessageFormatUtility.FormatMsg(LogLevel.Report, message);
            // LogReport receives text that is already formatted, with a null argument array, so no
            // further formatting is asked of it.
            LogReport(logMsg, null);
        }

        public virtual void Report(string format, params object[] args)
        {
            String logMsg = MessageFormatUtility.FormatMsg(LogLevel.Report, format, args);
            LogReport(logMsg, null);
        }

        public virtual void ScreenView(String screenName, bool logOffline = false, bool customDimension = false, uint customDimensionIndex = 0, string customDimensionValue = null)
        {
            // The dimension is set before the log hook, so a subclass already has it in place when
            // LogScreenView runs.
            if (customDimension)
                SetCustomDimension(customDimensionIndex, customDimensionValue);
            
            LogScreenView(screenName);

            if (ConsoleLogLevel.AtLeast(LogLevel.Report))
                Report("Screen View:: {0}", screenName);
        }

        public virtual void View(String viewName, bool logOffline = false, bool customDimension = false, uint customDimensionIndex = 0, string customDimensionValue = null)
        {
            if (customDimension)
                SetCustomDimension(customDimensionIndex, customDimensionValue);
            
            LogView(viewName);

            // Uses the single-argument Report overload, so the view name is passed with no format
            // arguments.
            if (ConsoleLogLevel.AtLeast(LogLevel.Report))
                Report(viewName);
        }

        public virtual void Event(String category, String action, String label = null, int value = 0, bool logOffline = false, bool customDimension = false, uint customDimensionIndex = 0, string customDimensionValue = null)
        {
            if (customDimension)
                SetCustomDimension(customDimensionIndex, customDimensionValue);
            
            LogEvent(category, action, label, value);

            // An empty label and a non-positive value blank out both their caption and their text.
            // For example, category "Nav", action "Tap", a null label and value 0 give "Category:
            // Nav,  Action: Tap,  : ,  : ". A value of 3 instead ends with "Value: 3".
            if (ConsoleLogLevel.AtLeast(LogLevel.Report))
                Report("Category: {0},  Action: {1},  {2}: {3},  {4}: {5}", 
                       category, action, 
                       String.IsNullOrEmpty(label) ? String.Empty : "Label", 
                       String.IsNullOrEmpty(label) ? String.Empty : label,
                       value > 0 ? "Value" : String.Empty, 
                       value > 0 ? value.ToString() : String.Empty );
        }

        public virtual void Event(System.Enum category, String action, String label = null, int value = 0, bool logOffline = false, bool customDimension = false, uint customDimensionIndex = 0, string customDimensionValue = null)
        {
            // The enum is turned into a string with ToString, which gives the member name for a
            // defined value. Every other argument passes through unchanged.
            Event(category.ToString(), action, label, value, logOffline, customDimension, customDimensionIndex, customDimensionValue);
        }

        public virtual void Social(string network, string action, string target = null, bool logOffline = false, bool customDimension = false, uint customDimensionIndex = 0, string customDimensionValue = null)
        {
            if (customDimension)
                SetCustomDimension(customDimensionIndex, customDimensionValue);
            
            LogSocial(network, action, target);

            // An empty target leaves the "{2}: {3}" part as ": ", in the same way as the event
            // line.
            if (ConsoleLogLevel.AtLeast(LogLevel.Report))
                Report("Network: {0},  Action: {1}, {2}: {3}", 
                       network, action,
                       String.IsNullOrEmpty(target) ? String.Empty : "Target", 
                       String.IsNullOrEmpty(target) ? String.Empty : target);
        }

        /// <summary>
        /// These are the hooks each platform reporter implements. Within this class, every
        /// LogReport call passes a null args array.
        /// </summary>
        protected abstract void LogReport(string msg, params object[] args);
        protected abstract void LogScreenView(string screenName);
        protected abstract void LogView(string viewName);
        protected abstract void LogEvent(string category, string action, string label = null, int value = 0);
        protected abstract void LogSocial(string network, string action, string target = null);
        protected abstract void SetCustomDimension(uint index, string value);
    }
}
