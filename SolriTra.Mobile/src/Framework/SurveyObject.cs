/*
 * Plain record of one completed survey: a survey id, an object id and a completion time.
 */
using System;

namespace SolriTra.Mobile.Framework
{
    public class SurveyObject
    {
        public SurveyObject()
        {
        }

        public Guid SurveyId { get; set; }

        public Guid ObjectId { get; set; }

        public DateTime CompletedDate { get; set; }
    }
}
