/*
 * Stores one exhibitor-catalog module as a row under a ModuleContainer, tied by the ParentId
 * foreign key, with its settings reached through the one-to-one Values link.
 */
using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;


namespace SolriTra.Mobile
{
    public class ExhibitorCatalogItem : BaseEntity, IChildEntity<ModuleContainer>
    {
        public ExhibitorCatalogItem()
        {
        }

        [ForeignKey(typeof(ModuleContainer))]
        public Guid ParentId { get; set; }

        [ManyToOne]
        public ModuleContainer Parent { get; set; }

        public string Name { get; set; }

        [OneToOne]
        public ExhibitorCatalogItemValue Values { get; set; }
    }
}
