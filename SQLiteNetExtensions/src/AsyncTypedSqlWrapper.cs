/*
 * Lets code that holds only a runtime Type or object call generic connection methods whose type
 * argument must be known at compile time. Create builds an AsyncTypedSqlWrapper<T> for the given
 * type by reflection and hands it back as the non-generic base. Each override then casts object
 * arguments to T, or passes collections through as IEnumerable, and forwards to the matching
 * generic call on the SQLiteAsyncConnection. If the type is not a class with a public
 * parameterless constructor, MakeGenericType throws ArgumentException.
 */
using SQLite.Net.Attributes;
using System;
using System.Collections;
using System.Threading.Tasks;
using SQLiteNetExtensions.Extensions;
using SQLite.Net.Async;

namespace SQLiteNetExtensions
{
    public class AsyncTypedSqlWrapper<T> : AsyncTypedSqlWrapper where T : class, new()
    {

        /// <summary>
        /// The found entity is returned boxed as object; ConfigureAwait(false) keeps the
        /// continuation off the caller's synchronization context.
        /// </summary>
        public override async Task<object> FindAsync(SQLiteAsyncConnection conn, object key)
        {
            return await conn.FindAsync<T>(key).ConfigureAwait(false);
        }

        /// <summary>
        /// The typed result list goes back through the non-generic IList, so callers never need to
        /// name T.
        /// </summary>
        public override async Task<IList> QueryAsync(SQLiteAsyncConnection conn, string query, params object[] args)
        {
            return await conn.QueryAsync<T>(query, args).ConfigureAwait(false);
        }

        /// <summary>
        /// The cast to T throws InvalidCastException when parentObject is not a T. Because this
        /// method is not async, that exception is thrown at the call rather than stored in the
        /// returned Task.
        /// </summary>
        public override Task GetChildrenAsync(SQLiteAsyncConnection conn, object parentObject, DataReadContext context = null, bool excludeManyToMany = false)
        {
           return conn.GetChildrenAsync<T>((T)parentObject, context, excludeManyToMany);
        }

        public override Task InsertElement(SQLiteAsyncConnection conn, object element, DataWriteContext context)
        {
            return conn.InsertElement<T>((T)element, context);
        }

        /// <summary>
        /// The collection is handed on without casting, so each element is checked only by the
        /// called method.
        /// </summary>
        public override Task InsertElements(SQLiteAsyncConnection conn, IEnumerable elements, DataWriteContext context)
        {
            return conn.InsertElements<T>(elements, context);
        }

        public override Task InsertChildrenForAllAsync(SQLiteAsyncConnection conn, IEnumerable parentObjects, DataWriteContext context)
        {
            return conn.InsertChildrenForAllAsync<T>(parentObjects, context);
        }

        public override Task InsertChildrenAsync(SQLiteAsyncConnection conn, Object parentObject, DataWriteContext context)
        {
            return conn.InsertChildrenAsync<T>((T)parentObject, context);
        }

        public override Task DeleteChildrenForAllAsync(SQLiteAsyncConnection conn, IEnumerable parentObjects,
            DataWriteContext context)
        {
            return conn.DeleteChildrenForAllAsync<T>(parentObjects, context);
        }

        public override Task DeleteChildrenAsync(SQLiteAsyncConnection conn, Object parentObject, DataWriteContext context)
        {
            return conn.DeleteChildrenAsync<T>((T)parentObject, context);
        }
    }

    public abstract class AsyncTypedSqlWrapper
    {
        public abstract Task<object> FindAsync(SQLiteAsyncConnection conn, object key);
        public abstract Task<IList> QueryAsync(SQLiteAsyncConnection conn, string query, params object[] args);
        public abstract Task GetChildrenAsync(SQLiteAsyncConnection conn, object parentObject, DataReadContext context = null, bool excludeManyToMany = false);
        public abstract Task InsertElement(SQLiteAsyncConnection conn, object element, DataWriteContext context);
        public abstract Task InsertElements(SQLiteAsyncConnection conn, IEnumerable elements, DataWriteContext context);
        public abstract Task InsertChildrenForAllAsync(SQLiteAsyncConnection conn, IEnumerable parentObjects, DataWriteContext context);
        public abstract Task InsertChildrenAsync(SQLiteAsyncConnection conn, Object parentObject, DataWriteContext context);
        public abstract Task DeleteChildrenForAllAsync(SQLiteAsyncConnection conn, IEnumerable parentObjects, DataWriteContext context);
        public abstract Task DeleteChildrenAsync(SQLiteAsyncConnection conn, Object parentObject, DataWriteContext context);

        /// <summary>
        /// Being protected, this constructor lets only subclasses create instances; the Create
        /// methods are the way in.
        /// </summary>
        protected AsyncTypedSqlWrapper() { }

        /// <summary>
        /// For example, Create(typeof(Person)) returns an AsyncTypedSqlWrapper&lt;Person&gt; typed
        /// as the base class.
        /// </summary>
        public static AsyncTypedSqlWrapper Create(Type type)
        {
            Type wrapperType = typeof(AsyncTypedSqlWrapper<>).MakeGenericType(type);
            return (AsyncTypedSqlWrapper)Activator.CreateInstance(wrapperType);
        }

        /// <summary>
        /// Uses the object's runtime type, so passing a subclass instance yields a wrapper for the
        /// subclass. A null argument fails at GetType with NullReferenceException.
        /// </summary>
        public static AsyncTypedSqlWrapper Create(object typeObject)
        {
            Type wrapperType = typeof(AsyncTypedSqlWrapper<>).MakeGenericType(typeObject.GetType());
            return (AsyncTypedSqlWrapper)Activator.CreateInstance(wrapperType);
        }
    }
}
