namespace SolriTra.Mobile
{
    /// <summary>
    /// Shows or hides the busy overlay of SessionDetailsPage while a session is added or removed.
    /// </summary>
    public class AgendaToggleMessage
    {
        public bool Show { get; set; }
    }
}
