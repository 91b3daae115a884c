/*
 * Link row tying one Evaluation to a category id. ParentId and Parent point to the owning
 * evaluation, and CategoryId holds the linked category.
 */
using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class EvaluationCategory : BaseEntity, IChildEntity<Evaluation>
    {
        public EvaluationCategory()
        {
        }

		[ForeignKey(typeof(Evaluation))]
		public Guid ParentId { get; set; }

		[ManyToOne]
		public Evaluation Parent { get; set; }

        public Guid CategoryId { get; set; }
	}
}
