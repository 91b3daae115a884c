/*
 * Links a Company to one category: ParentId is the foreign key behind the many-to-one Parent,
 * while CategoryId is a bare Guid the library does not resolve.
 */
namespace SolriTra.Mobile
{
    using System;
    using Framework;
    using global::Albevo.Mobile.Domain;
    using SQLiteNetExtensions.Attributes;

    public class CompanyCategory : BaseEntity, IChildEntity<Company>
    {
        public CompanyCategory()
        {
        }

        [ForeignKey(typeof(Company))]
        public Guid ParentId { get; set; }

        [ManyToOne]
        public Company Parent { get; set; }

        public Guid CategoryId { get; set; }
    }
}
