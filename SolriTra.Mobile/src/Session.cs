/*
 * Stores one session row under a Topic, linked through the ParentId foreign key behind the
 * many-to-one Parent. RoomId and TimeslotId are bare Guids with no relationship attributes, so the
 * library does not load them as objects.
 */
namespace SolriTra.Mobile
{
    using System;
    using Framework;
    using global::Albevo.Mobile.Domain;
    using SQLiteNetExtensions.Attributes;

    public class Session : BaseEntity, IChildEntity<Topic>
    {
        public Session()
        {
        }

        [ForeignKey(typeof(Topic))]
        public Guid ParentId { get; set; }

        [ManyToOne(null, true)]
        public Topic Parent { get; set; }

        public Guid RoomId { get; set; }

        public Guid TimeslotId { get; set; }

        public bool AllowScheduling { get; set; }

        public int Capacity { get; set; }
    }
}
