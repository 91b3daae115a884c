/*
 * Entity that groups a registrant's topic list and meeting list, which SQLite-Net Extensions maps
 * as one-to-many child relations.
 */
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{

    public class RegistrantSchedule : BaseEntity
    {
        public RegistrantSchedule()
        {
        }

        /// <summary>
        /// Both relations carry the same delete action setting.
        /// </summary>
        [OneToMany(null, null, (OnDeleteAction)3)]
        public List<RegistrantScheduleTopic> Topics { get; set; }

        [OneToMany(null, null, (OnDeleteAction)3)]
        public List<RegistrantMeeting> Meetings { get; set; }
    }
}
