/*
 * Stores one evaluation question as a row under a SessionEvalFormItemValue, linked by the ParentId
 * foreign key behind the many-to-one Parent. Its other fields match the Framework Question one for
 * one, so its values can be copied across directly.
 */
using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class Question : BaseEntity, IChildEntity<SessionEvalFormItemValue>
    {
        public Question()
        {
        }

        [ForeignKey(typeof(SessionEvalFormItemValue))]
        public Guid ParentId { get; set; }

        [ManyToOne]
        public SessionEvalFormItemValue Parent { get; set; }

        public string SystemId { get; set; }
        public string Text { get; set; }
        public int Order { get; set; }
        public bool Required { get; set; }
        public int Type { get; set; }
        public int AnswerRangeMin { get; set; }
        public int AnswerRangeMax { get; set; }
        public int AnswerRangeIncrement { get; set; }
    }
}
