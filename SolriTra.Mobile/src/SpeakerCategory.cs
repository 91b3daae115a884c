/*
 * Link row from a Speaker to a category id. ParentId and Parent tie it to its speaker, and
 * SpeakerCategoryId is indexed so that lookups by category avoid a full scan.
 */
using System;
using Albevo.Mobile.Domain;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class SpeakerCategory : BaseEntity, IChildEntity<Speaker>
    {
        public SpeakerCategory()
        {
        }

		[ForeignKey(typeof(Speaker))]
		public Guid ParentId { get; set; }

		[ManyToOne]
		public Speaker Parent { get; set; }

        [Indexed]
        public Guid SpeakerCategoryId { get; set; }
    }
}
