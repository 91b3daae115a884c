/*
 * Records one survey entry in a PendingSurveys batch: which survey it is, which object it
 * concerns, and when it was completed. ParentId and Parent tie it to the batch, declared
 * many-to-one with cascade on delete.
 */
namespace SolriTra.Mobile
{
    using System;
    using Albevo.Mobile.Domain;
    using SQLiteNetExtensions.Attributes;

    public class PendingSurveyObject : BaseEntity, IChildEntity<PendingSurveys>
    {
        public PendingSurveyObject()
        {
        }

        [ForeignKey(typeof(PendingSurveys))]
        public Guid ParentId
        {
            get;
            set;
        }

        [ManyToOne(null, false, null, OnDeleteAction.Cascade)]
        public PendingSurveys Parent
        {
            get;
            set;
        }

        /// <summary>
        /// SurveyId and ObjectId are plain Guids with no foreign-key attribute, so no relationship
        /// is declared for them.
        /// </summary>
        public Guid SurveyId
        {
            get;
            set;
        }

        public Guid ObjectId
        {
            get;
            set;
        }

        public DateTime CompletedDate
        {
            get;
            set;
        }
    }
}
