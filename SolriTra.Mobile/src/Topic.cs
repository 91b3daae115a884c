/*
 * Topic schedule item stored through SQLite.Net. It adds approval, publishing, score and colour
 * values and links to sessions, documents, categories, speakers and info rows through
 * SQLiteNetExtensions one-to-many relationships.
 */
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Proxies;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight;
using Albevo.Mobile.Core;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class Topic : BaseScheduleItem
    {   
        public Topic(){}
        public string ApprovalStatus
        {
            get;
            set;
        }
        public string PublishingStatus
        {
            get;
            set;
        }
        public double Score
        {
            get;
            set;
        }
        public string HexColorCode
        {
            get;
            set;
        }
        /// <summary>
        /// These child lists are filled only by SQLiteNetExtensions child-aware reads and writes; a
        /// plain read leaves them unset.
        /// </summary>
        [OneToMany]
        public List<Session> Sessions
        {
            get;
            set;
        }
        [OneToMany]
        public List<TopicDocument>Documents
        {
            get;
            set;
        }
        [OneToMany]
        public List<TopicCategory> CategoryIds
        {
            get;
            set;
        }
        [OneToMany]
        public List<TopicSpeaker>SpeakerIds 
        {
            get;
            set;
        }
        [OneToMany]
        public List<TopicItemInfo> Info
        {   
            get;
            set;
        }
        /// <summary>
        /// The session type name that evaluation forms are mapped by.
        /// </summary>
        public string TopicType { get; set; }
        /// <summary>
        /// Not persisted, so every topic read from the database starts with this set to false.
        /// </summary>
        [Ignore]
        public bool AddedToSchedule{get;set;}
    }
}
