using System;

namespace Albevo.Mobile.Domain
{
    /// <summary>
    /// Root of every persisted entity; each non-abstract implementer becomes a table.
    /// </summary>
    public interface IEntity
    {
        bool HasId(object id);
    }

    public interface IKeyedEntity<TKey> : IEntity
    {
        TKey Id { get; }
    }

    /// <summary>
    /// Entity that stores its parent's key in ParentId.
    /// </summary>
    public interface IChildEntityBase<TKey>
    {
        TKey ParentId { get; set; }
    }

    public interface IChildEntity
    {
    }

    public interface IChildEntity<TParent> : IChildEntity, IChildEntityBase<Guid>
    {
        TParent Parent { get; set; }
    }

    public interface ISortedEntity
    {
        int SortOrder { get; }
    }
}
