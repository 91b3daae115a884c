/*
 * Stores one registrant's settings row. Modules is a one-to-one link to the entity
 * ModuleContainer, whose ParentId foreign key points back here, so Configuration holds no key for
 * it.
 */
using SolriTra.Mobile.Framework;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;


namespace SolriTra.Mobile
{
    public class Configuration : BaseEntity
    {
        public Configuration()
        {
        }

        public string RegistrantKey { get; set; }
        public string Code { get; set; }
        public string ApiKey { get; set; }
        public string Email { get; set; }
        public string First { get; set; }
        public string Last { get; set; }

        [OneToOne]
        public ModuleContainer Modules { get; set; }
    }

}
