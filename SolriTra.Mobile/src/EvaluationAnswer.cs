/*
 * One answer option under an EvaluationQuestion, tied to it by the ParentId foreign key and the
 * Parent navigation property. EvaluationAnswerId is a separate Guid from the inherited entity
 * identity; Num, Text and Label describe the option.
 */
using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class EvaluationAnswer : BaseEntity, IChildEntity<EvaluationQuestion>
    {
        public EvaluationAnswer()
        {
        }

		[ForeignKey(typeof(EvaluationQuestion))]
		public Guid ParentId { get; set; }

		[ManyToOne]
		public EvaluationQuestion Parent { get; set; }

        public Guid EvaluationAnswerId { get; set; }

        public int Num { get; set; }

        public string Text { get; set; }

        public string Label { get; set; }
    }
}
