/*
 * Link row from a Speaker to a topic id. ParentId and Parent tie it to its speaker, and
 * SpeakerTopicId is indexed so that lookups by topic avoid a full scan.
 */
using Albevo.Mobile.Domain;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;
using System;

namespace SolriTra.Mobile
{
    public class SpeakerTopic : BaseEntity, IChildEntity<Speaker>
    {
        public SpeakerTopic()
        {
        }

		[ForeignKey(typeof(Speaker))]
		public Guid ParentId { get; set; }

		[ManyToOne]
		public Speaker Parent { get; set; }

        [Indexed]
        public Guid SpeakerTopicId { get; set; }

    }
}
