/*
 * Pairs a survey id, held as a string, with its answered questions.
 */
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
	public class SurveyResult
	{
		public SurveyResult()
		{
		}

		public string SurveyId { get; set; }

		public List<AnsweredQuestion> AnsweredQuestions { get; set; }
	}
}
