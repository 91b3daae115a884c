/*
 * Stores the evaluation-form content for one SessionEvalFormItem. The item holds no key for this
 * row, so the one-to-one Parent here and the item's Values link both resolve through this ParentId
 * foreign key. SessionTypeMappings is a OneToMany list of child rows.
 */
using System;
using System.Collections.Generic;
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;

namespace SolriTra.Mobile
{
    public class SessionEvalFormItemValue : BaseEntity, IChildEntity<SessionEvalFormItem>
    {
        public SessionEvalFormItemValue()
        {
        }

        [ForeignKey(typeof(SessionEvalFormItem))]
        public Guid ParentId { get; set; }

        [OneToOne]
        public SessionEvalFormItem Parent { get; set; }

        public string ContentHeader { get; set; }
        public string ContentFooter { get; set; }
        public string ContentConfirmation { get; set; }
        public string GlobalId { get; set; }

        [OneToMany]
        public List<SessionTypeMapping> SessionTypeMappings { get; set; }
    }
}
