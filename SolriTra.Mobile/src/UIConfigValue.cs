/*
 * Colour settings entity stored as a child of UIConfig: ParentId holds the UIConfig foreign key,
 * and Parent is the one-to-one link back. The colours are kept as strings, and nothing here parses
 * or checks them.
 */
using Albevo.Mobile.Domain;
using SQLiteNetExtensions.Attributes;
using System;

namespace SolriTra.Mobile
{
    public class UIConfigValue : BaseEntity, IChildEntity<UIConfig>
    {
        public UIConfigValue()
        {
        }

        [ForeignKey(typeof(UIConfig))]
        public Guid ParentId { get; set; }

        [OneToOne]
        public UIConfig Parent { get; set; }

        public string ColorPrimary { get; set; }

        public string ColorPrimaryText { get; set; }

        public string ColorAccent { get; set; }

        public string ColorHighlight { get; set; }

        public string GlobalId { get; set; }
    }
}
