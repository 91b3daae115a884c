using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Expo map item.
	/// </summary>
	public class ExpoMapItem : BaseEntity, IChildEntity<ExhibitorCatalogItemValue>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.ExpoMapItem"/> class.
		/// </summary>
		public ExpoMapItem ()
		{
		}
		/// <summary>
		/// Gets or sets the parent identifier.
		/// </summary>
		/// <value>The parent identifier.</value>
		[ForeignKey(typeof(ExhibitorCatalogItemValue))]
		public Guid ParentId {
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
		[ManyToOne(CascadeOperations = CascadeOperation.All)]
		public ExhibitorCatalogItemValue Parent {
			get;
			set;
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
		/// Gets or sets the URL.
		/// </summary>
		/// <value>The URL.</value>
		public string Url {
			get;
			set;
		}
		/// <summary>
		/// Company info rows naming coordinates on this map start with SystemId.
		/// </summary>
		public string Title {
			get;
			set;
		}
		public string SystemId {
			get;
			set;
		}
	}
}
