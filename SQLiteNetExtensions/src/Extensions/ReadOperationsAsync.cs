/*
 * Loads an entity and fills its relationship properties (one-to-one, many-to-one, one-to-many and
 * many-to-many) from SQLite asynchronously, picking the loader from the relationship attribute on
 * each property. GetWithChildrenAsync fetches a row by primary key and hands it to
 * GetChildrenAsync, which stores each relationship property in turn on the shared DataReadContext
 * before dispatching to the matching loader. Each loader asks the context's InstanceManager for an
 * already loaded instance before querying, so a row met twice maps to one object. When the context
 * is recursive, loaders also load the children's own relationships, skipping any instance the
 * manager reports as currently being processed. The static ManyToManyMappings table is shared by
 * every call and decides which side of a join table supplies the key columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SQLite.Net;
using SQLite.Net.Async;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperationsAsync
    {
        /// <summary>
        /// Gates every Debug.WriteLine trace in this class; while it is false no trace is written.
        /// </summary>
        private static bool log = false;

        /// <summary>
        /// Maps an element type to the intermediate (join) types it was first seen with. A type is
        /// added the first time it loads a many-to-many relationship whose join type no other entry
        /// lists. It lives for the whole process and is read and written by every many-to-many
        /// load.
        /// </summary>
        private static Dictionary<Type, List<Type>> ManyToManyMappings = new Dictionary<Type, List<Type>>();

        /// <summary>
        /// Returns the instance the context already holds for pk, if any, without reloading its
        /// children. Otherwise it reads the row, registers it and then loads all of its
        /// relationships.
        /// </summary>
        public static async Task<T> GetWithChildrenAsync<T>(this SQLiteAsyncConnection conn, object pk, DataReadContext context = null) where T : class, new()
        {
            context = context ?? DataReadContext.Default;
            var element = context.InstanceManager.GetByPk<T>(pk);
            if (element == null)
            {
                element = await conn.GetAsync<T>(pk).ConfigureAwait(false);
                // The row is registered before its children load, so a child that points back to
                // this primary key gets this same object instead of causing a second query.
                context.InstanceManager.SetByPk<T>(pk, element);
                await GetChildrenAsync(conn, element, context).ConfigureAwait(false);
            }
            else
            {
                if (log) Debug.WriteLine("Reusing instance in GetWithChildrenAsync: {0}", element);
            }
            return element;
        }

        /// <summary>
        /// Runs the dispatcher once for each relationship property of T, using one context for all
        /// of them. If T has no relationship properties, nothing happens.
        /// </summary>
        public static async Task GetChildrenAsync<T>(this SQLiteAsyncConnection conn, T element, DataReadContext context = null, bool excludeManyToMany = false) where T : class, new()
        {
            foreach (var relationshipProperty in ReflectionExtensions.GetRelationshipProperties<T>())
            {
                context = context ?? DataReadContext.Default;
                // This only ever sets the flag. Passing false leaves a true value already stored
                // on the context in place, and that includes the shared default context.
                if (excludeManyToMany) context.ExcludeManyToMany = true;
                // The private GetChildAsync takes the property from the context rather than from a
                // parameter, so it must be stored here before each call.
                context.RelationshipProperty = relationshipProperty;
                await conn.GetChildAsync(element, context).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Looks the property up by name on the static type T, not on the element's runtime type.
        /// </summary>
        public static Task GetChildAsync<T>(this SQLiteAsyncConnection conn, T element, string relationshipProperty, DataReadContext context = null)
        {
            context = context ?? DataReadContext.Default;
            return conn.GetChildAsync(element, typeof (T).GetProperty(relationshipProperty), context);
        }

        /// <summary>
        /// Stores the given property on the context and runs the same dispatcher that
        /// GetChildrenAsync uses.
        /// </summary>
        public static async Task GetChildAsync<T>(this SQLiteAsyncConnection conn, T element, PropertyInfo relationshipProperty, DataReadContext context = null)
        {
            context = context ?? DataReadContext.Default;
            context.RelationshipProperty = relationshipProperty;
            await conn.GetChildAsync(element, context).ConfigureAwait(false);
        }

        /// <summary>
        /// Chooses a loader from the relationship attribute of context.RelationshipProperty. An
        /// attribute that matches none of the four kinds loads nothing.
        /// </summary>
        private static async Task GetChildAsync<T>(this SQLiteAsyncConnection conn, T element, DataReadContext context = null)
        {
            context = context ?? DataReadContext.Default;

            var attr = context.RelationshipProperty.GetAttribute<RelationshipAttribute>();
            if (log) Debug.WriteLine("Getting child property {0} for parent {1}", context.RelationshipProperty?.Name, element);

            if (context.RelationshipProperty != null)
            {

                // The return value is discarded. The loaders below read ChildEntityType,
                // EnclosedType, IsList and IsArray from the context, so this call has to come
                // before them.
                context.RelationshipProperty.GetEntityType(context);



                // A many-to-many property is skipped whenever ExcludeManyToMany is set on the
                // context. The other three kinds are always loaded.
                if (attr is OneToOneAttribute)
                {
                    await conn.GetOneToOneChildAsync(element, context).ConfigureAwait(false);
                }
                else if (attr is OneToManyAttribute)
                {
                    await conn.GetOneToManyChildren(element, context).ConfigureAwait(false);
                }
                else if (attr is ManyToOneAttribute)
                {
                    await conn.GetManyToOneChild(element, context).ConfigureAwait(false);
                }
                else if (attr is ManyToManyAttribute && !context.ExcludeManyToMany)
                {
                    await conn.GetManyToManyChildren(element, context).ConfigureAwait(false);
                }

            }
        }

        /// <summary>
        /// A one-to-one link can run in either direction. Either the element holds a foreign key to
        /// the child's primary key (fullDbLink), or the child holds a foreign key to the element's
        /// primary key. When both are available the first is used. An abstract child type is
        /// skipped, and the property is only filled while it is still null.
        /// </summary>
        private static async Task GetOneToOneChildAsync(this SQLiteAsyncConnection conn, object element, DataReadContext context)
        {
            var elementType = element.GetType();
            if (!context.ChildEntityType.GetTypeInfo().IsAbstract)
            {
                // The Debug.Assert checks here only run in debug builds, so the code after them
                // must cope with the missing pieces without relying on the asserts.
                Debug.Assert(context.EnclosedType==EnclosedType.None,"OneToOne relationship cannot be of type List or Array");

                var keyProperty = elementType.GetPrimaryKey();
                var foreignPrimaryKeyProperty = context.ChildEntityType.GetPrimaryKey();
                Debug.Assert(keyProperty != null || foreignPrimaryKeyProperty != null, "At least one entity in a OneToOne relationship must have Primary Key");

                var foreignKeyProperty = elementType.GetForeignKeyProperty(context.RelationshipProperty);
                // Unlike the line above, this property's Name is used as a column in the child's
                // table, in the query further down.
                var foreignForeignKeyProperty = elementType.GetForeignKeyProperty(context.RelationshipProperty, null, true);
                Debug.Assert(foreignKeyProperty != null || foreignForeignKeyProperty != null, "At least one entity in a OneToOne relationship must have Foreign Key");

                var fullDbLink = foreignPrimaryKeyProperty != null && foreignKeyProperty != null;
                var fullReverseDbLink = keyProperty != null && foreignForeignKeyProperty != null;
                Debug.Assert(fullDbLink || fullReverseDbLink,"Missing either ForeignKey or PrimaryKey for a complete OneToOne relationship");
                    // In this case we are not able to map correctly

                var inverseProperty = elementType.GetInverseProperty(context.RelationshipProperty);

                object val = null;
                // A value already on the property is left as it is, and its children are not
                // reloaded.
                var existing = context.RelationshipProperty.GetValue(element);

                if (existing == null)
                {
                    if (fullDbLink)
                    {
                        // Has Foreign Key - (fk) -> ??? (PK)
                        var reversePk = foreignKeyProperty.GetValue(element);

                        // A null foreign key leaves val null, so the property is then set to null.
                        if (reversePk != null)
                        {
                            // The child is looked up by primary key in the instance manager first;
                            // the database is queried only if that lookup misses.
                            val = context.InstanceManager.GetByPk(context.ChildEntityType, reversePk);

                            if (val == null)
                            {
                                var wrap = AsyncTypedSqlWrapper.Create(context.ChildEntityType);
                                val = await wrap.FindAsync(conn, reversePk).ConfigureAwait(false);
                                // Whatever FindAsync returned is registered under that key, so a
                                // later lookup of the same key reuses it.
                                context.InstanceManager.SetByPk(context.ChildEntityType, reversePk, val);
                            }
                            else
                            {
                                if (log) Debug.WriteLine("Reusing PK instance in GetOneToOneChildAsync: {0}", val);
                            }
                        }
                    }
                    else
                    {
                        // ??? (PK) <- Foreign Key (fk)

                        var pk = keyProperty.GetValue(element);

                        if (pk != null)
                        {
                            // The CLR type name and property name serve as table and column names.
                            // Because of "limit 1", only the first child row pointing at this
                            // element is used.
                            var query = string.Format("select * from {0} where {1} = ? limit 1", context.ChildEntityType.Name, foreignForeignKeyProperty.Name);

                            var wrap = AsyncTypedSqlWrapper.Create(context.ChildEntityType);
                            var list = await wrap.QueryAsync(conn, query, pk).ConfigureAwait(false);
                            if (list != null && list.Count > 0)
                            {
                                val = list[0];
                                // Swaps the queried row for the instance kept by the instance
                                // manager, to avoid loops.
                                val = context.InstanceManager.GetAndEnsureObject(context.ChildEntityType, val); // Check to avoid loops
                            }
                        }
                    }

                    // The property is assigned even when val is null.
                    context.RelationshipProperty.SetValue(element, val);

                    if (val != null && inverseProperty != null)
                    {
                        // Sets the back-reference on the child so that it points at this same
                        // element object.
                        inverseProperty.SetValue(val, element);
                    }

                    // The children of the loaded child are read only for recursive contexts. The
                    // IsCurrentlyProcessing check stops an A to B to A cycle from recursing
                    // without end. The nested call passes no context.
                    if (context.Recursive && val != null)
                    {
                        if (!context.InstanceManager.IsCurrentlyProcessing(val))
                        {
                            var wrap = AsyncTypedSqlWrapper.Create(context.ChildEntityType);
                            await wrap.GetChildrenAsync(conn, val).ConfigureAwait(false);
                        }
                        else
                        {
                            if (log) Debug.WriteLine("Bypassing GetChildrenAsync in GetOneToOneChildAsync: element already processing: {0}", val);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The element holds a foreign key, and the child table's primary key resolves it. The
        /// property is filled only while it is null, and an abstract child type is skipped.
        /// </summary>
        private static async Task GetManyToOneChild(this SQLiteAsyncConnection conn, object element, DataReadContext context)
        {
            var elementType = element.GetType();
            if (!context.ChildEntityType.GetTypeInfo().IsAbstract)
            {
                Debug.Assert(context.EnclosedType == EnclosedType.None, "ManyToOne relationship cannot be of type List or Array");

                var keyProperty = context.ChildEntityType.GetPrimaryKey();
                Debug.Assert(keyProperty != null, "ManyToOne relationship destination must have Primary Key");

                var foreignKeyProperty = elementType.GetForeignKeyProperty(context.RelationshipProperty);
                Debug.Assert(foreignKeyProperty != null, "ManyToOne relationship origin must have Foreign Key");

                var val = context.RelationshipProperty.GetValue(element);

                if (val == null)
                {
                    object related = null;
                    // Example: an element with a foreign key of 7 resolves to the child with
                    // primary key 7, taken from the instance manager if present or else from
                    // FindAsync.
                    var fk = foreignKeyProperty.GetValue(element);
                    // A null foreign key leaves related null, so the property is set to null.
                    if (fk != null)
                    {
                        related = context.InstanceManager.GetByPk(context.ChildEntityType, fk);
                        if (related == null)
                        {
                            var wrap = AsyncTypedSqlWrapper.Create(context.ChildEntityType);
                            related = await wrap.FindAsync(conn, fk).ConfigureAwait(false);
                            // The result is registered under the foreign key value, so other
                            // elements that share that key receive the same object.
                            context.InstanceManager.SetByPk(context.ChildEntityType, fk, related);
                        }
                        else
                        {
                            if (log) Debug.WriteLine("Reusing PK instance in GetManyToOneChildAsync: {0}", related);
                        }
                    }
                    context.RelationshipProperty.SetValue(element, related);
                }
            }
        }

        /// <summary>
        /// Loads every child row whose foreign key equals the element's primary key and stores them
        /// as a list or as an array, as the property type requires. Each child gets a
        /// back-reference to the element when an inverse property exists, and is loaded recursively
        /// when the context asks for it.
        /// </summary>
        private static async Task GetOneToManyChildren(this SQLiteAsyncConnection conn, object element, DataReadContext context)
        {
            var elementType = element.GetType();
            if (!context.ChildEntityType.GetTypeInfo().IsAbstract)
            {
                var keyProperty = elementType.GetPrimaryKey();
                Debug.Assert(keyProperty != null, "OneToMany relationship origin must have Primary Key");

                var foreignKeyProperty = context.ChildEntityType.GetForeignKeyProperty(context.RelationshipProperty);
                Debug.Assert(foreignKeyProperty != null, "OneToMany relationship destination must have Foreign Key");

                var inverseProperty = context.ChildEntityType.GetInverseProperty(context.RelationshipProperty);

                // A null collection is replaced first, so the property is non-empty-safe even when
                // the primary key is null and no query runs.
                var val = (IEnumerable)context.RelationshipProperty.GetValue(element);
                if (val == null)
                {
                    // Make it an empty list
                    val = context.RelationshipProperty.SetListValue(element, new List<object>());
                }

                var pk = keyProperty.GetValue(element);

                if (pk != null)
                {
                    // Unlike the one-to-one query, there is no limit here: every matching row
                    // becomes a child.
                    var query = string.Format("select * from {0} where {1} = ?", context.ChildEntityType.Name, foreignKeyProperty.Name);

                    var wrap = AsyncTypedSqlWrapper.Create(context.ChildEntityType);
                    var list = await wrap.QueryAsync(conn, query, pk).ConfigureAwait(false);
                    if (list != null)
                    {
                        // IsList picks which helper builds the collection that children are added
                        // to, before the loop fills it.
                        var children = context.IsList ? list.GetList() : list.GetListFromEnumerable(); // Make the list insert-able

                        foreach (var child in list)
                        {
                            // Swaps the queried row for the instance the manager already tracks,
                            // if there is one. Children shared with other parents therefore stay
                            // single objects.
                            var existing = context.InstanceManager.GetAndEnsureObject(context.ChildEntityType, child); // Check to avoid loops

                            children.Add(existing);

                            if (inverseProperty != null)
                            {
                                inverseProperty.SetValue(existing, element);
                            }

                            if (context.Recursive)
                            {
                                if (!context.InstanceManager.IsCurrentlyProcessing(child))
                                {
                                    // The recursion runs on the tracked instance, so its
                                    // relationships are filled on the object that was just added.
                                    await wrap.GetChildrenAsync(conn, existing).ConfigureAwait(false);
                                }
                                else
                                {
                                    if (log) Debug.WriteLine("Bypassing GetChildrenAsync in GetOneToManyChildrenAsync: element already processing: {0}", child);
                                }
                            }
                        }

                        // Array properties cannot take the list, so its items are copied into a
                        // new array of the child type. For example, 3 children give an array of
                        // length 3 filled at indices 0, 1 and 2.
                        if (context.IsArray)
                        {
                            Array array = Array.CreateInstance(context.ChildEntityType, children.Count);
                            int i=0;
                            foreach (var item in children)
                            {
                                array.SetValue(item,i);
                                i++;
                            }
                            context.RelationshipProperty.SetValue(element, array);
                        }
                        else context.RelationshipProperty.SetValue(element, children);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the children through an intermediate join table: it selects every child whose key
        /// appears among the join rows that point at this element. ManyToManyMappings and the
        /// InverseRelationship state decide which foreign key and which key column the first query
        /// uses. If that query finds nothing, it is repeated with keys taken from the element's own
        /// side.
        /// </summary>
        private static async Task GetManyToManyChildren(this SQLiteAsyncConnection conn, object element, DataReadContext context)
        {
            var elementType = element.GetType();
            if (!context.ChildEntityType.GetTypeInfo().IsAbstract)
            {
                Type intermediateType;
                Type owner;
                var keyProperty = elementType.GetPrimaryKey();
                // The primary key value is read here, before the assert below that checks
                // keyProperty.
                var primaryKeyValue = keyProperty.GetValue(element);
                Debug.Assert(keyProperty != null, "ManyToMany relationship origin must have Primary Key");

                var inverseProperty = context.ChildEntityType.GetInverseProperty(context.RelationshipProperty);

                PropertyInfo foreignKeyProperty, childKeyProperty;

                // On the inverse side, an owner found for the join type means the element's own
                // foreign key and primary key are used as the matching columns.
                if (context.State.InverseRelationship)
                {
                    intermediateType = context.RelationshipProperty.GetIntermediateTypeForManyToMany();
                    // The owner is the first registered type whose list contains this join type,
                    // in the dictionary's enumeration order.
                    owner = ManyToManyMappings.Where(m => m.Value.Contains(intermediateType)).Select(x => x.Key).FirstOrDefault();

                    if (owner != null)
                    {
                        foreignKeyProperty = elementType.GetForeignKeyProperty(context.RelationshipProperty);
                        childKeyProperty = elementType.GetPrimaryKey();
                        primaryKeyValue = elementType.GetPrimaryKey().GetValue(element);
                    }
                    else
                    {
                        List<Type> value;
                        // No type owns this join type yet, so the element type claims it. Later
                        // loads of the same join type, from either side, then take the owner
                        // branch.
                        if(ManyToManyMappings.TryGetValue(elementType, out value))
                        {
                            value.Add(intermediateType);
                        }
                        else
                        {
                            value = new List<Type>{intermediateType};
                            ManyToManyMappings.Add(elementType, value);
                        }

                        foreignKeyProperty = elementType.GetForeignKeyProperty(context.RelationshipProperty);
                        childKeyProperty = context.ChildEntityType.GetPrimaryKey();
                    }
                }
                else
                {
                    intermediateType = context.RelationshipProperty.GetIntermediateTypeForManyToMany();
                    owner = ManyToManyMappings.Where(m => m.Value.Contains(intermediateType)).Select(x => x.Key).FirstOrDefault();

                    if (owner != null)
                    {
                        // On the direct side, the foreign key and key column come from the owning
                        // type rather than from this element's type.
                        foreignKeyProperty = owner.GetForeignKeyProperty(context.RelationshipProperty);
                        childKeyProperty = owner.GetPrimaryKey();
                    }
                    else
                    {
                        List<Type> value;
                        if(ManyToManyMappings.TryGetValue(elementType, out value))
                        {
                            value.Add(intermediateType);
                        }
                        else
                        {
                            value = new List<Type>{intermediateType};
                            ManyToManyMappings.Add(elementType, value);
                        }

                        foreignKeyProperty = elementType.GetForeignKeyProperty(context.RelationshipProperty);
                        childKeyProperty = context.ChildEntityType.GetPrimaryKey();
                    }
                }

                Debug.Assert(foreignKeyProperty != null, "ManyToMany relationship intermediate must have Foreign Key pointing to origin");

                // The intermediate's foreign key pointing at the child type: its values are the
                // children's keys.
                var childForeignKeyProperty = context.ChildEntityType.GetForeignKeyProperty(context.RelationshipProperty, intermediateType);

                // The first attempt uses the columns chosen above. The foreign key column is
                // matched against primaryKeyValue.
                var list = await QueryManyToManyItems(conn, childForeignKeyProperty, intermediateType, foreignKeyProperty, context.ChildEntityType, childKeyProperty, primaryKeyValue);

                if (context.State.InverseRelationship)
                {
                    // An empty or null result on the inverse side is retried with the element's
                    // foreign key and primary key, which are the same columns the owner branch
                    // above uses.
                    if (list == null || list.Count == 0)
                    {
                        intermediateType = context.RelationshipProperty.GetIntermediateTypeForManyToMany();
                        foreignKeyProperty = elementType.GetForeignKeyProperty(context.RelationshipProperty);
                        childKeyProperty = elementType.GetPrimaryKey();
                        primaryKeyValue = elementType.GetPrimaryKey().GetValue(element);

                        list = await QueryManyToManyItems(conn, childForeignKeyProperty, intermediateType, foreignKeyProperty, context.ChildEntityType, childKeyProperty, primaryKeyValue);
                    }
                }
                else
                {
                    // An empty or null result on the direct side is retried with the element's
                    // foreign key and the child's primary key. This matches the no-owner branch,
                    // so the retry only changes the columns when an owner was found.
                    if (list == null || list.Count == 0)
                    {
                        intermediateType = context.RelationshipProperty.GetIntermediateTypeForManyToMany();

                        foreignKeyProperty = elementType.GetForeignKeyProperty(context.RelationshipProperty);
                        childKeyProperty = context.ChildEntityType.GetPrimaryKey();

                        list = await QueryManyToManyItems(conn, childForeignKeyProperty, intermediateType, foreignKeyProperty, context.ChildEntityType, childKeyProperty, primaryKeyValue);
                    }
                }

                // A null list leaves the property untouched. An empty list still replaces the
                // property's value with an empty collection or array.
                if (list != null)
                {
                    // Items are added one by one in the loop below.
                    var children = context.IsList ? list.GetList() : list.GetListFromEnumerable(); // Make the list insert-able

                    foreach (var child in list)
                    {
                        // Swaps each row for the tracked instance, so a child reached through
                        // several parents or join rows is one object.
                        var existing = context.InstanceManager.GetAndEnsureObject(context.ChildEntityType, child); // Check to avoid loops
                        children.Add(existing);

                        if (inverseProperty != null)
                        {
                            // AddValue is used here rather than SetValue because each child can
                            // relate to many elements, so the element is added to the child's
                            // collection.
                            inverseProperty.AddValue(existing, element);
                        }

                        // Recursion is limited by IsCurrentlyProcessing in the same way as in the
                        // other loaders.
                        if (context.Recursive)
                        {
                            if (!context.InstanceManager.IsCurrentlyProcessing(child))
                            {
                                var wrap = AsyncTypedSqlWrapper.Create(context.ChildEntityType);
                                await wrap.GetChildrenAsync(conn, existing).ConfigureAwait(false);
                            }
                            else
                            {
                                if (log) Debug.WriteLine("Bypassing GetChildrenAsync in GetManyToManyChildrenAsync: element already processing: {0}", child);
                            }
                        }
                    }

                    if (context.IsArray)
                    {
                        // The children are copied into a typed array in the same way as in the
                        // one-to-many loader.
                        Array array = Array.CreateInstance(context.ChildEntityType, children.Count);
                        int i=0;
                        foreach (var item in children)
                        {
                            array.SetValue(item,i);
                            i++;
                        }
                        context.RelationshipProperty.SetValue(element, array);
                    }
                    else context.RelationshipProperty.SetValue(element, children);
                }
            }
        }

        /// <summary>
        /// Builds a single query that nests a select on the join table inside an IN clause on the
        /// child table, then runs it with one bound parameter.
        /// </summary>
        private static async Task<IList> QueryManyToManyItems(SQLiteAsyncConnection conn, PropertyInfo childForeignKeyProp, Type intermediateType, PropertyInfo foreignKeyProp, Type childType, PropertyInfo childKeyProp, object primaryKeyValue)
        {
            // Example: child foreign key CourseId, intermediate StudentCourse and foreign key
            // StudentId give "select CourseId from StudentCourse where StudentId = ?".
            var subquery = string.Format("select {0} from {1} where {2} = ?", childForeignKeyProp.Name, intermediateType.Name, foreignKeyProp.Name);
            // The subquery is nested into an IN clause, so with child Course this reads "select *
            // from Course where Id in (select CourseId from StudentCourse where StudentId = ?)". The
            // one "?" is bound to primaryKeyValue.
            var query = string.Format("select * from {0} where {1} in ({2})", childType.Name, childKeyProp.Name, subquery);

            // The query runs through a wrapper made for childType, so the rows come back as
            // instances of that type.
            var wrap = AsyncTypedSqlWrapper.Create(childType);
            return await wrap.QueryAsync(conn, query, primaryKeyValue).ConfigureAwait(false);
        }
    }
}
