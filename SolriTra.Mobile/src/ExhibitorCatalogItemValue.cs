/*
 * Data entity for an exhibitor catalog item's settings. It is linked one-to-one to its
 * ExhibitorCatalogItem and owns three child lists: expo maps, category fields and category
 * filters. Each link is declared with SQLite-Net Extensions attributes that carry cascade on
 * delete.
 */
namespace SolriTra.Mobile
{
	using System;
	using System.Collections.Generic;
	using Albevo.Mobile.Domain;
	using SQLiteNetExtensions.Attributes;

	public class ExhibitorCatalogItemValue : BaseEntity, IChildEntity<ExhibitorCatalogItem>
	{
		public ExhibitorCatalogItemValue()
		{
		}
		/// <summary>
		/// Foreign key for the one-to-one Parent link below; it must hold the parent item's key for
		/// that link to resolve.
		/// </summary>
		[ForeignKey(typeof(ExhibitorCatalogItem))]
		public Guid ParentId
		{
			get;
			set;
		}

		[OneToOne(null, null, OnDeleteAction.Cascade)]
		public ExhibitorCatalogItem Parent
		{
			get;
			set;
		}

		public bool EnableKeywordSearch
		{
			get;
			set;
		}

		public string GlobalId
		{
			get;
			set;
		}

		public string LogoBaseUrl
		{
			get;
			set;
		}

		[OneToMany(null, null, OnDeleteAction.Cascade)]
		public List<ExpoMapItem> ExpoMaps
		{
			get;
			set;
		}

		[OneToMany(null, null, OnDeleteAction.Cascade)]
		public List<ExhibitorCategoryField> CategoryFields
		{
			get;
			set;
		}

		[OneToMany(null, null, OnDeleteAction.Cascade)]
		public List<ExhibitorCatalogCategoryFilter> CategoryFilters
		{
			get;
			set;
		}
	}
}
