/*
 * Speaker entity stored through SQLite.Net, with related info, category and topic rows handled by
 * SQLiteNetExtensions one-to-many links.
 */
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Proxies;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;
using Albevo.Mobile.Core;

namespace SolriTra.Mobile
{
    /// <summary>
    /// An abstraction for a speaker.
    /// </summary>
    public class Speaker : BaseEntity, IPerson
    {   
        public Speaker(){}
        /// <summary>
        /// Adds a database index on RegistrantKey to speed up lookups by that key.
        /// </summary>
        [Indexed]
        public string RegistrantKey { get; set;}
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string JobTitle { get; set; }
        public string CompanyName { get; set; }
        public string Photo { get; set; }
        public string Bio { get; set; } 
        [OneToMany]
        public List<SpeakerItemInfo> Info { get; set; }
        [OneToMany]
        public List<SpeakerCategory> CategoryIds { get; set; }
        [OneToMany]
        public List<SpeakerTopic> TopicIds { get; set; }

        /// <summary>
        /// Not stored as a column. string.Format turns null into an empty string, so FirstName
        /// "Ana" with LastName null gives "Ana ".
        /// </summary>
        [Ignore]
        public string FullName
        {
            get{ return string.Format("{0} {1}", FirstName, LastName);}
        }
    }
}
