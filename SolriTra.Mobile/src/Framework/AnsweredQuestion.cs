/*
 * Holds one answer: the question, the chosen answer ids and free response text.
 */
namespace SolriTra.Mobile.Framework
{
    public class AnsweredQuestion
    {
        public string QuestionId { get; set; }
        public string[] AnswerIds { get; set; }
        public string ResponseText { get; set; }
    }
}
