/*
 * Groups PendingSurveyObject rows under one row with a message text. Its Surveys list is the one
 * side of their ParentId link, declared with cascade on delete.
 */
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class PendingSurveys : BaseEntity
    {
        public PendingSurveys()
        {
        }

        public string Message
        {
            get;
            set;
        }

        [OneToMany(null, null, OnDeleteAction.Cascade)]
        public List<PendingSurveyObject> Surveys
        {
            get;
            set;
        }
    }
}
