// Stand-in for SQLite.Net-PCL's SQLite.Net.Async (SQLite.Net.Async-PCL): each call runs under the shared connection's lock on a worker thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace SQLite.Net.Async
{
    public class SQLiteAsyncConnection
    {
        readonly Func<SQLiteConnectionWithLock> sqliteConnectionFunc;

        public SQLiteAsyncConnection(Func<SQLiteConnectionWithLock> sqliteConnectionFunc)
        {
            this.sqliteConnectionFunc = sqliteConnectionFunc;
        }

        /// <summary>
        /// Always runs on Task.Run, while SQLite.Net.Async's constructor also takes a TaskScheduler
        /// and TaskCreationOptions for these tasks, which this stub has no way to set.
        /// </summary>
        Task<R> Run<R>(Func<SQLiteConnectionWithLock, R> op) => Task.Run(() =>
        {
            var conn = sqliteConnectionFunc();
            using (conn.Lock()) return op(conn);
        });

        /// <summary>
        /// Returns a plain Task, while SQLite.Net.Async's gives a CreateTablesResult with each
        /// table's outcome.
        /// </summary>
        public Task CreateTablesAsync(params Type[] types) => Run(c => { foreach (var t in types) c.CreateTable(t); return types.Length; });
        public Task<T> ExecuteScalarAsync<T>(string sql, params object[] args) => Run(c => c.ExecuteScalar<T>(sql, args));
        public Task<int> ExecuteAsync(string query, params object[] args) => Run(c => c.Execute(query, args));
        public Task<List<T>> QueryAsync<T>(string sql, params object[] args) where T : class, new() => Run(c => c.Query<T>(sql, args));
        public Task<int> InsertAsync(object item) => Run(c => c.Insert(item));
        public Task<int> InsertOrReplaceAsync(object item) => Run(c => c.InsertOrReplace(item));
        public Task<int> InsertOrIgnoreAsync(object item) => Run(c => c.InsertOrIgnore(item));
        public Task<int> InsertAllAsync(IEnumerable items) => Run(c => c.InsertAll(items));
        public Task<int> DeleteAsync(object item) => Run(c => c.Delete(item));
        public Task<int> DeleteAllAsync<T>() => Run(c => c.DeleteAll<T>());
        public Task<int> DropTableAsync<T>() where T : class, new() => Run(c => c.DropTable<T>());
        public Task<int> DropTableAsync(Type t) => Run(c => c.DropTable(t));
        public Task<int> UpdateAsync(object item) => Run(c => c.Update(item));
        public Task<T> FindAsync<T>(object pk) where T : class, new() => Run(c => { c.Map(typeof(T)); return c.Find<T>(pk); });
        public Task<T> GetAsync<T>(object pk) where T : class, new() => Run(c => { c.Map(typeof(T)); return c.Get<T>(pk); });
        public AsyncTableQuery<T> Table<T>() where T : class, new() => new AsyncTableQuery<T>(new SQLite.AsyncTableQuery<T>(sqliteConnectionFunc().Table<T>()));
    }

    /// <summary>
    /// sqlite-net's AsyncTableQuery builds the SQL and runs it under the connection's lock.
    /// </summary>
    public class AsyncTableQuery<T> where T : class, new()
    {
        readonly SQLite.AsyncTableQuery<T> query;

        internal AsyncTableQuery(SQLite.AsyncTableQuery<T> query) { this.query = query; }

        public AsyncTableQuery<T> Where(Expression<Func<T, bool>> predExpr) => new AsyncTableQuery<T>(query.Where(predExpr));
        public AsyncTableQuery<T> OrderBy<U>(Expression<Func<T, U>> orderExpr) => new AsyncTableQuery<T>(query.OrderBy(orderExpr));
        public AsyncTableQuery<T> Skip(int n) => new AsyncTableQuery<T>(query.Skip(n));
        public AsyncTableQuery<T> Take(int n) => new AsyncTableQuery<T>(query.Take(n));
        public Task<List<T>> ToListAsync() => query.ToListAsync();
        public Task<int> CountAsync() => query.CountAsync();
        public Task<T> FirstOrDefaultAsync() => query.FirstOrDefaultAsync();
    }
}
