/*
 * Holds one topic's fields as plain settable properties with no logic, so whatever fills it
 * decides every value.
 */
using System;
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    /// <summary>
    /// Topic model with ids held as strings and Guids; its lists stay null until assigned.
    /// </summary>
    public class Topic
    {
        public Topic(){}
        public string Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ApprovalStatus { get; set; }
        public string PublishingStatus { get; set; }
        public string Room { get; set; }
        /// <summary>
        /// Nothing here checks that Finish comes after Start.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime Finish { get; set; }
        /// <summary>
        /// Score is 0 when it is never set.
        /// </summary>
        public double Score { get; set; }
        public List<Guid> CategoryIds { get; set; }
        public List<Guid> SpeakerIds { get; set; }
        public List<Session> Sessions { get; set; }
        public List<RelatedInfo> Related { get; set; }
        public List<ItemInfo> Info { get; set; }
        public List<Document> Documents { get; set; }
        /// <summary>
        /// TopicType is free text, and nothing here limits its values.
        /// </summary>
        public string TopicType { get; set; }
    }
}
