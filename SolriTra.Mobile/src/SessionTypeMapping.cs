using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Session type mapping.
	/// </summary>
	public class SessionTypeMapping : BaseEntity, IChildEntity<SessionEvalFormItemValue>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.SessionTypeMapping"/> class.
		/// </summary>
		public SessionTypeMapping ()
		{
		}
		/// <summary>
		/// Gets or sets the parent identifier.
		/// </summary>
		/// <value>The parent identifier.</value>
		[ForeignKey(typeof(SessionEvalFormItemValue))]
		public Guid ParentId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
		[ManyToOne(CascadeOperations = CascadeOperation.All)]
		public SessionEvalFormItemValue Parent {
			get;
			set;
		}
		public Guid CategoryId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the name of the session type.
		/// </summary>
		/// <value>The name of the session type.</value>
		public string SessionTypeName {
			// Matched by name, so spelling and case must agree with the session's type.
			get;
			set;
		}
	}
}
