/*
 * Link row joining a Topic to a category id. ParentId and Parent tie it to its owning topic, and
 * the indexed CategoryId speeds up finding topics by category.
 */
using System;
using Albevo.Mobile.Domain;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class TopicCategory : BaseEntity, IChildEntity<Topic>
    {
        public TopicCategory()
        {
        }

		[ForeignKey(typeof(Topic))]
		public Guid ParentId { get; set; }

		[ManyToOne(null, true)]
		public Topic Parent { get; set; }

        [Indexed]
        public Guid CategoryId { get; set; }
    }
}
