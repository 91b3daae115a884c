/*
 * Unpersisted counterpart of the domain EvaluationQuestion, with a plain Id and an int
 * QuestionType in place of the enum.
 */
using System;
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    public class EvaluationQuestion
    {
        public EvaluationQuestion()
        {
        }

        public Guid Id { get; set; }

        public int Num { get; set; }

        public int QuestionType { get; set; }

        public string Text { get; set; }

        public string Label { get; set; }

        public List<EvaluationAnswer> Answers { get; set; }
    }
}
