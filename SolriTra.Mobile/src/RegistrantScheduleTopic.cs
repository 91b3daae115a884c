/*
 * A Topic stored as a child row of RegistrantSchedule, linked to its owner through the ParentId
 * foreign key and the Parent navigation property.
 */
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;
using System;

namespace SolriTra.Mobile
{
    public class RegistrantScheduleTopic : Topic , IChildEntity<RegistrantSchedule>
    {
        public RegistrantScheduleTopic()
        {
        }

		[ForeignKey(typeof(RegistrantSchedule))]
		public Guid ParentId { get; set; }

		[ManyToOne]
		public RegistrantSchedule Parent { get; set; }
    }
}
