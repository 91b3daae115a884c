/*
 * Message carrying search text; the places search tab sends one on every SearchText set.
 */
namespace SolriTra.Mobile
{
    public class SearchTextMessage
    {
        public string Text { get; set; }
    }
}
