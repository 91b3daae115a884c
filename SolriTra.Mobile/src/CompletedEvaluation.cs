/*
 * Extends BaseEvaluation with a single settable Date value and nothing else.
 */
using Albevo.Mobile.Domain;
using System;

namespace SolriTra.Mobile
{
    public class CompletedEvaluation : BaseEvaluation
    {
        public CompletedEvaluation()
        {
        }

        public DateTime Date { get; set; }
    }
}
