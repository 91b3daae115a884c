using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SQLite.Net;
using SQLite.Net.Interop;
using SQLite.Net.Async;
using SQLiteNetExtensions;
using SQLiteNetExtensions.Extensions;

namespace Albevo.Mobile.Proxies
{
    /// <summary>
    /// Each public method opens a short-lived DbContext. Blocking calls get a private
    /// SQLiteConnection that is disposed when the using block ends. Background calls share one
    /// static async connection that outlives the call.
    /// </summary>
    public class DatabaseProxy
    {
        /// <summary>
        /// The path and platform are static, so every DatabaseProxy instance works on the same
        /// database file. Call Init before any other member, because each DbContext reads these
        /// fields when it first opens a connection.
        /// </summary>
        static string DbPath;
        static ISQLitePlatform Platform;

        public DatabaseProxy()
        {
        }

		public void CloseConnection()
        {
            // Suspend disposes the shared locked connection and clears both static handles. The
            // next background call then opens a fresh connection from DbPath. Blocking connections
            // are per call and are not touched here.
            DbContext.Suspend();
        }

        /// <summary>
        /// Calling this again replaces the path for later connections only. A shared async
        /// connection that is already open keeps pointing at the old file until CloseConnection
        /// runs.
        /// </summary>
        public void Init(string path, ISQLitePlatform platform)
        {
            DbPath = path;
            Platform = platform;
        }

        public void InitTables(IEnumerable<TypeInfo> types)
        {
            using (var db = DbContext.Create())
            {
                foreach (var type in types)
                {
                    // Each CreateTable call both creates a missing table and adds any missing
                    // columns. Running it on an existing schema is therefore allowed.
                    db.Connection.CreateTable(type.AsType());
                }
            }
        }

        public async Task InitTablesAsync(params Type[] types)
        {
            using (var db = DbContext.Create())
            {
                await db.AsyncConnection.CreateTablesAsync(types);
            }
        }

        public async Task InitTablesAsync(IEnumerable<TypeInfo> types)
        {
            using (var db = DbContext.Create())
            {
				// ConfigureAwait(false) lets the continuation run on any thread. The using block
				// ends there, which is fine because only the blocking connection, never opened
				// here, is disposed.
				await db.AsyncConnection.CreateTablesAsync(types.Select(t => t.AsType()).ToArray()).ConfigureAwait(false);
            }
        }

        public void InitTables(IEnumerable<Type> types)
        {
            using (var db = DbContext.Create())
            {
                foreach (var type in types)
                {
                    db.Connection.CreateTable(type);
                }
            }
        }

        public void InitTables(params Type[] types)
        {
            using (var db = DbContext.Create())
            {
                foreach (var type in types)
                {
                    db.Connection.CreateTable(type);
                }
            }
        }

        public async Task InitTablesAsync(IEnumerable<Type> types)
        {
            using (var db = DbContext.Create())
            {
                await db.AsyncConnection.CreateTablesAsync(types.ToArray());
            }
        }

        public void InitTable(Type type)
        {
            using (var db = DbContext.Create())
            {
                db.Connection.CreateTable(type);
            }
        }

        public List<SQLiteConnection.ColumnInfo> GetColumnInfo<T>()
        {
            using (var db = DbContext.Create())
            {
                // The table is looked up by the CLR type name, so this assumes the name used for
                // mapping matches it. A missing table gives an empty list.
                return db.Connection.GetTableInfo(typeof(T).Name);
            }
        }

        public TableMapping GetTableMapping<T>()
        {
            using (var db = DbContext.Create())
            {
                return db.Connection.GetMapping<T>();
            }
        }

        public int GetVersion()
        {
            using (var db = DbContext.Create())
            {
                // user_version is an integer kept in the database header. A newly created database
                // reports 0, so callers can compare it against their expected schema number.
                return db.Connection.ExecuteScalar<int>("PRAGMA user_version");
            }
        }

        /// <summary>
        /// The task is returned without await. This works because leaving the using block disposes
        /// only the blocking connection, which this call never opens.
        /// </summary>
        public Task<int> GetVersionAsync()
        {
            using (var db = DbContext.Create())
            {
                return db.AsyncConnection.ExecuteScalarAsync<int>("PRAGMA user_version");
            }
        }

        public int SetVersion(int version)
        {
            using (var db = DbContext.Create())
            {
                return db.Connection.Execute($"PRAGMA user_version = {version}");
            }
        }

        public Task<int> SetVersionAsync(int version)
        {
            using (var db = DbContext.Create())
            {
                return db.AsyncConnection.ExecuteAsync($"PRAGMA user_version = {version}");
            }
        }


        public int Execute(string query, params object[] args)
        {
            using (var db = DbContext.Create())
            {
                return db.Connection.Execute(query, args);
            }
        }

        public Task<int> ExecuteAsync(string query, params object[] args)
        {
            using (var db = DbContext.Create())
            {
                return db.AsyncConnection.ExecuteAsync(query, args);
            }
        }

        public TColumn ExecuteScalar<TColumn>(string query, params object[] args)
        {
            using (var db = DbContext.Create())
            {
                return db.Connection.ExecuteScalar<TColumn>(query, args);
            }
        }

        public List<T> GetAll<T>()
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                TableQuery<T> table = db.Connection.Table<T>();
                return table.ToList();
            }
        }

        public async Task<List<T>> GetAllAsync<T>()
           where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                AsyncTableQuery<T> table = db.AsyncConnection.Table<T>();
                // Awaiting keeps the using block open until the rows are read.
                return await table.ToListAsync();
            }
        }


        /// <summary>
        /// Returns an ordered list of all saved entities in the DB
        /// </summary>
        /// <example>
        /// var allOrderedBySentOn = dbProxy.GetAll<MessageEntity, DateTime?>(m => m.SentOn);
        /// 
        /// </example>
        public List<T> GetAll<T, TKey>(Func<T, TKey> orderBy)
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // The Func key means the ordering runs in memory after all rows are read. The
                // async overload takes an Expression and sorts in SQL.
                var sorted = db.Connection.Table<T>().OrderBy(orderBy);
                return sorted.ToList();
            }
        }

        public async Task<List<T>> GetAllAsync<T, TKey>(Expression<Func<T, TKey>> orderBy)
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                AsyncTableQuery<T> table = db.AsyncConnection.Table<T>();
                return await table.OrderBy(orderBy).ToListAsync();
            }
        }

        public void AddEntity<T>(T entity)
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                db.Connection.Insert(entity);
            }
        }

        public async Task<int> AddEntityAsync<T>(T entity)
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // The return value is the number of rows inserted. For an auto-increment key, the
                // key is written back onto entity.
                return await db.AsyncConnection.InsertAsync(entity);
            }
        }

        /// <summary>
        /// Query. Synchronously executes the "where" query and returns a list of all the rows that match it.
        /// </summary>
        /// <example>
        /// var userEntities = QueryWhere<UserEntity>("Name like ?", "%e%");
        /// will return all users with an "e" somewhere in their name.
        /// </example>
        /// <typeparam name="T">The type you're running your query against.</typeparam>
        public List<T> QueryWhere<T>(string whereConditions, params object[] values)
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // The table name is the CLR type name, so this assumes the table is not renamed by
                // a mapping attribute. whereConditions is inserted as raw SQL text, while values
                // bind to its ? placeholders in order.
                string q = $"select * from {typeof(T).Name} where {whereConditions}";
                return db.Connection.Query<T>(q, values);
            }
        }

        public Task<List<T>> QueryWhereAsync<T>(string whereConditions, params object[] values)
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                string q = $"select * from {typeof(T).Name} where {whereConditions}";
                return db.AsyncConnection.QueryAsync<T>(q, values);
            }
        }

        /// <summary>
        /// Synchronously executes the "where" query and returns a list of all the rows that match it.
        /// </summary>
        /// <param name="where">A predicate that describes what rows should be returned.</param>
        /// <example>
        /// var eUser = dbProxy.Where<UserEntity>(u => u.Name.Contains("e"));
        /// ... will return all users with an "e" somewhere in their name (case-sensitive).
        /// </example>
        public List<T> Where<T>(Func<T, bool> where)
           where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // Passing a Func rather than an Expression picks the in-memory LINQ overload.
                // Every row of T is loaded and then filtered in the process, unlike WhereAsync,
                // which is translated to SQL.
                return db.Connection.Table<T>().Where(where).ToList();
            }
        }

        /// <summary>
        /// Returns an asynchronously evaluated list of the rows that match the "where" query.
        /// </summary>
        /// <param name="where">An Expression that describes what rows should be returned.</param>
        /// <example>
        /// var eUser = await dbProxy.WhereAsync<UserEntity>(u => u.Name.Contains("e"));
        /// ... will return all users with an "e" somewhere in their name (case-sensitive).
        /// </example>
        public async Task<List<T>> WhereAsync<T>(Expression<Func<T, bool>> where)
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                AsyncTableQuery<T> table = db.AsyncConnection.Table<T>();
                return await table.Where(where).ToListAsync();
            }
        }
        public List<T> Where<T, TKey>(Func<T, bool> where, Func<T, TKey> orderBy)
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // The filter and the ordering both run in memory over the whole table.
                return db.Connection.Table<T>().Where(where).OrderBy(orderBy).ToList();
            }
        }

        public async Task<List<T>> WhereAsync<T, TKey>(Expression<Func<T, bool>> where, Expression<Func<T, TKey>> orderBy)
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                AsyncTableQuery<T> table = db.AsyncConnection.Table<T>();
                return await table.Where(where).OrderBy(orderBy).ToListAsync();
            }
        }

        /// <summary>
        /// The shared async connection; like QueryableAsync it outlives the DbContext.
        /// </summary>
        public SQLiteAsyncConnection AsyncConnection { get { return DbContext.Create().AsyncConnection; } }

        /// <summary>
        /// The returned query is built on the shared async connection and is not wrapped in a using
        /// block, so it can still be enumerated after this method returns.
        /// </summary>
        public AsyncTableQuery<T> QueryableAsync<T>() where T : class, new()
        {
            DbContext db = DbContext.Create();
            return db.AsyncConnection.Table<T>();
        }

        /// <summary>
        /// Performs a synchronous command.
        /// <para>
        /// Retrieve the first instance of the type, or null.
        /// </para>
        /// </summary>
        public T FirstOrDefault<T>() where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                return db.Connection.Table<T>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Performs an asynchronous command.
        /// <para>
        /// Retrieve the first instance of the type, or null.
        /// </para>
        /// </summary>
        public Task<T> FirstOrDefaultAsync<T>() where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                return db.AsyncConnection.Table<T>().FirstOrDefaultAsync();
            }
        }

        /// <summary>
        /// Retrieves the first instance of the type that matches the predicate, or null.
        /// <para>
        /// where is a predicate, i.e. X => X.Property = "value of property"
        /// where is of type Func<T, bool>
        /// </para>
        /// </summary>
        public T FirstOrDefault<T>(Func<T, bool> where) 
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // The Func predicate is evaluated in memory over rows read in table order, so the
                // first match depends on storage order. An empty table gives null.
                return db.Connection.Table<T>().FirstOrDefault(where);
            }
        }

        /// <summary>
        /// Retrieves the first instance of the type that matches the predicate.  Returns null if none exist.
        /// </summary>
        public Task<T> FirstOrDefaultAsync<T>(Expression<Func<T, bool>> where) 
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                AsyncTableQuery<T> table = db.AsyncConnection.Table<T>();
                return table.Where(where).FirstOrDefaultAsync();
            }
        }

        /// <summary>
        /// Gets a value indicating whether any element of TItem satisfies a condition (i.e. a where clause).
        /// <para>
        /// where is a predicate, i.e. X => X.Property = "value of property"
        /// where is of type Func<TItem, bool>
        /// </para>
        /// </summary>
        /// <returns>
        /// A value indicating whether any element of TItem satisfies the where condition.
        /// </returns>
        public bool Any<T>(Func<T, bool> where) 
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // The whole table is scanned in memory until a row matches.
                return db.Connection.Table<T>().Any(where);
            }
        }

        /// <summary>
        /// Gets a value asynchronously indicating whether any element of TItem satisfies a condition (i.e. a where clause).
        /// <para>
        /// where is a predicate, i.e. X => X.Property = "value of property"
        /// where is of type Func<TItem, bool>
        /// </para>
        /// </summary>
        /// <returns>
        /// A value indicating whether any element of TItem satisfies the where condition.
        /// </returns>
        public async Task<bool> AnyAsync<T>(Expression<Func<T, bool>> where) 
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                AsyncTableQuery<T> table = db.AsyncConnection.Table<T>();
                // The count runs in SQL. Any result above zero means true, and an empty table
                // gives false.
                int count = await table.Where(where).CountAsync();
                return count > 0;
            }
        }

        /// <summary>
        /// Executes a query against a non entity table.
        /// </summary>
        /// <example>
        /// Usage: QueryTable<SomeTable>("Select * from SomeTable where MyField = ?", "somevalue").
        /// </example>
        public List<T> QueryTable<T>(string query, params object[] args) 
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                return db.Connection.Query<T>(query, args);
            }
        }

        /// <summary>
        /// Executes a query against a non entity table.
        /// </summary>
        /// <example>
        /// Usage: QueryTableAsync<SomeTable>("Select * from SomeTable where MyField = ?", "somevalue").
        /// </example>
        public Task<List<T>> QueryTableAsync<T>(string query, params object[] args) 
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                return db.AsyncConnection.QueryAsync<T>(query, args);
            }
        }

        /// <summary>
        /// Synchronously executes Insert on the entity passed as a parameter.
        /// <para>
        /// T is a class with an empty constructor.
        /// </para>
        /// </summary>
        public void Insert<T>(T entity) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                db.Connection.Insert(entity);
            }
        }

		/// <summary>
		/// Asynchronously executes Insert on the entity passed as a parameter.
		/// </summary>
		/// <returns>The number of rows added to the table.</returns>
		/// <param name="entity">T is a class with an empty constructor.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public async Task<int> InsertAsync<T>(T entity) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                return await db.AsyncConnection.InsertAsync(entity);
            }
        }

        /// <summary>
        /// Synchronously executes InsertOrReplace on the entity passed as a parameter.
        /// <para>
        /// T is a class with an empty constructor.
        /// </para>
        /// </summary>
        public int InsertOrReplace<T>(T entity) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // An existing row with the same primary key is replaced as a whole, so any columns
                // missing from entity are lost.
                return db.Connection.InsertOrReplace(entity);
            }
        }

        /// <summary>
        /// Asynchronously executes InsertOrReplace on the entity passed as a parameter.
        /// </summary>
        public Task<int> InsertOrReplaceAsync(object entity)
        {
            using (var db = DbContext.Create())
            {
                return db.AsyncConnection.InsertOrReplaceAsync(entity);
            }
        }

        /// <summary>
        /// Synchronously executes InsertOrIgnore on the entity passed as a parameter.
        /// <para>
        /// T is a class with an empty constructor.
        /// </para>
        /// </summary>
        public void InsertOrIgnore<T>(T entity) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // A row that clashes on a key or unique constraint is skipped silently, and no
                // error is raised.
                db.Connection.InsertOrIgnore(entity);
            }
        }

        /// <summary>
        /// Asynchronously executes InsertOrIgnore on the entity passed as a parameter.
        /// </summary>
        public Task<int> InsertOrIgnoreAsync(object entity)
        {
            using (var db = DbContext.Create())
            {
                return db.AsyncConnection.InsertOrIgnoreAsync(entity);
            }
        }

        /// <summary>
        /// Synchronously executes InsertAll on the entities passed as a parameter.
        /// <para>
        /// T is a class with an empty constructor.
        /// </para>
        /// </summary>
        public void InsertAll<T>(IEnumerable<T> entities) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // An empty sequence inserts nothing.
                db.Connection.InsertAll(entities);
            }
        }

        /// <summary>
        /// Asynchronously executes InsertAllAsync on the entities passed as a parameter.
        /// <para>
        /// T is a class with an empty constructor.
        /// </para>
        /// </summary>
        public async Task<int> InsertAllAsync<T>(IEnumerable<T> entities) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                return await db.AsyncConnection.InsertAllAsync(entities);
            }
        }

        /// <summary>
        /// Synchronously executes InsertWithCheck on the entity passed as a parameter, which is evaluated
        /// against checkFn (a where clause).
        /// <para>
        /// T is a class with an empty constructor.
        /// </para>
        /// <return>
        /// Returns false if checkFn evaluated to an existing instance of that entity.  
        /// WARNING - checkFn must be exact.
        /// WARNING - if checkFn fails, i.e. is vague, can throw on collision.
        /// </return>
        /// </summary>
		/// <example>
		/// Usage: int? songId = Parent != null ? Parent.Id : (int?) null;
		/// DbProxy.InsertWithCheck(this, s => s.Name == Name && s.SongId == songId);
		/// <remarks>We need to know which table (song or album) to search in this example.</remarks>
		/// </example>
        public bool InsertWithCheck<T>(T entity, Func<T, bool> checkFn)
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // The check and the insert are two separate statements with no transaction between
                // them. The in-memory checkFn decides whether a matching row exists, and only a
                // null result leads to the insert.
                T match = db.Connection.Table<T>().FirstOrDefault(checkFn);
                if (match == null)
                {
                    db.Connection.Insert(entity);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Asynchronously executes InsertWithCheck on the entity passed as a parameter.
        /// <para>
        /// T is a class with an empty constructor.
        /// </para>
        /// <return>
        /// Returns false if checkFn evaluated to an existing instance of that entity.  
        /// WARNING - checkFn must be exact.
        /// WARNING - if checkFn fails, i.e. is vague, can throw on collision.
        /// </return>
        /// </summary>
		/// <example>
		/// Usage: int? songId = Parent != null ? Parent.Id : (int?) null;
		/// DbProxy.InsertWithCheckAsync(this, s => s.Name == Name && s.SongId == songId);
		/// <remarks>We need to know which table (song or album) to search in this example.</remarks>
		/// </example>
        public async Task<bool> InsertWithCheckAsync<T>(T entity, Expression<Func<T, bool>> checkFn) 
            where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // Here the check is an Expression translated to SQL. It is awaited before the
                // insert, so the insert runs only after the query has finished.
                T match = await db.AsyncConnection.Table<T>().Where(checkFn).FirstOrDefaultAsync();
                if (match == null)
                {
                    await db.AsyncConnection.InsertAsync(entity);
                    return true; //Item wasn't there, so was successfully added to DB
                }
                return false;
            }
        }

        /// <summary>
        /// Performs a synchronous delete command on the entity passed as a parameter.
        /// <para>
        /// T is a class with an empty constructor.
        /// </para>
        /// </summary>
        public void Delete<T>(T entity) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                db.Connection.Delete(entity);
            }
        }

		/// <summary>
		/// Asynchronously deletes the specified entity.
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <param name="withChildren">
		/// If set to <c>true</c> execute delete cascade.
		/// <para>
		/// With a delete cascade ALL of the types relation properties are cascaded down to any children.
		/// #BeCareful - you can lose a lot of data very quickly
		/// </para>
		/// </param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		/// <returns>Void task.</returns>
		public Task DeleteAsync<T>(T entity, bool withChildren = true) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // withChildren defaults to true, so a caller who omits the argument gets the
                // cascading delete through related children.
                return withChildren ? 
                       db.AsyncConnection.DeleteWithChildrenAsync(entity) :
                       db.AsyncConnection.DeleteAsync(entity);
            }
        }




        public void DeleteAll<T>(IEnumerable<T> entities) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
				foreach (T entity in entities)
				{
					db.Connection.Delete(entity);
				}
            }
        }

        public Task DeleteAllAsync<T>(IEnumerable<T> entities, bool withChildren = true) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // One task is started per entity and all of them run on the shared locked
                // connection. Completion order is not defined, and the returned task faults if any
                // delete fails.
                var tasks = new List<Task>();
                foreach (var entity in entities)
                {
                    if (withChildren)
                        tasks.Add(db.AsyncConnection.DeleteWithChildrenAsync(entity));
                    else
                        tasks.Add(db.AsyncConnection.DeleteAsync(entity));
                }
                return Task.WhenAll(tasks);
            }
        }

        public void DeleteAll<T>() where T:class, new()
        {
            using (var db = DbContext.Create())
            {
                // This deletes every row of T but leaves the table and its schema in place.
                db.Connection.DeleteAll<T>();
            }
        }

        public async Task<int> DeleteAllAsync<T>(bool withChildren = true) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                if (withChildren)
                {
                    // With children, every row is read first and deleted one at a time through
                    // DeleteAsync. The count returned is the number of rows read, not a database
                    // row count. For example, 4 rows read returns 4.
                    var items = await db.AsyncConnection.Table<T>().ToListAsync();
                    foreach (var item in items)
                    {
                        await DeleteAsync(item, true);
                    }

                    return items.Count();
                }

                // Without children this is a single table delete, and its result is the number of
                // rows the database removed.
                return await db.AsyncConnection.DeleteAllAsync<T>();
            }
        }

        public int DropTable<T>() where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                return db.Connection.DropTable<T>();
            }
        }

        public Task<int> DropTableAsync<T>() where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                return db.AsyncConnection.DropTableAsync<T>();
            }
        }

        public void DropTables(IEnumerable<Type> types)
        {
            using (var db = DbContext.Create())
            {
                foreach (var type in types)
                {
                    // Tables are dropped one at a time on the same connection, so a failure
                    // partway leaves the earlier ones already dropped.
                    db.Connection.DropTable(type);
                }
            }
        }

        public Task DropTablesAsync(IEnumerable<Type> types)
        {
            using (var db = DbContext.Create())
            {
                var tasks = new List<Task>();
                foreach (var type in types)
                {
                    // The drops run concurrently on the shared locked connection, so their order
                    // is not fixed.
                    tasks.Add(db.AsyncConnection.DropTableAsync(type));
                }
                return Task.WhenAll(tasks);
            }
        }

        /// <summary>
        /// Performs a synchronous update on the entity passed as a parameter to the function.
        /// </summary>
        /// <typeparam name="T">T is a class.</typeparam>
        public void Update<T>(T entity) where T : class
        {
            using (var db = DbContext.Create())
            {
                db.Connection.Update(entity);
            }
        }

        /// <summary>
        /// Performs an asynchronous update on the entity passed as a parameter to the function.
        /// </summary>
        /// <typeparam name="T">T is a class.</typeparam>
        public Task<int> UpdateAsync<T>(T entity) where T : class
        {
            using (var db = DbContext.Create())
            {
                return db.AsyncConnection.UpdateAsync(entity);
            }
        }

        public void UpdateAll<T>(IEnumerable<T> entities) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                db.Connection.UpdateAll(entities);
            }
        }

        public Task UpdateAllAsync<T>(IEnumerable<T> entities) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // Updates are started together with no ordering between entities. An entity with
                // no matching row leaves the data unchanged and does not fault the task.
                var tasks = new List<Task>();
                foreach (var entity in entities)
                {
                    tasks.Add(db.AsyncConnection.UpdateAsync(entity));
                }
                return Task.WhenAll(tasks);
            }
        }

        /// <summary>
        /// The entity passed in is filled in place and then returned as the same reference.
        /// </summary>
        public T GetChildren<T>(T entity) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                db.Connection.GetChildren(entity);
                return entity;
            }
        }
        /// <summary>
        /// Loads an object's child relationships asynchronously.
        /// <para>
        /// The child object to load is provided as a string e.g.
        /// "Children" (for Parent.Children).  It get's loaded
        /// independently of other children.
        /// </para>
        /// </summary>
        public Task GetChildAsync<T>(T entity, string property, DataReadContext context = null) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // property names a relationship member of T, for example "Children". Only that one
                // relationship is loaded.
                return db.AsyncConnection.GetChildAsync(entity, property, context);
            }
        }

        /// <summary>
        /// Loads an object's child relationships asynchronously.
        /// </summary>
        public Task GetChildrenAsync<T>(T entity) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // A null context and false for recursion load only the direct relationships.
                return db.AsyncConnection.GetChildrenAsync(entity, null, false);
            }
        }

        /// <summary>
        /// Obtains an object with all it's children from the database.
        /// <para>
        /// The retrieved object is complete, that means, it has all it's
        /// relationship properities filled out (it's children).
        /// </para>
        /// <param name="primaryKey">Primary key.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        /// </summary>
        public T GetWithChildren<T>(object primaryKey) where T : class, new()
        {
			using (var db = DbContext.Create())
            {
                // primaryKey must match the key type of T.
                return db.Connection.GetWithChildren<T>(primaryKey);
            }
        }

        /// <summary>
        /// Asynchronously obtains an object with all it's children from the database.
        /// <para>
        /// The retrieved object is complete, that means, it has all it's
        /// relationship properities filled out (it's children).
        /// </para>
        /// <param name="primaryKey">Primary key.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        /// </summary>
        public Task<T> GetWithChildrenAsync<T>(object primaryKey) where T : class, new()
        {
			using (var db = DbContext.Create())
            {
                return db.AsyncConnection.GetWithChildrenAsync<T>(primaryKey);
            }
        }

        /// <summary>
        /// Asynchronously inserts the entity instance and sets the primary key on the instance if it has an autoinc primary key.
        /// It also inserts any relationship child object with their corresponding keys.  Queries databse to see if the object
        /// parent or child relationships exist based on their Primary keys.
        /// </summary>
        public Task InsertWithChildrenAsync<T>(T entity, DataWriteContext context) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // The returned task comes from the extension call on the shared async connection,
                // so it keeps running after the using block ends.
                return db.AsyncConnection.InsertWithChildren(entity, context);
            }
        }

        /// <summary>
        /// Asynchronously inserts the entity instance and sets the primary key on the instance if it has an autoinc primary key.
        /// It also inserts any relationship child object with their corresponding keys.  Queries databse to see if the object
        /// parent or child relationships exist based on their Primary keys.
        /// </summary>
        public Task InsertWithChildrenAsync<T>(T entity) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                return db.AsyncConnection.InsertWithChildren(entity);
            }
        }


        /// <summary>
        /// Updates the object and all of it's children synchronously.
        /// <para>
        /// Queries the database to see if the object, it's parent or children exist based on their
        /// Primary keys.
        /// </para>
        /// </summary>
        public void UpdateWithChildren<T>(T entity) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                db.Connection.UpdateWithChildren(entity);
            }
        }

        /// <summary>
        /// Asynchronously updates the object and all of it's children, 
        /// returning the task.
        /// <para>
        /// Queries the database to see if the object, it's parent or children exist based on their
        /// Primary keys.
        /// </para>
        /// </summary>
        public Task UpdateWithChildrenAsync<T>(T entity) where T : class, new()
        {
            using (var db = DbContext.Create())
            {
                // A null context is passed through to the extension, so default write behaviour
                // applies.
                return db.AsyncConnection.UpdateWithChildren(entity, null);
            }
        }


        /// <summary>
        /// Disposable unit of work.
        /// </summary>
        class DbContext : IDisposable
        {
            private SQLiteConnection conn;
            /// <summary>
            /// These fields are static while conn is per instance. Disposing a DbContext never
            /// closes the async connection, so a method may return an unawaited task from inside
            /// its using block and the task still runs on a live connection.
            /// </summary>
            static SQLiteAsyncConnection asyncConn;
			static SQLiteConnectionWithLock lockedConn;

            DbContext()
            {

            }

            /// <summary>
            /// The lock is taken before disposing, so a background operation holding the connection
            /// finishes first. Both fields are nulled inside the lock, so the lazy getters cannot
            /// hand out the disposed instance.
            /// </summary>
            public static void Suspend()
            {
                if (lockedConn != null)
                {
                    using (lockedConn.Lock())
                    {
                        lockedConn.Dispose();
                        asyncConn = null;
                        lockedConn = null;
                    }
                }
            }

            public SQLiteConnection Connection
            {
                get
                {
                    if (conn == null)
                    {
                        // The third argument is false, which matches the SQLiteConnectionString
                        // built for the async side. Blocking and background calls then store and
                        // read DateTime values the same way; if one side changed, values written
                        // by one path would be misread by the other.
                        conn = new SQLiteConnection(Platform, DbPath, false);
                    }

                    return conn;
                }
            }

            public SQLiteAsyncConnection AsyncConnection
            {
                get
                {
                    if (asyncConn == null)
                    {
						// The factory runs only when the async connection first needs the
						// underlying connection. So lockedConn may still be null right after this
						// getter returns.
						asyncConn = new SQLiteAsyncConnection(() =>
						{
							// The locked connection is created once and reused, so all background
							// work is serialised on one SQLite handle.
							if (lockedConn == null)
								lockedConn = new SQLiteConnectionWithLock(Platform, new SQLiteConnectionString(DbPath, false));

							return lockedConn;
						});
                    }

                    return asyncConn;
                }
            }

			public SQLiteConnectionWithLock LockedConnection
			{
				get
				{
					// Reading AsyncConnection only guarantees asyncConn exists. lockedConn can
					// still be null until a background operation has run, and this property
					// returns that null.
					if (AsyncConnection != null)
						return lockedConn;
					return null;
				}
			}

            #region IDisposable Support

            public void Dispose()
            {
                closeConnection();
            }

            /// <summary>
            /// Only the per-instance blocking connection is released here; the static async state
            /// stays open until Suspend.
            /// </summary>
            void closeConnection()
            {
                if (conn != null)
                {
                    conn.Dispose();
                    
                    conn = null;
                }
            }

            public static DbContext Create()
            {
                return new DbContext();
            }

            #endregion
        }
    }
}
