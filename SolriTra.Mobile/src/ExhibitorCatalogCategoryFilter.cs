/*
 * Ties a category filter row to its owning ExhibitorCatalogItemValue through SQLite-Net Extensions
 * attributes: ParentId stores the parent's key and Parent is the many-to-one link, declared with
 * cascade on delete.
 */
namespace SolriTra.Mobile
{
	using System;
	using Albevo.Mobile.Domain;
	using SQLiteNetExtensions.Attributes;

	public class ExhibitorCatalogCategoryFilter : CategoryFilter, IChildEntity<ExhibitorCatalogItemValue>
	{
		public ExhibitorCatalogCategoryFilter()
		{
		}
		[ForeignKey(typeof(ExhibitorCatalogItemValue))]
		public Guid ParentId
		{
			get;
			set;
		}

		[ManyToOne(null, false, null, OnDeleteAction.Cascade)]
		public ExhibitorCatalogItemValue Parent
		{
			get;
			set;
		}
	}
}
