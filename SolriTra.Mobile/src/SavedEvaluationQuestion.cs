/*
 * Records one saved answer. EvaluationId, ObjectId and QuestionId are bare Guids with no
 * relationship attributes, and the answer is held in LongTextAnswer or SingleChoiceAnswer beside a
 * Type value.
 */
namespace SolriTra.Mobile
{
    using System;
    using Framework;
    using global::Albevo.Mobile.Domain;

    public class SavedEvaluationQuestion : BaseEntity
    {
        public SavedEvaluationQuestion()
        {
        }

        public Guid EvaluationId { get; set; }

        public Guid ObjectId { get; set; }

        public Guid QuestionId { get; set; }

        public EvaluationQuestionType Type { get; set; }

        public string LongTextAnswer { get; set; }

        public Guid SingleChoiceAnswer { get; set; }
    }
}
