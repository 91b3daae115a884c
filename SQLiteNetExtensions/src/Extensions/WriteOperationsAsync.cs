/*
 * Writes an object graph to SQLite over an async connection by reading relationship attributes
 * through reflection. InsertElement drives the insert path: it fills the element's own foreign
 * keys, writes the row, then calls InsertChildrenAsync, which copies the parent key into each
 * child and sends the children back through InsertElement. Deletion runs the other way:
 * DeleteElement clears, refuses or removes children through DeleteChildrenAsync before the parent
 * row goes. Both paths share one DataWriteContext, whose initiator stack is pushed before
 * recursing and popped afterwards. OwnKey and ChildKey decide which side of a relation holds its
 * key.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Threading.Tasks;
using SQLite.Net.Async;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    /// <summary>
    /// Async write side. An element is written after the objects it refers to (ManyToOne, or
    /// OneToOne holding the key) have set its key, and before its children (OneToMany, or OneToOne
    /// whose key is on the child), whose key is then set to the element's. Referred objects are
    /// written only with CascadeInsert, children whenever the context is Recursive; ReadOnly
    /// relations are neither written nor used for keys. The initiator chain stops cycles.
    /// </summary>
    public static class WriteOperationsAsync
    {
        public static Task InsertWithChildren<T>(this SQLiteAsyncConnection conn, T element, DataWriteContext context = null) where T : class, new()
        {
            return AsyncTypedSqlWrapper.Create(element).InsertElement(conn, element, context ?? DataWriteContext.Default);
        }

        /// <summary>
        /// Writes the element and its children as InsertOrReplace, so rows missing in the database
        /// are inserted.
        /// </summary>
        public static Task UpdateWithChildren<T>(this SQLiteAsyncConnection conn, T element, DataWriteContext context) where T : class, new()
        {
            // The mode is set through With on the given or default context, and every nested
            // InsertElement reads it, so children are written as InsertOrReplace too.
            return conn.InsertWithChildren(element, (context ?? DataWriteContext.Default).With(c => c.InsertMode = InsertMode.InsertOrReplace));
        }

        public static async Task InsertElement<T>(this SQLiteAsyncConnection conn, T element, DataWriteContext context)
        {
            // This return breaks cycles. When a child's ManyToOne points back at the parent being
            // inserted, the nested InsertElement(parent) returns at once, yet the child's key is
            // still set from the parent's primary key below.
            if (element == null || context.IsInitiator(element)) return;
            context.PushInitiator(element);
            foreach (var property in ReflectionExtensions.GetRelationshipProperties<T>())
            {
                var attr = property.GetAttribute<RelationshipAttribute>();
                // Only relations whose key sits on this element are handled before the insert, so
                // the key column already holds the related id when the row is written.
                var key = OwnKey(typeof(T), property, attr);
                var target = property.GetValue(element);
                if (key == null || target == null || attr.ReadOnly) continue;
                // The related object is inserted first, so its primary key is read after that
                // insert. Example: an Order whose Customer has Id 7 gets CustomerId = 7 before the
                // order row is written.
                if (context.Recursive && attr.CascadeOperations.HasFlag(CascadeOperation.CascadeInsert))
                    await AsyncTypedSqlWrapper.Create(target).InsertElement(conn, target, context).ConfigureAwait(false);
                key.SetValue(element, target.GetType().GetPrimaryKey().GetValue(target));
            }
            var mode = context.InsertMode;
            // Any mode other than InsertOrReplace or Ignore is a plain insert.
            await (mode == InsertMode.InsertOrReplace ? conn.InsertOrReplaceAsync(element)
                : mode == InsertMode.Ignore ? conn.InsertOrIgnoreAsync(element) : conn.InsertAsync(element)).ConfigureAwait(false);
            // Children are written after the row, so the key they copy is read once the insert has
            // run.
            if (context.Recursive)
                await conn.InsertChildrenAsync(element, context).ConfigureAwait(false);
            context.PopInitiator();
        }

        public static async Task InsertElements<T>(this SQLiteAsyncConnection conn, IEnumerable elements, DataWriteContext context)
        {
            foreach (var element in elements)
                await conn.InsertElement((T)element, context).ConfigureAwait(false);
        }

        public static async Task InsertChildrenAsync<T>(this SQLiteAsyncConnection conn, T parentObject, DataWriteContext context)
        {
            // The key is read once and copied into every child. Recursive is not checked here;
            // InsertElement checks it before calling.
            var pk = typeof(T).GetPrimaryKey().GetValue(parentObject);
            foreach (var property in ReflectionExtensions.GetRelationshipProperties<T>())
            {
                var attr = property.GetAttribute<RelationshipAttribute>();
                var key = ChildKey(typeof(T), property, attr);
                var value = property.GetValue(parentObject);
                if (key == null || value == null || attr.ReadOnly) continue;
                // A single related object, as in OneToOne, is wrapped in a one-element array so
                // both shapes share the loop.
                var children = value as IEnumerable ?? new[] { value };
                foreach (var child in children)
                    key.SetValue(child, pk);
                // Items are inserted as the property's element type, so a List<Order> or an
                // Order[] inserts each item as an Order.
                await AsyncTypedSqlWrapper.Create(ReflectionExtensions.EntityType(property.PropertyType)).InsertElements(conn, children, context).ConfigureAwait(false);
            }
        }

        public static async Task InsertChildrenForAllAsync<T>(this SQLiteAsyncConnection conn, IEnumerable parentObjects, DataWriteContext context)
        {
            foreach (var parent in parentObjects)
                await conn.InsertChildrenAsync((T)parent, context).ConfigureAwait(false);
        }

        public static Task DeleteWithChildrenAsync<T>(this SQLiteAsyncConnection conn, T element) where T : class, new()
        {
            return DeleteElement(conn, element, DataWriteContext.Default);
        }

        static async Task DeleteElement(SQLiteAsyncConnection conn, object element, DataWriteContext context)
        {
            if (context.IsInitiator(element)) return;
            context.PushInitiator(element);
            // Children are handled before the parent row is deleted, so a Deny throws while the
            // parent still exists.
            await AsyncTypedSqlWrapper.Create(element).DeleteChildrenAsync(conn, element, context).ConfigureAwait(false);
            context.PopInitiator();
            await conn.DeleteAsync(element).ConfigureAwait(false);
        }

        /// <summary>
        /// Acts on the children's rows as the relation says: its OnDeleteAction, else the one on the
        /// child's inverse relation; CascadeDelete counts as Cascade.
        /// </summary>
        public static async Task DeleteChildrenAsync<T>(this SQLiteAsyncConnection conn, T parentObject, DataWriteContext context)
        {
            var pk = typeof(T).GetPrimaryKey().GetValue(parentObject);
            foreach (var property in ReflectionExtensions.GetRelationshipProperties<T>())
            {
                var attr = property.GetAttribute<RelationshipAttribute>();
                var key = ChildKey(typeof(T), property, attr);
                if (key == null) continue;
                // Precedence is CascadeDelete on this relation, then its own OnDeleteAction, then
                // the one on the related type's inverse property. GetAttribute accepts a null
                // property, so a relation with no inverse ends as None.
                var action = attr.CascadeOperations.HasFlag(CascadeOperation.CascadeDelete) ? OnDeleteAction.Cascade
                    : attr.OnDeleteAction != OnDeleteAction.None ? attr.OnDeleteAction
                    : typeof(T).GetInverseProperty(property).GetAttribute<RelationshipAttribute>()?.OnDeleteAction ?? OnDeleteAction.None;
                if (action == OnDeleteAction.None) continue;
                var childType = ReflectionExtensions.EntityType(property.PropertyType);
                // Example: a Customer with key 5 and a OneToMany Orders keyed by CustomerId runs
                // select * from Order where CustomerId = ? with 5.
                var children = await AsyncTypedSqlWrapper.Create(childType)
                    .QueryAsync(conn, string.Format("select * from {0} where {1} = ?", childType.Name, key.Name), pk).ConfigureAwait(false);
                if (action == OnDeleteAction.Deny && children.Count > 0)
                    throw new InvalidOperationException(string.Format("{0} still has {1}", parentObject, property.Name));
                if (action == OnDeleteAction.Nullify)
                    await conn.ExecuteAsync(string.Format("update {0} set {1} = null where {1} = ?", childType.Name, key.Name), pk).ConfigureAwait(false);
                // Each child goes through DeleteElement, so its own children are handled first.
                if (action == OnDeleteAction.Cascade)
                    foreach (var child in children)
                        await DeleteElement(conn, child, context).ConfigureAwait(false);
            }
        }

        public static async Task DeleteChildrenForAllAsync<T>(this SQLiteAsyncConnection conn, IEnumerable parentObjects, DataWriteContext context)
        {
            foreach (var parent in parentObjects)
                await conn.DeleteChildrenAsync((T)parent, context).ConfigureAwait(false);
        }

        /// <summary>
        /// The element's key to the related object: ManyToOne, or OneToOne when the element holds it.
        /// </summary>
        static PropertyInfo OwnKey(Type type, PropertyInfo property, RelationshipAttribute attr)
        {
            // For OneToOne the key is looked up on this type; null means the other side holds it,
            // and ChildKey then uses that side.
            return attr is ManyToOneAttribute || attr is OneToOneAttribute ? type.GetForeignKeyProperty(property) : null;
        }

        /// <summary>
        /// The children's key to the element: OneToMany, or OneToOne when the element holds none.
        /// </summary>
        static PropertyInfo ChildKey(Type type, PropertyInfo property, RelationshipAttribute attr)
        {
            // GetForeignKeyProperty swaps sides for OneToMany, and for inverse, so the key is
            // searched on the child. Any other relation yields null, and the children passes skip
            // it.
            return attr is OneToManyAttribute ? type.GetForeignKeyProperty(property)
                : attr is OneToOneAttribute && OwnKey(type, property, attr) == null ? type.GetForeignKeyProperty(property, null, true) : null;
        }
    }
}
