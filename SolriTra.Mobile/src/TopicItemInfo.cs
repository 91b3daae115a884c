using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Topic item info.
	/// </summary>
	public class TopicItemInfo : ItemInfo, IChildEntity<Topic>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.TopicItemInfo"/> class.
		/// </summary>
		public TopicItemInfo ()
		{
		}
		[ForeignKey(typeof(Topic))]
		public Guid ParentId {
			get;
			set;
		}
		/// <summary>
		/// ReadOnly keeps a cascaded save from changing the Topic, while reads still load it.
		/// </summary>
		[ManyToOne(CascadeOperations = CascadeOperation.All, ReadOnly = true)]
		public Topic Parent {
			get;
			set;
		}
	}
}
