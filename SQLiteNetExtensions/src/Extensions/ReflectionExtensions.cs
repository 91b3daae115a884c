using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite.Net.Attributes;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    public static class ReflectionExtensions
    {
        public static IEnumerable<PropertyInfo> GetRelationshipProperties<T>()
        {
            return typeof(T).GetRuntimeProperties().Where(p => p.GetAttribute<RelationshipAttribute>() != null);
        }

        public static T GetAttribute<T>(this PropertyInfo property) where T : Attribute
        {
            return property?.GetCustomAttributes<T>(true).FirstOrDefault();
        }

        /// <summary>
        /// T for a T, T[] or List&lt;T&gt; property.
        /// </summary>
        internal static Type EntityType(Type type)
        {
            return type.IsArray ? type.GetElementType() : IsList(type) ? type.GenericTypeArguments[0] : type;
        }

        static bool IsList(Type type)
        {
            return type.GetTypeInfo().IsGenericType && typeof(IList).GetTypeInfo().IsAssignableFrom(type.GetTypeInfo());
        }

        /// <summary>
        /// Also fills the context's ChildEntityType, EnclosedType and State for the read that follows.
        /// </summary>
        public static Type GetEntityType(this PropertyInfo property, DataReadContext context)
        {
            var type = property.PropertyType;
            context.EnclosedType = type.IsArray ? EnclosedType.Array : IsList(type) ? EnclosedType.List : EnclosedType.None;
            context.ChildEntityType = EntityType(type);
            var owner = property.GetIntermediateTypeForManyToMany()?.GetTypeInfo().GetCustomAttribute<IntermediateTypeAttribute>()?.ForeignKeyType;
            context.State = new DataReadState { InverseRelationship = owner != null && !owner.GetTypeInfo().IsAssignableFrom(property.ReflectedType.GetTypeInfo()) };
            return context.ChildEntityType;
        }

        public static PropertyInfo GetPrimaryKey(this Type type)
        {
            return type.GetRuntimeProperties().FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
        }

        /// <summary>
        /// The key is on the child for OneToMany and for an inverse lookup, otherwise on the type
        /// declaring the property; for ManyToMany it is the intermediate type's key pointing at type.
        /// </summary>
        public static PropertyInfo GetForeignKeyProperty(this Type type, PropertyInfo relationshipProperty, Type intermediateType = null, bool inverse = false)
        {
            var attr = relationshipProperty.GetAttribute<RelationshipAttribute>();
            Type origin = relationshipProperty.ReflectedType, destination = EntityType(relationshipProperty.PropertyType);
            if (attr is ManyToManyAttribute)
            {
                origin = intermediateType ?? relationshipProperty.GetIntermediateTypeForManyToMany();
                destination = type;
            }
            else if (inverse || attr is OneToManyAttribute)
            {
                var t = origin; origin = destination; destination = t;
            }
            var name = inverse ? null : attr.ForeignKey;
            return name != null ? origin.GetRuntimeProperty(name) : origin.GetRuntimeProperties().FirstOrDefault(p =>
                p.GetAttribute<ForeignKeyAttribute>()?.ForeignType.GetTypeInfo().IsAssignableFrom(destination.GetTypeInfo()) == true);
        }

        /// <summary>
        /// The property on the related type that points back; the receiver is not used, since
        /// callers pass either side.
        /// </summary>
        public static PropertyInfo GetInverseProperty(this Type elementType, PropertyInfo property)
        {
            var attr = property.GetAttribute<RelationshipAttribute>();
            var related = EntityType(property.PropertyType);
            if (attr.InverseProperty != null) return related.GetRuntimeProperty(attr.InverseProperty);
            return related.GetRuntimeProperties().FirstOrDefault(p =>
            {
                var other = p.GetAttribute<RelationshipAttribute>();
                var kindsMatch = attr is OneToManyAttribute ? other is ManyToOneAttribute : attr is ManyToOneAttribute ? other is OneToManyAttribute : other?.GetType() == attr.GetType();
                return kindsMatch && EntityType(p.PropertyType).GetTypeInfo().IsAssignableFrom(property.ReflectedType.GetTypeInfo());
            });
        }

        public static Type GetIntermediateTypeForManyToMany(this PropertyInfo relationshipProperty)
        {
            return relationshipProperty.GetAttribute<ManyToManyAttribute>()?.IntermediateType;
        }

        /// <summary>
        /// Stores values on element as a new collection of the property's type and returns it.
        /// </summary>
        public static IEnumerable SetListValue(this PropertyInfo property, object element, List<object> values)
        {
            var itemType = EntityType(property.PropertyType);
            IList list = property.PropertyType.IsArray ? Array.CreateInstance(itemType, values.Count)
                : (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            for (int i = 0; i < values.Count; i++)
                if (list.IsFixedSize) list[i] = values[i]; else list.Add(values[i]);
            property.SetValue(element, list);
            return list;
        }

        public static void AddValue(this PropertyInfo property, object target, object value)
        {
            var values = ((IEnumerable)property.GetValue(target))?.Cast<object>().ToList() ?? new List<object>();
            values.Add(value);
            property.SetListValue(target, values);
        }

        /// <summary>
        /// A new empty list of the same type, to add the loaded children to.
        /// </summary>
        public static IList GetList(this IList list)
        {
            return (IList)Activator.CreateInstance(list.GetType());
        }

        public static IList GetListFromEnumerable(this IEnumerable list)
        {
            return new List<object>();
        }
    }
}
