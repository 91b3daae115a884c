using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Schedule category field.
	/// </summary>
	public class ScheduleCategoryField : BaseEntity, IChildEntity<ScheduleBuilderItemValue>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.ScheduleCategoryField"/> class.
		/// </summary>
		public ScheduleCategoryField ()
		{
			
		}
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the system identifier.
		/// </summary>
		/// <value>The system identifier.</value>
		public string SystemId {
			get;
			set;
		}
		/// <summary>
		/// Parent key for the schedule builder item that owns this category field.
		/// </summary>
		[ForeignKey(typeof(ScheduleBuilderItemValue))]
		public Guid ParentId {
			get;
			set;
		}
		/// <summary>
		/// Cascade All here propagates writes to the owning schedule item as well.
		/// </summary>
		[ManyToOne(CascadeOperations=CascadeOperation.All)]
		public ScheduleBuilderItemValue Parent {
			get;
			set;
		}
	}
}
