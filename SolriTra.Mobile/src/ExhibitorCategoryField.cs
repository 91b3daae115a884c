using Albevo.Mobile.Domain;
using System;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Exhibitor category field.
	/// </summary>
	public class ExhibitorCategoryField : BaseEntity, IChildEntity<ExhibitorCatalogItemValue>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SolriTra.Mobile.ExhibitorCategoryField"/> class.
		/// </summary>
		public ExhibitorCategoryField ()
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
		/// Parent key for the exhibitor catalog item that owns this category field.
		/// </summary>
		[ForeignKey(typeof(ExhibitorCatalogItemValue))]
		public Guid ParentId {
			get;
			set;
		}
		/// <summary>
		/// Cascade All on the parent side means that writing a category field with cascade also
		/// writes the catalog item.
		/// </summary>
		[ManyToOne(CascadeOperations = CascadeOperation.All)]
		public ExhibitorCatalogItemValue Parent {
			get;
			set;
		}
	}
}
