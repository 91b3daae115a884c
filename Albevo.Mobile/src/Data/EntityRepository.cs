/*
 * Generic read-only repository in which every lookup goes through the DatabaseMediator given to
 * the constructor. It offers a raw table query, the whole table, a lookup by key, the combined
 * results of several prepared queries, or one query with an optional filter and ordering.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq.Expressions;

using SQLite.Net.Async;

using Albevo.Mobile.Domain;
using Albevo.Mobile.Core;
using Albevo.Mobile.Utility;

namespace Albevo.Mobile.Data
{
	public abstract class EntityRepository<TEntity, TKey> 
		where TEntity : BaseEntity<TKey>, new()
	{
		protected DatabaseMediator<TKey> DbMediator;
		protected ILogUtility Log;

		protected EntityRepository(DatabaseMediator<TKey> dbMediator, ILogUtility log)
		{
			DbMediator = dbMediator;
			Log = log;
		}

		public AsyncTableQuery<TEntity> Query()
		{
			return DbMediator.AsQueryable<TEntity>();
		}

		public virtual Task<List<TEntity>> GetAll()
		{
			return DbMediator.GetAllAsync<TEntity>();
		}

		public virtual TEntity Get(TKey id)
		{
			return DbMediator.GetById<TEntity>(id);
		}

		public async Task<List<TEntity>> Get(IEnumerable<AsyncTableQuery<TEntity>> filters = null)
		{
			if (filters == null)
				return await DbMediator.AsQueryable<TEntity>().ToListAsync();

			// Each filter's rows are appended in order with no de-duplication, so a row matched by
			// two filters appears twice. An empty sequence yields an empty list.
			var results = new List<TEntity>();
			foreach (var filter in filters)
				results.AddRange(await filter.ToListAsync());
			
			return results;
		}

		public Task<List<TEntity>> Get<TOrderBy>(
			Expression<Func<TEntity, bool>> filter,
			Expression<Func<TEntity, TOrderBy>> orderBy )
		{
			var query = DbMediator.AsQueryable<TEntity>();
			
			if( filter != null )
				query = query.Where( filter );
			
			if( orderBy != null )
				query = query.OrderBy( orderBy );
				
			return query.ToListAsync();
		}
	}
}
