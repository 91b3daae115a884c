/*
 * Stores one attendee-directory module as a row under a ModuleContainer, tied by the ParentId
 * foreign key, with its settings reached through the one-to-one Values link.
 */
using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class AttendeeDirectoryItem : BaseEntity, IChildEntity<ModuleContainer>
    {
        public AttendeeDirectoryItem()
        {
        }

        [ForeignKey(typeof(ModuleContainer))]
        public Guid ParentId { get; set; }

        [ManyToOne]
        public ModuleContainer Parent { get; set; }

        public string Name { get; set; }

        [OneToOne]
        public AttendeeDirectoryItemValue Values { get; set; }
    }
}
