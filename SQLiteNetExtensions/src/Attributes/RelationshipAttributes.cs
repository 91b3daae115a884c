/*
 * Attributes for SQLite.Net entities that mark navigation properties as relationships and mark the
 * key properties those relationships resolve through. Each relationship kind passes a key name, an
 * inverse property name and a delete action to the shared base. CascadeOperations stays a settable
 * property, and ReadOnly is settable too. ForeignKeyAttribute marks the key column itself and
 * names the entity type the key points to.
 */
using System;
using SQLite.Net.Attributes;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// Values combine bitwise; for example, CascadeRead | CascadeInsert is 3 and All is 7.
    /// </summary>
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    /// <summary>
    /// Base of the relationship attributes. Derives from Ignore so the navigation property gets no
    /// column. ForeignKey names the key property (on the child for OneToMany); null finds it by
    /// [ForeignKey] type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        protected RelationshipAttribute(string foreignKey, string inverseProperty, OnDeleteAction onDelete)
        {
            ForeignKey = foreignKey;
            InverseProperty = inverseProperty;
            OnDeleteAction = onDelete;
        }

        public string ForeignKey { get; private set; }
        public string InverseProperty { get; private set; }
        public OnDeleteAction OnDeleteAction { get; private set; }
        /// <summary>
        /// No constructor sets this, so it stays None unless given as a named argument where the
        /// attribute is applied.
        /// </summary>
        public CascadeOperation CascadeOperations { get; set; }

        /// <summary>
        /// Writes neither store the related object nor refresh the key from it; reads still load it.
        /// </summary>
        public bool ReadOnly { get; set; }
    }

    /// <summary>
    /// Deriving from IndexedAttribute gives the key column an index. Key lookups match ForeignType
    /// by assignability, so a key typed to a base entity also matches its subclasses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; private set; }
    }

    public class OneToManyAttribute : RelationshipAttribute
    {
        public OneToManyAttribute(string inverseForeignKey = null, string inverseProperty = null, OnDeleteAction onDelete = OnDeleteAction.None)
            : base(inverseForeignKey, inverseProperty, onDelete) { }
    }

    public class ManyToOneAttribute : RelationshipAttribute
    {
        /// <summary>
        /// Only this kind lets ReadOnly be set through a constructor argument.
        /// </summary>
        public ManyToOneAttribute(string foreignKey = null, bool readOnly = false, string inverseProperty = null, OnDeleteAction onDelete = OnDeleteAction.None)
            : base(foreignKey, inverseProperty, onDelete)
        {
            ReadOnly = readOnly;
        }
    }

    public class OneToOneAttribute : RelationshipAttribute
    {
        public OneToOneAttribute(string foreignKey = null, string inverseProperty = null, OnDeleteAction onDelete = OnDeleteAction.None)
            : base(foreignKey, inverseProperty, onDelete) { }
    }

    public class ManyToManyAttribute : RelationshipAttribute
    {
        /// <summary>
        /// The delete action is fixed at None. The key named here is looked up on the intermediate
        /// type, which joins the two sides.
        /// </summary>
        public ManyToManyAttribute(Type intermediateType, string inverseForeignKey = null, string inverseProperty = null)
            : base(inverseForeignKey, inverseProperty, OnDeleteAction.None)
        {
            IntermediateType = intermediateType;
        }

        public Type IntermediateType { get; private set; }
    }
}
