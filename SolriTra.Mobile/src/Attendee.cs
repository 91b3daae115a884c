using System;
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    /// <summary>
    /// A person in the attendee directory; Id and Key both hold the registrant key.
    /// </summary>
    public class Attendee : BaseEntity
    {
        public Attendee()
        {
        }

        [Indexed]
        public Guid Key { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string CompanyName { get; set; }
        public string JobTitle { get; set; }
        public string Bio { get; set; }
        public string Photo { get; set; }
        public string PhotoLocalPath { get; set; }
        public string ImageURL { get; set; }
        /// <summary>
        /// The downloaded ImageURL as a base64 string.
        /// </summary>
        public string Image { get; set; }

        [OneToMany(null, null, OnDeleteAction.Cascade)]
        public List<AttendeeCategory> CategoryIds { get; set; }
    }
}
