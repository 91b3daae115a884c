/*
 * An evaluation with a name, title and type, owning two child lists. EvaluationCategory rows each
 * carry a CategoryId, and EvaluationQuestion rows each own their own EvaluationAnswer rows, which
 * makes a three-level tree.
 */
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class Evaluation : BaseEntity
    {
        public Evaluation()
        {
        }

        public string Name { get; set; }

        public string Title { get; set; }

        public EvaluationType EvaluationType { get; set; }

        /// <summary>
        /// Holds link rows rather than bare ids; read each row's CategoryId.
        /// </summary>
        [OneToMany]
        public List<EvaluationCategory> CategoryIds { get; set; }

        [OneToMany]
        public List<EvaluationQuestion> Questions { get; set; }

        public string SessionTypeName { get; set; }
	}
}
