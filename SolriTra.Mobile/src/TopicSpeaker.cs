/*
 * Link row joining a Topic to a speaker id. ParentId and Parent tie it to its owning topic, and
 * the indexed SpeakerId speeds up finding topics by speaker.
 */
using System;
using Albevo.Mobile.Domain;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class TopicSpeaker : BaseEntity, IChildEntity<Topic>
    {
        public TopicSpeaker()
        {
        }

		[ForeignKey(typeof(Topic))]
		public Guid ParentId { get; set; }

		[ManyToOne(null, true)]
		public Topic Parent { get; set; }

        [Indexed]
        public Guid SpeakerId { get; set; }
    }
}
