using System.Collections.Generic;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    /// <summary>
    /// An exhibitor or sponsor; its info rows (map coordinates among them) and categories are child rows.
    /// </summary>
    public class Company : BaseEntity
    {
        public Company()
        {
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Logo { get; set; }
        public string Booth { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string State { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Url { get; set; }

        [OneToMany]
        public List<CompanyInfoItem> Info { get; set; }

        [OneToMany]
        public List<CompanyCategory> CategoryIds { get; set; }
    }
}
