/*
 * Stores one schedule-builder module as a row under a ModuleContainer, tied by the ParentId
 * foreign key, with its settings reached through the one-to-one Values link.
 */
using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class ScheduleBuilderItem : BaseEntity, IChildEntity<ModuleContainer>
    {
        public ScheduleBuilderItem()
        {
        }

        [ForeignKey(typeof(ModuleContainer))]
        public Guid ParentId { get; set; }

        [ManyToOne]
        public ModuleContainer Parent { get; set; }

        public string Name { get; set; }

        [OneToOne]
        public ScheduleBuilderItemValue Values { get; set; }
    }
}
