// Stand-in for SQLite.Net-PCL's SQLite.Net.Attributes; Ignore/Indexed derive from sqlite-net's, the key ones are read by SQLiteConnection.Flags.
using System;

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)] public class PrimaryKeyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AutoIncrementAttribute : Attribute { }
    public class IndexedAttribute : SQLite.IndexedAttribute { }
    public class IgnoreAttribute : SQLite.IgnoreAttribute { }
}
