using System;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Base evaluation.
	/// </summary>
	public abstract class BaseEvaluation : BaseEntity
	{
		/// <summary>
		/// Shared base for session and speaker evaluations. Type tells which kind an entry is.
		/// </summary>
		protected BaseEvaluation ()
		{
		}
		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the subtitle.
		/// </summary>
		/// <value>The subtitle.</value>
		public string Subtitle {
			get;
			set;
		}
		/// <summary>
		/// Base evaluations may include Speaker or Session Evaluation Entries.
		/// </summary>
		/// <value>The type.</value>
		public EvaluationType Type {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the evaluation identifier.
		/// </summary>
		/// <value>The evaluation identifier.</value>
		public Guid EvaluationId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the object identifier.
		/// </summary>
		/// <value>The object identifier.</value>
		public Guid ObjectId {
			get;
			set;
		}
	}
}
