/*
 * Attaches one ItemInfo entry to a Company; ParentId is the foreign key that fills the many-to-one
 * Parent when relationships load.
 */
namespace SolriTra.Mobile
{
    using System;
    using global::Albevo.Mobile.Domain;
    using SQLiteNetExtensions.Attributes;

    public class CompanyInfoItem : ItemInfo, IChildEntity<Company>
    {
        public CompanyInfoItem()
        {
        }

        [ForeignKey(typeof(Company))]
        public Guid ParentId { get; set; }

        [ManyToOne]
        public Company Parent { get; set; }
    }
}
