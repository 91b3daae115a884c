/*
 * Keeps, per entity type, a map from primary-key value to one object instance, plus a set of
 * objects marked as being processed. PkTableFor creates each type's map on first use; GetByPk and
 * SetByPk read and write it. GetAndEnsureObject either registers an entity under its key or
 * returns the instance already registered. The maps are not locked, while the processing set is
 * guarded by a lock shared by all managers.
 */
using System;
using System.Collections.Generic;

namespace SQLiteNetExtensions.Extensions
{
    public sealed class EntityInstanceManager
    {
        /// <summary>
        /// This lock is static, so marking objects serializes across every manager, not just one.
        /// </summary>
        private static readonly object hashLocker = new object();

        private Dictionary<Type, Dictionary<object, object>> primaryKeyTable;
        private readonly HashSet<object> recursingValues;

        public EntityInstanceManager()
        {
            primaryKeyTable = new Dictionary<Type, Dictionary<object, object>>();
            recursingValues = new HashSet<object>();
        }

        /// <summary>
        /// The first call for a type stores an empty map; later calls return that same map, so
        /// writes through it persist.
        /// </summary>
        internal Dictionary<Object, Object> PkTableFor(Type type)
        {
            Dictionary<object, object> dict;
            if (!primaryKeyTable.TryGetValue(type, out dict))
            {
                dict = new Dictionary<object, object>();
                this.primaryKeyTable[type] = dict;
            }
            return dict;
        }

        internal Dictionary<Object, Object> PkTableFor<T>()
        {
            return this.PkTableFor(typeof(T));
        }

        /// <summary>
        /// Returns null both when the key is absent and when the stored object is not a T.
        /// </summary>
        internal T GetByPk<T>(Object key) where T:class
        {
            return this.GetByPk(typeof(T), key) as T;
        }

        internal Object GetByPk(Type type, Object key)
        {
            Object entity;
            // TryGetValue leaves entity null for a missing key; a null key makes Dictionary throw
            // ArgumentNullException.
            this.PkTableFor(type).TryGetValue(key, out entity);
            return entity;
        }

        internal void SetByPk<T>(Object key, Object entity) where T : class
        {
            this.SetByPk(typeof(T), key, entity);
        }

        internal void SetByPk(Type type, Object key, Object entity)
        {
            // Overwrites any entity already stored under the key.
            this.PkTableFor(type)[key] = entity;
        }


        /// <summary>
        /// For example, with A at key 5 the first call stores and returns A. A later call with B,
        /// also at key 5, returns A and does not store B.
        /// </summary>
        internal object GetAndEnsureObject(Type type, object entity)
        {
            object currentPk = ReflectionExtensions.GetPrimaryKey(type).GetValue(entity);

            Dictionary<object, object> pkMap = PkTableFor(type);

            object existingEntity;
            if (pkMap.TryGetValue(currentPk, out existingEntity))
            {
                return existingEntity;
            }

            pkMap[currentPk] = entity;
            return entity;
        }

        /// <summary>
        /// Duplicates are ignored by the set, and no member here removes entries, so a mark lasts
        /// as long as the manager.
        /// </summary>
        internal void Processing(object entity)
        {
            lock (hashLocker)
            {
                recursingValues.Add(entity);
            }
        }

        internal bool IsCurrentlyProcessing(object entity)
        {
            lock (hashLocker)
            {
                return recursingValues.Contains(entity);
            }
        }
    }
}
