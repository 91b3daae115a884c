/*
 * Marks a class, at most once and inherited by subclasses, with a Type stored in the read-only
 * ForeignKeyType field.
 */
using System;

namespace SQLiteNetExtensions.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class IntermediateTypeAttribute : Attribute
    {
        public readonly Type ForeignKeyType;

        public IntermediateTypeAttribute(Type foreignKeyType)
        {
            ForeignKeyType = foreignKeyType;
        }
    }
}
