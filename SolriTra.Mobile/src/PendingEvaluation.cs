/*
 * BaseEvaluation subclass that adds no members of its own.
 */
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    public class PendingEvaluation : BaseEvaluation
    {
        public PendingEvaluation()
        {
        }
    }
}
