/*
 * Links an attendee to a category id as a child row whose ParentId foreign key points at the
 * owning Attendee, with deletes cascading from it.
 */
using Albevo.Mobile.Domain;
using System;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class AttendeeCategory : BaseEntity, IChildEntity<Attendee>
    {
        public AttendeeCategory() : base()
        {
        }

        [ForeignKey(typeof(Attendee))]
        public Guid ParentId { get; set; }

        [ManyToOne(null, false, null, OnDeleteAction.Cascade)]
        public Attendee Parent { get; set; }

        public Guid CategoryId { get; set; }
    }
}
