namespace SolriTra.Mobile.Framework
{
    public enum AsyncPriority
    {
        /// <summary>
        /// Priorities are spaced 25 apart, which leaves room for casting in-between values such as
        /// 60.
        /// </summary>
        Lowest = 0,
        Low = 25,
        Medium = 50,
        High = 75,
        Highest = 100,
        // Names the view models use: cell details in the background, pull-to-refresh on request.
        Background = Low,
        UserInitiated = High
    }
}
