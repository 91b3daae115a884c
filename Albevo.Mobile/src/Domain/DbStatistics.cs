/*
 * Entity that records a database version number, the app version text and when it was last
 * updated.
 */
using System;
using SQLite.Net.Attributes;

namespace Albevo.Mobile.Domain
{
    public class DbStatistics : BaseEntity
    {
        public DbStatistics () {}

        public int Version { get; set; }
        public string AppVersion { get; set; }
        public DateTime LastUpdated { get; set; }
    }
}
