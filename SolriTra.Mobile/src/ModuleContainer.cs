/*
 * Stores the entity form of the module tree. Parent ties it to a Configuration through the
 * ParentId foreign key, and SQLiteNetExtensions fills each OneToMany list from the child rows
 * whose own ParentId foreign key names this container. These list types bind to the
 * SolriTra.Mobile entities, not to the Framework classes of the same names.
 */
using System;
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;
using Albevo.Mobile.Domain;

namespace SolriTra.Mobile
{
    public class ModuleContainer : BaseEntity, IChildEntity<Configuration>
    {
        public ModuleContainer()
        {
        }

        [ForeignKey(typeof(Configuration))]
        public Guid ParentId { get; set; }

        [OneToOne]
        public Configuration Parent { get; set; }

        [OneToMany]
        public List<ScheduleBuilderItem> Schedulebuilder { get; set; }

        [OneToMany]
        public List<SessionEvalFormItem> SessionEvalForm { get; set; }

        [OneToMany]
        public List<AttendeeDirectoryItem> AttendeeDirectoryList { get; set; }
        [OneToMany]

        public List<ExhibitorCatalogItem> ExhibitorCatalog { get; set; }   
             
        [OneToMany]
        public List<GeneralInfo> GeneralInfo { get; set; }   

        [OneToMany]
        public List<UIConfig> UIConfig { get; set; }   
    }
}
