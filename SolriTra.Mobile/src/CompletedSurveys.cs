/*
 * Stores a message together with a one-to-many list of completed-survey rows through
 * SQLiteNetExtensions. Each CompletedSurveyObject points back to its CompletedSurveys owner
 * through ParentId and Parent, and records a survey id, an object id and a completion time.
 */
using System;
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class CompletedSurveys : BaseEntity
    {
        public CompletedSurveys()
        {
        }

        public string Message { get; set; }

        [OneToMany]
        public List<CompletedSurveyObject> Surveys { get; set; }
    }

    public class CompletedSurveyObject : BaseEntity, IChildEntity<CompletedSurveys>
    {
        public CompletedSurveyObject()
        {
        }

		/// <summary>
		/// This foreign key column is what SQLiteNetExtensions matches against the owner's key when
		/// it fills Surveys.
		/// </summary>
		[ForeignKey(typeof(CompletedSurveys))]
		public Guid ParentId { get; set; }

		[ManyToOne]
		public CompletedSurveys Parent { get; set; }

        public Guid SurveyId { get; set; }

        public Guid ObjectId { get; set; }        

        public DateTime CompletedDate { get; set; }
    }
}
