/*
 * Fixes the key type to Guid and marks Id as an auto-increment SQLite.Net primary key.
 */
using System;
using SQLite.Net.Attributes;

namespace Albevo.Mobile.Domain
{
    public abstract class BaseEntity : BaseEntity<Guid>
    {
        protected BaseEntity() { }

        [PrimaryKey, AutoIncrement]
        public override Guid Id { get; set; }
    }
}
