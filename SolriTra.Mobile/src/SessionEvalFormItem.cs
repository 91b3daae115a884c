/*
 * Stores one session-evaluation form module under a ModuleContainer through ParentId and adds a
 * SessionTypeName string. SessionEvalFormItemValue completes the one-to-one Values link with its
 * own ParentId foreign key.
 */
using System;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class SessionEvalFormItem : BaseEntity, IChildEntity<ModuleContainer>
    {
        public SessionEvalFormItem()
        {
        }

        [ForeignKey(typeof(ModuleContainer))]
        public Guid ParentId { get; set; }

        [ManyToOne]
        public ModuleContainer Parent { get; set; }

        public string Name { get; set; }

        public string SessionTypeName { get; set; }

        [OneToOne]
        public SessionEvalFormItemValue Values { get; set; }
    }
}
