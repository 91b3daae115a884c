/*
 * Stores one general-information module row under a ModuleContainer through the ParentId foreign
 * key; Values is a one-to-one link to a GeneralInfoValues row.
 */
using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class GeneralInfo : BaseEntity, IChildEntity<ModuleContainer>
    {
        public GeneralInfo()
        {
        }

        [ForeignKey(typeof(ModuleContainer))]
        public Guid ParentId { get; set; }

        [ManyToOne]
        public ModuleContainer Parent { get; set; }

        public string Name { get; set; }

        [OneToOne]
        public GeneralInfoValues Values { get; set; }
    }
}
