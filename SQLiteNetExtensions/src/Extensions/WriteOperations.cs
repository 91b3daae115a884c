/*
 * Blocking wrappers over the async read and update operations. Each call opens a new locked
 * connection to the same database path with the same ticks setting. It wraps that connection for
 * async use and waits for the operation to finish. The wrappers with no result return element only
 * to fit Sync's generic signature.
 */
using System;
using System.Threading.Tasks;
using SQLite.Net;
using SQLite.Net.Async;

namespace SQLiteNetExtensions.Extensions
{
    /// <summary>
    /// Blocking forms: the async operations run to the end on a locked connection to the same file.
    /// </summary>
    public static class WriteOperations
    {
        static R Sync<R>(SQLiteConnection conn, Func<SQLiteAsyncConnection, Task<R>> op)
        {
            // The using block disposes the connection even on failure. GetResult rethrows the
            // operation's own exception rather than an AggregateException.
            using (var locked = new SQLiteConnectionWithLock(null, new SQLiteConnectionString(conn.DatabasePath, conn.StoreDateTimeAsTicks)))
                return op(new SQLiteAsyncConnection(() => locked)).GetAwaiter().GetResult();
        }

        public static void GetChildren<T>(this SQLiteConnection conn, T element) where T : class, new()
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context, which is
            // blocked waiting in Sync.
            Sync(conn, async asyncConn => { await asyncConn.GetChildrenAsync(element).ConfigureAwait(false); return element; });
        }

        public static T GetWithChildren<T>(this SQLiteConnection conn, object primaryKey) where T : class, new()
        {
            return Sync(conn, asyncConn => asyncConn.GetWithChildrenAsync<T>(primaryKey));
        }

        public static void UpdateWithChildren<T>(this SQLiteConnection conn, T element) where T : class, new()
        {
            Sync(conn, async asyncConn => { await asyncConn.UpdateWithChildren(element, null).ConfigureAwait(false); return element; });
        }
    }
}
