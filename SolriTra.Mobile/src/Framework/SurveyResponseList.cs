/*
 * Pairs a message with a list of SurveyObject, the same shape that CompletedSurveys stores.
 */
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    public class SurveyResponseList
    {
        public SurveyResponseList()
        {
        }

        public string Message { get; set; }

        public List<SurveyObject> Surveys { get; set; }
    }
}
