/*
 * Stores the schedule-builder settings for one ScheduleBuilderItem. The item holds no key of its
 * own, so ParentId is the foreign key that both Parent here and the item's one-to-one Values link
 * resolve through. The flags and format strings mirror Framework ScheduleValue, and the two lists
 * are OneToMany links to ScheduleCategoryField and ScheduleBuilderCategoryFilter rows.
 */
using System;
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    public class ScheduleBuilderItemValue : BaseEntity, IChildEntity<ScheduleBuilderItem>
    {
        public ScheduleBuilderItemValue()
        {
        }

        [ForeignKey(typeof(ScheduleBuilderItem))]
        public Guid ParentId { get; set; }

        [OneToOne]
        public ScheduleBuilderItem Parent { get; set; }

        public bool EnableKeywordSearch { get; set; }
        public bool EnableTimeslotFilter { get; set; }
        public bool EnableRoomFilter { get; set; }
        public bool EnableSpeakerFilter { get; set; }
        public bool EnableSessionScheduling { get; set; }
        public string TimeslotFilterFormat { get; set; }
        public string RoomFilterFormat { get; set; }
        public string SpeakerFilterFormat { get; set; }
        public string SessionTimeFormat { get; set; }
        public string SessionRoomFormat { get; set; }
        public string SessionSpeakerFormat { get; set; }

        [OneToMany]
        public List<ScheduleCategoryField> CategoryFields { get; set; }
        [OneToMany]
        public List<ScheduleBuilderCategoryFilter> CategoryFilters { get; set; }
        public string GlobalId { get; set; }
    }
}
