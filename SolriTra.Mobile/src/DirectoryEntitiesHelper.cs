/*
 * Declares the SQLite child entities behind directory and schedule-builder filtering. An attendee
 * directory item's value is tied one-to-one to its item and holds a one-to-many list of attendee
 * category filters. Each filter class extends CategoryFilter and points back to its owning value
 * through a ParentId foreign key. Every relationship here is declared with cascading delete.
 */
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace SolriTra.Mobile
{
    #region AttendeeDirectoryItemValue
    public class AttendeeDirectoryItemValue : BaseEntity, IChildEntity<AttendeeDirectoryItem>
    {
        public AttendeeDirectoryItemValue() : base() { }

        [ForeignKey(typeof(AttendeeDirectoryItem))]
        public Guid ParentId { get; set; }

        [OneToOne(null, null, OnDeleteAction.Cascade)]
        public AttendeeDirectoryItem Parent { get; set; }

        /// <summary>
        /// Declared with cascade, so deleting a value through the extensions' recursive operations
        /// also takes these filters with it.
        /// </summary>
        [OneToMany(null, null, OnDeleteAction.Cascade)]
        public List<AttendeeCategoryFilter> CategoryFilters { get; set; }

        public string GlobalId { get; set; }
    }
    
    /// <summary>
    /// The filter side of the value's CategoryFilters list, matched by ParentId.
    /// </summary>
    public class AttendeeCategoryFilter : CategoryFilter, IChildEntity<AttendeeDirectoryItemValue>
    {
        public AttendeeCategoryFilter() : base() { }

        [ForeignKey(typeof(AttendeeDirectoryItemValue))]
        public Guid ParentId { get; set; }

        [ManyToOne(null, false, null, OnDeleteAction.Cascade)]
        public AttendeeDirectoryItemValue Parent { get; set; }        
    }
    #endregion

    #region ScheduleWithOptionsValue

    /// <summary>
    /// Same shape as AttendeeCategoryFilter, but owned by a ScheduleBuilderItemValue instead.
    /// </summary>
    public class ScheduleBuilderCategoryFilter : CategoryFilter, IChildEntity<ScheduleBuilderItemValue>
    {
        public ScheduleBuilderCategoryFilter() : base() { }

        [ForeignKey(typeof(ScheduleBuilderItemValue))]
        public Guid ParentId { get; set; }

        [ManyToOne(null, false, null, OnDeleteAction.Cascade)]
        public ScheduleBuilderItemValue Parent { get; set; }
    }
    #endregion
}
