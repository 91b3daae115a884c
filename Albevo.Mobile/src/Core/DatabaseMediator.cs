/*
 * Gives the app one generic data-access surface over SQLite.Net, forwarding most operations to a
 * single DatabaseProxy that it holds for its lifetime. Init or InitAsync must run first: it hands
 * the database path and platform to the proxy, then scans the assemblies of the given marker types
 * for concrete IEntity types and creates their tables. Most write and delete methods log any
 * exception through ILogUtility and rethrow it unchanged. Methods that take many entities start
 * one task per entity and join them with Task.WhenAll. The DbStatistics methods read, change and
 * write back a single statistics row, and two subclasses narrow the generic parameters down to
 * Guid keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Albevo.Mobile.Collections;
using SQLite.Net;
using SQLite.Net.Async;
using SQLiteNetExtensions;
using System.Threading.Tasks;
using SQLite.Net.Interop;
using System.Linq.Expressions;
using System.Reflection;
using Albevo.Mobile.Domain;
using Albevo.Mobile.Proxies;
using Albevo.Mobile.Utility;

namespace Albevo.Mobile.Core
{
    /// <summary>
    /// TEntityBase limits most entity methods to BaseEntity&lt;TKey&gt; types. Methods constrained
    /// only by IEntity (saving, GetAll, GetById, GetWithChildrenAsync) also accept entities outside
    /// that hierarchy.
    /// </summary>
    public class DatabaseMediator<TEntityBase, TKey> where TEntityBase : BaseEntity<TKey>
    {
        /// <summary>
        /// The one proxy that every database call goes through. It is supplied by the constructor
        /// and never replaced, so all mediator methods share its connection.
        /// </summary>
        private readonly DatabaseProxy DatabaseProxy;
        /// <summary>
        /// Used only inside catch blocks, to record a failure before the exception is rethrown.
        /// </summary>
        private readonly ILogUtility LogUtility;

        public DatabaseMediator(DatabaseProxy proxy, ILogUtility logUtility)
        {
            DatabaseProxy = proxy;
            LogUtility = logUtility;
            // Starts at 1 and keeps that value unless a caller sets the public property.
            CurrentVersion = 1;
        }

        public int CurrentVersion { get; set; }

        /// <summary>
        /// Assigned in this class only by Init and InitAsync. It stays null until one of them runs,
        /// which makes GetEntityTypes return null.
        /// </summary>
        public Type[] DomainTypeLocations { get; protected set; }

        /// <summary>
        /// The shared async connection, for queries the mediator does not wrap.
        /// </summary>
        public SQLiteAsyncConnection DbConnection { get { return DatabaseProxy.AsyncConnection; } }

        /// <summary>
        /// Passes straight through to the proxy. Nothing here guards against later calls that still
        /// use the closed connection.
        /// </summary>
        public void CloseConnection()
        {
            DatabaseProxy.CloseConnection();
        }

        /// <summary>
        /// Order matters: the proxy gets its path and platform before any table is created. The
        /// assignment inside the argument stores the locations at the same moment they are used, so
        /// dropTables keeps its default of false and existing tables are never dropped here.
        /// </summary>
        public void Init(string path, ISQLitePlatform platform, params Type[] domainTypeLocations)
        {
            DatabaseProxy.Init(path, platform);
            RecreateSchema(DomainTypeLocations = domainTypeLocations);
        }

        /// <summary>
        /// Async twin of Init. The proxy setup itself is synchronous, and only the schema step is
        /// awaited.
        /// </summary>
        public async Task InitAsync(string path, ISQLitePlatform platform, params Type[] domainTypeLocations)
        {
            DatabaseProxy.Init(path, platform);
            await RecreateSchemaAsync(DomainTypeLocations = domainTypeLocations);
        }

        /// <summary>
        /// Each entry in domainTypeLocations serves only to find an assembly. For each one, every
        /// non-abstract type in that assembly that implements IEntity has its table set up.
        /// Interfaces count as abstract under reflection, so IEntity itself and derived interfaces
        /// are skipped. Two marker types from the same assembly make the same types go through drop
        /// and init twice.
        /// </summary>
        public void RecreateSchema(Type[] domainTypeLocations, bool dropTables = false)
        {
            var entityBaseType = typeof(IEntity).GetTypeInfo();
            foreach (var location in domainTypeLocations)
            {
                // This is a deferred LINQ query, so the assembly's types are enumerated again by
                // each consumer: once by DropTables and once by InitTables.
                var entityTypes = location.GetTypeInfo().Assembly.DefinedTypes
                    .Where(t => !t.IsAbstract && entityBaseType.IsAssignableFrom(t));

                // When dropTables is true, every table is dropped before InitTables runs. Any rows
                // they held are lost.
                if (dropTables)
                    DatabaseProxy.DropTables(entityTypes.Select(t => t.AsType()));

                //init tables
                DatabaseProxy.InitTables(entityTypes);
            }
        }

        /// <summary>
        /// Same scan as RecreateSchema. Assemblies are handled one after another, and each drop and
        /// init is awaited before the next step starts.
        /// </summary>
        public async Task RecreateSchemaAsync(Type[] domainTypeLocations, bool dropTables = false)
        {
            var entityBaseType = typeof(IEntity).GetTypeInfo();
            foreach (var location in domainTypeLocations)
            {
                var entityTypes = location.GetTypeInfo().Assembly.DefinedTypes
                    .Where(t => !t.IsAbstract && entityBaseType.IsAssignableFrom(t));

                if (dropTables)
                    await DatabaseProxy.DropTablesAsync(entityTypes.Select(t => t.AsType()));

                //init tables
                await DatabaseProxy.InitTablesAsync(entityTypes);
            }
        }

        /// <summary>
        /// Rebuilds, from the stored DomainTypeLocations, the same type list that the schema
        /// methods used. The SelectMany stays lazy, so a caller that enumerates it twice repeats
        /// the reflection work.
        /// </summary>
        public IEnumerable<TypeInfo> GetEntityTypes()
        {
            if (DomainTypeLocations == null) return null;
            var entityBaseType = typeof(IEntity).GetTypeInfo();
            return DomainTypeLocations.SelectMany(location => location.GetTypeInfo().Assembly.DefinedTypes
                                    .Where(t => !t.IsAbstract && entityBaseType.IsAssignableFrom(t)));
        }

        /// <summary>
        /// Lets callers set up tables for types outside the scanned assemblies, as GetStatistics
        /// does for DbStatistics.
        /// </summary>
        public async Task InitTablesAsync(params Type[] types)
        {
            await DatabaseProxy.InitTablesAsync(types);
        }

        public int DropTable<T>() where T : class, new()
        {
            return DatabaseProxy.DropTable<T>();
        }

        public Task<int> DropTableAsync<T>() where T : class, new()
        {
            return DatabaseProxy.DropTableAsync<T>();
        }

        /// <summary>
        /// The args fill the ? placeholders in query by position. The int result comes straight
        /// from the proxy's Execute.
        /// </summary>
        public int ExecuteNonQuery(string query, params object[] args)
        {
            return DatabaseProxy.Execute(query, args);
        }

        public Task<int> ExecuteNonQueryAsync(string query, params object[] args)
        {
            return DatabaseProxy.ExecuteAsync(query, args);
        }

        /// <summary>
        /// TColumn is whatever type the proxy's ExecuteScalar converts the first column of the
        /// result into.
        /// </summary>
        public TColumn ExecuteScalar<TColumn>(string query, params object[] args)
        {
            return DatabaseProxy.ExecuteScalar<TColumn>(query, args);
        }

        public TColumn ExecuteScalarAsync<TColumn>(string query, params object[] args)
        {
            return DatabaseProxy.ExecuteScalar<TColumn>(query, args);
        }

        /// <summary>
        /// The check function is a compiled delegate and is handed to the proxy unchanged. `throw;`
        /// rethrows the caught exception and keeps its original stack trace.
        /// </summary>
        public bool InsertIf<TEntity>(TEntity entity, Func<TEntity, bool> checkFn)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                return DatabaseProxy.InsertWithCheck(entity, checkFn);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error inserting entity");
                throw;
            }
        }

        /// <summary>
        /// The method is not async, so the catch only sees exceptions thrown while the proxy call
        /// starts. A failure that appears later reaches the caller through the returned task
        /// without being logged here.
        /// </summary>
        public Task<bool> InsertIfAsync<TEntity>(TEntity entity, Expression<Func<TEntity, bool>> checkFn)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                return DatabaseProxy.InsertWithCheckAsync(entity, checkFn);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error inserting entity");
                throw;
            }
        }

        /// <summary>
        /// Save the 'entity' object, and then save parent/child with that object.
        /// e.g. if saving a 'Gallery' object with children (and parent), this will create the Gallery object (if it doesn't exist already), plus save the parent/child objects in 'Gallery'
        /// </summary>
        public async Task InsertEntityWithChildrenAsync<TEntity>(TEntity entity)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                // ConfigureAwait(false) lets the continuation, including the catch block's
                // logging, run without returning to the caller's synchronization context.
                await DatabaseProxy.InsertWithChildrenAsync(entity)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error inserting entity with children");
                throw;
            }
        }

        /// <summary>
        /// All inserts start before any of them is awaited, so they run concurrently on the shared
        /// connection. Each failure is logged by InsertEntityWithChildrenAsync, and the joined task
        /// faults if any insert fails. An empty sequence gives a task that is already complete.
        /// </summary>
        public Task InsertEntitiesWithChildrenAsync<TEntity>(IEnumerable<TEntity> entities)
            where TEntity : class, TEntityBase, new()
        {
            var tasks = new List<Task>();
            foreach (var entity in entities)
                tasks.Add(InsertEntityWithChildrenAsync(entity));
            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// Constrained by IEntity, not TEntityBase, so any entity type can be saved with
        /// InsertOrReplace.
        /// </summary>
        public void SaveEntity<TEntity>(TEntity entity)
            where TEntity : class, IEntity, new()
        {
            try
            {
                DatabaseProxy.InsertOrReplace(entity);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error saving entity");
                throw;
            }
        }

        public async Task SaveEntityAsync<TEntity>(TEntity entity)
            where TEntity : class, IEntity, new()
        {
            try
            {
                await DatabaseProxy.InsertOrReplaceAsync(entity)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error saving entity");
                throw;
            }
        }

        /// <summary>
        /// The loop only creates tasks, so this catch sees errors from enumerating the entities or
        /// starting a save. Faults inside the save tasks are logged one by one by SaveEntityAsync
        /// and show up on the returned WhenAll task.
        /// </summary>
        public Task SaveEntitiesAsync<TEntity>(IEnumerable<TEntity> entities)
            where TEntity : class, IEntity, new()
        {
            try
            {
                var tasks = new List<Task>();
                foreach (var entity in entities)
                    tasks.Add(SaveEntityAsync(entity));
                return Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error saving entities");
                throw;
            }
        }

        /// <summary>
        /// Save the 'entity' object with it's children.
        /// </summary>
        public async Task SaveEntityWithChildrenAsync<TEntity>(TEntity entity)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                // Unlike InsertEntityWithChildrenAsync, which passes no context, this builds one
                // from DataWriteContext.Default with InsertMode set to InsertOrReplace and passes
                // it to the same proxy method.
                var writeContext = DataWriteContext.Default.With(ctx => ctx.InsertMode = InsertMode.InsertOrReplace);
                await DatabaseProxy.InsertWithChildrenAsync(entity, writeContext)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error saving entity with children");
                throw;
            }
        }

        /// <summary>
        /// Same fan-out as InsertEntitiesWithChildrenAsync, but each entity goes through
        /// SaveEntityWithChildrenAsync and so uses the InsertOrReplace write context.
        /// </summary>
        public Task SaveEntitiesWithChildrenAsync<TEntity>(IEnumerable<TEntity> entities)
            where TEntity : class, TEntityBase, new()
        {
            var tasks = new List<Task>();
            foreach (var entity in entities)
                tasks.Add(SaveEntityWithChildrenAsync(entity));
            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// ColumnInfo is sqlite-net's row type describing one column of the table mapped for T.
        /// </summary>
        public List<SQLiteConnection.ColumnInfo> GetColumnInfo<T>()
        {
            return DatabaseProxy.GetColumnInfo<T>();
        }

        public TableMapping GetTableMapping<T>()
        {
            return DatabaseProxy.GetTableMapping<T>();
        }

        /// <summary>
        /// The DbStatistics table is set up on every call, so this works even if that type was
        /// never in the scanned assemblies. If no row exists yet, a fresh DbStatistics is used.
        /// Version is always overwritten with the proxy's GetVersionAsync result, whatever the
        /// stored row held.
        /// </summary>
        public async Task<DbStatistics> GetStatistics()
        {
            await DatabaseProxy.InitTablesAsync(typeof(DbStatistics));
            var stats = await DatabaseProxy.FirstOrDefaultAsync<DbStatistics>() ?? new DbStatistics();
            stats.Version = await DatabaseProxy.GetVersionAsync();
            return stats;
        }

        /// <summary>
        /// Read, change, then InsertOrReplace. A null appVersion keeps the stored AppVersion, and
        /// updateLastUpdated false keeps the stored LastUpdated. Version is written back as
        /// GetStatistics just set it. UpdateStatistics() with no arguments acts like
        /// SetLastUpdated.
        /// </summary>
        public async Task UpdateStatistics(string appVersion = null, bool updateLastUpdated = true)
        {
            var stats = await GetStatistics().ConfigureAwait(false);
            if (updateLastUpdated)
                stats.LastUpdated = DateTime.UtcNow;

            if (appVersion != null)
                stats.AppVersion = appVersion;

            await DatabaseProxy.InsertOrReplaceAsync(stats)
                .ConfigureAwait(false);
        }

        public async Task SetLastUpdated()
        {
            // Same read-change-write sequence as UpdateStatistics, but it always stamps
            // LastUpdated with the current UTC time and leaves AppVersion as read.
            var stats = await GetStatistics().ConfigureAwait(false);
            stats.LastUpdated = DateTime.UtcNow;
            await DatabaseProxy.InsertOrReplaceAsync(stats)
                .ConfigureAwait(false);
        }

        public bool IsSaved<TEntity>(TEntity entity)
            where TEntity : class, TEntityBase, new()
        {
            // The lookup matches on the entity's Id through HasId, so only the key matters. The
            // other fields of the passed object are never compared with the stored row.
            return FindAny<TEntity>(e => e.HasId(entity.Id));
        }

        public Task<bool> IsSavedAsync<TEntity>(TEntity entity)
            where TEntity : class, TEntityBase, new()
        {
            return FindAnyAsync<TEntity>(e => e.HasId(entity.Id));
        }

        /// <summary>
        /// Unlike the save methods, this calls the proxy's UpdateWithChildrenAsync, so it does not
        /// go through an InsertOrReplace write context.
        /// </summary>
        public async Task UpdateEntityWithChildrenAsync<TEntity>(TEntity entity)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                await DatabaseProxy.UpdateWithChildrenAsync(entity)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error inserting entity with children");
                throw;
            }
        }

        /// <summary>
        /// Starts every update at once and joins them. Each failure is logged inside
        /// UpdateEntityWithChildrenAsync.
        /// </summary>
        public Task UpdateEntitiesWithChildrenAsync<TEntity>(IEnumerable<TEntity> entities)
            where TEntity : class, TEntityBase, new()
        {
            var tasks = new List<Task>();
            foreach (var entity in entities)
                tasks.Add(UpdateEntityWithChildrenAsync(entity));
            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// The synchronous delete takes no withChildren flag and calls the proxy's Delete with the
        /// entity alone.
        /// </summary>
        public void DeleteEntity<TEntity>(TEntity entity)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                DatabaseProxy.Delete(entity);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error deleting {0}", entity);
                throw;
            }
        }

        /// <summary>
        /// withChildren defaults to true, so related rows are passed to the proxy for deletion
        /// unless the caller opts out.
        /// </summary>
        public async Task DeleteEntityAsync<TEntity>(TEntity entity, bool withChildren = true)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                await DatabaseProxy.DeleteAsync(entity, withChildren)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error deleting {0}", entity);
                throw;
            }
        }

        public async Task DeleteAllEntitiesAsync<TEntity>(IEnumerable<TEntity> entities)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                // The children flag is hard-coded to true. Callers that want to keep children must
                // use DeleteEntitiesAsync instead.
                await DatabaseProxy.DeleteAllAsync(entities, true)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error deleting all {0}", typeof(TEntity).Name);
                throw;
            }
        }

        /// <summary>
        /// Overload that takes no entity list: the delete is aimed at TEntity as a type, and
        /// includeChildren is passed to the proxy's DeleteAllAsync.
        /// </summary>
        public async Task DeleteAllEntitiesAsync<TEntity>(bool includeChildren = true) where TEntity : class, IEntity, new()
        {
            try
            {
                await DatabaseProxy.DeleteAllAsync<TEntity>(includeChildren);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error deleting all {0}", typeof(TEntity).Name);
                throw;
            }
        }

        public void DeleteAllEntities<TEntity>()
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                DatabaseProxy.DeleteAll<TEntity>();
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error deleting all {0}", typeof(TEntity).Name);
                throw;
            }
        }

        public void DeleteEntities<TEntity>(IEnumerable<TEntity> entities)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                DatabaseProxy.DeleteAll(entities);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error deleting multiple entities");
                throw;
            }
        }

        public async Task DeleteEntitiesAsync<TEntity>(IEnumerable<TEntity> entities, bool withChildren)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                await DatabaseProxy.DeleteAllAsync(entities, withChildren)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error deleting multiple entities");
                throw;
            }
        }

        /// <summary>
        /// Two steps: QueryEntities fetches the matches, then DeleteEntities removes them. A null
        /// or empty result skips the delete entirely. If the delete fails, it is logged twice,
        /// first by DeleteEntities and then by this catch.
        /// </summary>
        public void DeleteWhere<TEntity>(Func<TEntity, bool> where)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                var entities = QueryEntities(where);
                if (entities != null && entities.Count > 0)
                    DeleteEntities(entities);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error deleting entities");
                throw;
            }
        }

        /// <summary>
        /// Async form of DeleteWhere. The predicate is an expression passed to QueryEntitiesAsync,
        /// and withChildren reaches DeleteEntitiesAsync unchanged.
        /// </summary>
        public async Task DeleteWhereAsync<TEntity>(Expression<Func<TEntity, bool>> @where, bool withChildren = true)
            where TEntity : class, TEntityBase, new()
        {
            try
            {
                var entities = await QueryEntitiesAsync(where)
                    .ConfigureAwait(false);
                if (entities != null && entities.Count > 0)
                    await DeleteEntitiesAsync(entities, withChildren)
                        .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error deleting entities");
                throw;
            }
        }

        /// <summary>
        /// Selects the TEntity rows whose ParentId the parent's HasId accepts, then deletes them
        /// through DeleteWhereAsync. A failure there is logged once in DeleteWhereAsync and again
        /// here before it is rethrown.
        /// </summary>
        public async Task DeleteByParent<TEntity>(TEntityBase parent, bool withChildren = true)
            where TEntity : class, IChildEntityBase<TKey>, TEntityBase, new()
        {
            try
            {
                await DeleteWhereAsync<TEntity>(c => parent.HasId(c.ParentId), withChildren);
            }
            catch (Exception ex)
            {
                LogUtility.Error(ex, "Error deleting entity by parent");
                throw;
            }
        }

        #region Querying

        /// <summary>
        /// Returns a composable sqlite-net AsyncTableQuery. GetAllWithChildrenAsync(where) adds its
        /// filter to it and materializes it through WithChildren.
        /// </summary>
        public AsyncTableQuery<TEntity> AsQueryable<TEntity>()
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.QueryableAsync<TEntity>();
        }

        public TEntity FirstOrDefault<TEntity>()
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.FirstOrDefault<TEntity>();
        }

        public Task<TEntity> FirstOrDefaultAsync<TEntity>()
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.FirstOrDefaultAsync<TEntity>();
        }

        public TEntity FirstOrDefault<TEntity>(Func<TEntity, bool> where) 
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.FirstOrDefault(where);
        }

        public Task<TEntity> FirstOrDefaultAsync<TEntity>(Expression<Func<TEntity, bool>> where) 
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.FirstOrDefaultAsync(where);
        }

        public List<TEntity> QueryEntities<TEntity>(Func<TEntity, bool> where) 
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.Where(where);
        }

        public Task<List<TEntity>> QueryEntitiesAsync<TEntity>(Expression<Func<TEntity, bool>> where) 
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.WhereAsync(where);
        }

        /// <summary>
        /// orderBy is a delegate passed to the proxy's Where together with the filter.
        /// </summary>
        public List<TEntity> QueryEntities<TEntity, TOrderKey>(Func<TEntity, bool> where, Func<TEntity, TOrderKey> orderBy) 
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.Where(where, orderBy);
        }

        /// <summary>
        /// Only forwards to QueryEntitiesAsync. The results come back without their children
        /// loaded.
        /// </summary>
        public Task<List<TEntity>> AllAsync<TEntity>(Expression<Func<TEntity, bool>> where)
            where TEntity : class, TEntityBase, new()
        {
            return QueryEntitiesAsync(where);
        }

        public bool FindAny<TEntity>(Func<TEntity, bool> where)
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.Any(where);
        }

        public Task<bool> FindAnyAsync<TEntity>(Expression<Func<TEntity, bool>> where)
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.AnyAsync(where);
        }

        /// <summary>
        /// Id is object-typed and matched through the entity's HasId, so this works with any key
        /// type.
        /// </summary>
        public TEntity GetById<TEntity>(object Id) 
            where TEntity : class, IEntity, new()
        {
            return DatabaseProxy.FirstOrDefault<TEntity>(e => e.HasId(Id));
        }

        /// <summary>
        /// TId must be a reference type, so value keys such as Guid cannot use this overload and
        /// must use GetById or the expression-based overload below.
        /// </summary>
        public Task<TEntity> GetByIdAsync<TEntity, TId>(TId Id) 
            where TId : class
            where TEntity : class, IKeyedEntity<TId>, new()
        {
            return DatabaseProxy.FirstOrDefaultAsync<TEntity>(e => e.Id == Id);
        }

        public Task<TEntity> GetByIdAsync<TEntity>(Expression<Func<TEntity, bool>> idComparer) 
            where TEntity : class, IEntity, new()
        {
            return DatabaseProxy.FirstOrDefaultAsync(idComparer);
        }

        public List<TEntity> GetAll<TEntity>()
            where TEntity : class, IEntity, new()
        {
            return DatabaseProxy.GetAll<TEntity>();
        }

        /// <summary>
        /// Only forwards to GetAll.
        /// </summary>
        public List<TEntity> GetAllEntities<TEntity>()
            where TEntity : class, IEntity, new()
        {
            return GetAll<TEntity>();
        }

        public Task<List<TEntity>> GetAllAsync<TEntity>()
            where TEntity : class, IEntity, new()
        {
            return DatabaseProxy.GetAllAsync<TEntity>();
        }

        /// <summary>
        /// First loads every TEntity row, then starts a GetChildrenAsync call for each one and
        /// waits for all of them. The list returned is the same one whose items had their children
        /// filled in place. An empty table returns an empty list without any child calls.
        /// </summary>
        public async Task<List<TEntity>> GetAllWithChildrenAsync<TEntity>()
            where TEntity : class, IEntity, new()
        {
            var result = await DatabaseProxy.GetAllAsync<TEntity>()
                .ConfigureAwait(false);

            var tasks = new List<Task>();
            foreach (var item in result)
                tasks.Add(DatabaseProxy.GetChildrenAsync(item));
            await Task.WhenAll(tasks);

            return result;
        }

        /// <summary>
        /// Filters through the async table query and hands it to WithChildren. Only the rows that
        /// match are loaded and given their children.
        /// </summary>
        public Task<List<TEntity>> GetAllWithChildrenAsync<TEntity>(Expression<Func<TEntity, bool>> where)
            where TEntity : class, TEntityBase, new()
        {
            return WithChildren(AsQueryable<TEntity>().Where(where));
        }

        /// <summary>
        /// Only forwards to GetAllWithChildrenAsync(where).
        /// </summary>
        public Task<List<TEntity>> GetEntitiesWithChildrenAsync<TEntity>(Expression<Func<TEntity, bool>> where)
            where TEntity : class, TEntityBase, new()
        {
            return GetAllWithChildrenAsync(where);
        }

        public Task<TEntity> GetWithChildrenAsync<TEntity>(object pk) where TEntity : class, IEntity, new()
        {
            return DatabaseProxy.GetWithChildrenAsync<TEntity>(pk);
        }

        /// <summary>
        /// Example: list {3, 5, 8} with the default selector gives values {"3", "5", "8"} and the
        /// text "Code IN (?, ?, ?)". The values are bound as parameters, while column is placed
        /// into the SQL text exactly as given. With the default selector, values are bound as their
        /// ToString() text. An empty list yields "Code IN ()", and a null list makes Select throw
        /// ArgumentNullException.
        /// </summary>
        public Task<List<TEntity>> GetEntitiesInListAsync<TEntity, TSourceItem>(string column, IEnumerable<TSourceItem> list, 
                                                                                    Func<TSourceItem, object> memberSelector = null) 
            where TEntity : class, IEntity, new()
        {
            memberSelector = memberSelector ?? (i => i.ToString());

            object[] values = list.Select(memberSelector).ToArray();
            string listStr = string.Join(", ", values.Select(v => "?"));

            return DatabaseProxy.QueryWhereAsync<TEntity>($"{column} IN ({listStr})", values);
        }

        public Task GetChildrenAsync<TEntity>(TEntity entity) 
            where TEntity : class, TEntityBase, new()
        {
            return DatabaseProxy.GetChildrenAsync(entity);
        }

        /// <summary>
        /// Reads the TChild link rows that point at entity through the column named after TParent
        /// (e.g. CategoryId), each as a TParent whose Parent{TParent}Id holds the row's keyName
        /// column: e.g. the company ids (ParentId) of the CompanyCategory rows of one Category.
        /// </summary>
        public Task<List<TParent>> GetChildrenAsync<TChild, TParent>(TParent entity, string keyName)
            where TChild : class, TEntityBase, new()
            where TParent : class, TEntityBase, new()
        {
            // Example: TParent Category, TChild CompanyCategory, keyName "CompanyId" builds
            // "select CompanyId as ParentCategoryId from CompanyCategory where CategoryId = ?",
            // with entity.Id bound to the placeholder. The table and column names come from the
            // type names, so renaming either class changes the SQL.
            var parentName = typeof(TParent).Name;
            return DatabaseProxy.QueryTableAsync<TParent>(
                $"select {keyName} as Parent{parentName}Id from {typeof(TChild).Name} where {parentName}Id = ?", entity.Id);
        }

        /// <summary>
        /// Starts a child load for every entity at once and returns the joined task. The entities
        /// are filled in place, so the caller keeps its own references.
        /// </summary>
        public Task GetChildrenForAllAsync<TEntity>(IEnumerable<TEntity> entities)
            where TEntity : class, TEntityBase, new()
        {
            var tasks = new List<Task>();
            foreach (var entity in entities)
            {
                tasks.Add(DatabaseProxy.GetChildrenAsync(entity));
            }
            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// The recursive flag is carried to the proxy inside a context built from
        /// DataReadContext.Default. The property name is only a string, so the compiler does not
        /// check it.
        /// </summary>
        public Task GetChildAsync<TEntity>(TEntity entity, string property, bool recursive = true) 
            where TEntity : class, TEntityBase, new()
        {
            var readContext = DataReadContext.Default.With(ctx => ctx.Recursive = recursive);
            return DatabaseProxy.GetChildAsync(entity, property, readContext);
        }

        /// <summary>
        /// Passes the literal property name "Parent" with a null read context, unlike
        /// GetChildAsync, which always builds one.
        /// </summary>
        public Task GetParentAsync<TEntity>(TEntity entity) 
            where TEntity : class, IChildEntity, TEntityBase, new()
        {
            return DatabaseProxy.GetChildAsync(entity, "Parent", null);
        }

        public Task GetParentsAsync<TEntity>(TEntity entity) 
            where TEntity : class, IChildEntity, TEntityBase, new()
        {
            // Same as GetParentAsync, but for the property named "Parents".
            return DatabaseProxy.GetChildAsync(entity, "Parents", null);
        }

        public async Task<List<TEntity>> WithChildren<TEntity>(AsyncTableQuery<TEntity> entityQuery) 
            where TEntity : class, TEntityBase, new()
        {
            // AsyncTableQuery returns a list of entities that do not have their child objects loaded (i.e. they're 'shallow')
            // This loads the child/parent entities of each one
            var entities = await entityQuery.ToListAsync();
            // Runs only after ToListAsync has completed, so every entity in the list exists before
            // its children are requested.
            await GetChildrenForAllAsync(entities);
            return entities;
        }

        #endregion
    }

    /// <summary>
    /// Fixes the entity base to BaseEntity&lt;TKey&gt;, so only the key type is left to choose.
    /// </summary>
    public class DatabaseMediator<TKey> : DatabaseMediator<BaseEntity<TKey>, TKey>
    {
        public DatabaseMediator(DatabaseProxy proxy, ILogUtility logUtility) : base(proxy, logUtility)
        {
        }
    }

    /// <summary>
    /// The mediator for Guid-keyed entities that the app registers and resolves.
    /// </summary>
    public class DatabaseMediator : DatabaseMediator<Guid>
    {
        /// <summary>
        /// Only forwards its dependencies to the base constructor; no state is added at either
        /// subclass level.
        /// </summary>
        public DatabaseMediator(DatabaseProxy proxy, ILogUtility logUtility) : base(proxy, logUtility)
        {
        }
    }
}
