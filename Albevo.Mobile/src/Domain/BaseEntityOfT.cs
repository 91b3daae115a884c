using System;
using SQLite.Net.Attributes;

namespace Albevo.Mobile.Domain
{
    /// <summary>
    /// Base Class for all with a unique ID of type T
    /// </summary>
    /// <seealso cref="Albevo.Mobile.Domain.IEntity" />
    /// <seealso cref="Albevo.Mobile.Domain.IKeyedEntity{T}" />
    public abstract class BaseEntity<TKey> : IKeyedEntity<TKey>
    {
        protected BaseEntity() { }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        [PrimaryKey]
        public virtual TKey Id { get; set; }

        /// <summary>
        /// Determines whether [has id] [the specified id].
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns><c>true</c> if [has id] [the specified id]; otherwise, <c>false</c>.</returns>
        public bool HasId(object id)
        {
            return Id.Equals(id);
        }

        /// <summary>
        /// Determines whether this instance has id.
        /// </summary>
        /// <returns><c>true</c> if this instance has id; otherwise, <c>false</c>.</returns>
        public bool HasId()
        {
            return (Id.Equals(default(TKey)) == false);
        }
        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            var entity = obj as BaseEntity<TKey>;
            // An id equal to default(TKey) counts as unsaved, so such entities compare by
            // reference and never match another unsaved entity.
            if (entity != null && HasId())
            {
                return Id.Equals(entity.Id);
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode()
        {
            // Must stay consistent with Equals: the id is hashed only when it is set, otherwise
            // the hash is by reference.
            if (HasId())
            {
                return Id.GetHashCode();
            }

            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return String.Format("[{0}: Id={1}]", GetType(), Id);
        }
    }

    /// <summary>
    /// Entity with no single key; HasId(object) always returns false, so it never matches an id.
    /// </summary>
    public abstract class CompositeKeyBaseEntity : IEntity
    {
        protected CompositeKeyBaseEntity() { }

        public bool HasId(object id)
        {
            return false;
        }
    }
}
