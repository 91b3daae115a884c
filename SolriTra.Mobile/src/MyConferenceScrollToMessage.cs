namespace SolriTra.Mobile
{
    /// <summary>
    /// Asks MyConferencePage to scroll to its notifications section.
    /// </summary>
    public class MyConferenceScrollToMessage
    {
    }
}
