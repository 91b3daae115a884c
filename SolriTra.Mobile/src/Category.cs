using System;
using System.Collections.Generic;
using SQLite.Net.Attributes;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Track category; child categories point to their parent through ParentCategoryId.
    /// </summary>
    public class Category : BaseEntity
    {
        public Category()
        {
        }

        /// <summary>
        /// Indexed for lookups of child categories by parent.
        /// </summary>
        [Indexed]
        public Guid ParentCategoryId { get; set; }

        public string Name { get; set; }

        public string ShortDesc { get; set; }

        public string Description { get; set; }

        public bool Publish { get; set; }

        public string HexColorCode { get; set; }

        public bool On { get; set; }

        /// <summary>
        /// Ignored fields are not stored and are lost on every reload from the database.
        /// </summary>
        [Ignore]
        public string FilterTitle { get; set; }

        [Ignore]
        public int SortOrder { get; set; }

        /// <summary>
        /// The filter values listed under this category on the filter page, and whether one is selected.
        /// </summary>
        [Ignore]
        public List<Category> Sections { get; set; }

        [Ignore]
        public bool IsSelected { get; set; }

    }
}
