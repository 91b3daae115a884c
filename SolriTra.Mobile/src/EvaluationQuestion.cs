using System;
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    /// <summary>
    /// A question inside an Evaluation, and the middle level of the evaluation tree. It points up
    /// to its evaluation through ParentId and Parent, and down to its answer options through
    /// Answers. QuestionId is a separate Guid from the inherited entity identity.
    /// </summary>
    public class EvaluationQuestion : BaseEntity, IChildEntity<Evaluation>
    {
        public EvaluationQuestion()
        {
        }

		[ForeignKey(typeof(Evaluation))]
		public Guid ParentId { get; set; }

		[ManyToOne]
		public Evaluation Parent { get; set; }

        public Guid QuestionId { get; set; }

        public int Num { get; set; }

        public EvaluationQuestionType QuestionType { get; set; }

        public string Text { get; set; }

        public string Label { get; set; }

		[OneToMany]
		public List<EvaluationAnswer> Answers { get; set; }
    }
}
