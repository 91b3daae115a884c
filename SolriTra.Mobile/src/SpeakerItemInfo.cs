using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Speaker item info.
	/// </summary>
	public class SpeakerItemInfo : ItemInfo, IChildEntity<Speaker>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.SpeakerItemInfo"/> class.
		/// </summary>
		public SpeakerItemInfo ()
		{
		}
		[ForeignKey(typeof(Speaker))]
		public Guid ParentId {
			get;
			set;
		}
		/// <summary>
		/// ReadOnly means that saving this info never writes or reassigns the Speaker, while reads
		/// still load it.
		/// </summary>
		[ManyToOne(CascadeOperations = CascadeOperation.All, ReadOnly = true)]
		public Speaker Parent {
			get;
			set;
		}
	}
}
