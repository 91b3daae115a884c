// Stand-in for SQLite.Net-PCL's SQLite.Net connection types, handing on to sqlite-net-pcl's SQLite.SQLiteConnection.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using SQLite.Net.Interop;

namespace SQLite.Net
{
    public class SQLiteConnectionString : SQLite.SQLiteConnectionString
    {
        public SQLiteConnectionString(string databasePath, bool storeDateTimeAsTicks) : base(databasePath, storeDateTimeAsTicks) { }
    }

    public class TableMapping : SQLite.TableMapping
    {
        public TableMapping(Type type, CreateFlags createFlags) : base(type, createFlags) { }
    }

    public class TableQuery<T> : SQLite.TableQuery<T>
    {
        public TableQuery(SQLite.SQLiteConnection conn) : base(conn) { }
    }

    /// <summary>
    /// sqlite-net finds [PrimaryKey]/[AutoIncrement] by exact type only, so the SQLite.Net ones are
    /// turned into the ImplicitPK/AutoIncPK flags of the type's mapping before each mapped call
    /// (ImplicitPK keys the property named Id, the only key the entities have).
    /// </summary>
    public class SQLiteConnection : SQLite.SQLiteConnectionWithLock
    {
        /// <summary>
        /// The ISQLitePlatform argument is ignored here, and the same holds in
        /// SQLiteConnectionWithLock below. In SQLite.Net-PCL the connection makes its native SQLite
        /// calls through that platform, while here they go to sqlite-net-pcl's own SQLite.
        /// </summary>
        public SQLiteConnection(ISQLitePlatform sqlitePlatform, string databasePath, bool storeDateTimeAsTicks)
            : this(new SQLiteConnectionString(databasePath, storeDateTimeAsTicks)) { }

        protected SQLiteConnection(SQLiteConnectionString connectionString) : base(connectionString) { }

        static CreateFlags Flags(Type type)
        {
            var pk = type.GetRuntimeProperties().FirstOrDefault(p => p.IsDefined(typeof(Attributes.PrimaryKeyAttribute), true));
            if (pk == null) return CreateFlags.None;
            return pk.IsDefined(typeof(Attributes.AutoIncrementAttribute), true) ? CreateFlags.ImplicitPK | CreateFlags.AutoIncPK : CreateFlags.ImplicitPK;
        }

        internal Type Map(Type type) { GetMapping(type, Flags(type)); return type; }
        object Map(object obj) { Map(obj.GetType()); return obj; }
        IEnumerable MapAll(IEnumerable objects) { foreach (var o in objects) Map(o); return objects; }

        public CreateTableResult CreateTable(Type ty) => base.CreateTable(Map(ty));
        public TableMapping GetMapping<T>() => new TableMapping(typeof(T), Flags(typeof(T)));
        public new TableQuery<T> Table<T>() where T : class, new() { Map(typeof(T)); return new TableQuery<T>(this); }
        public new int Insert(object obj) => base.Insert(Map(obj));
        public new int InsertOrReplace(object obj) => base.InsertOrReplace(Map(obj));
        public int InsertOrIgnore(object obj) => base.Insert(Map(obj), "OR IGNORE");
        public int InsertAll(IEnumerable objects) => base.InsertAll(MapAll(objects));
        public new int Delete(object objectToDelete) => base.Delete(Map(objectToDelete));
        public int DropTable(Type t) => base.DropTable(GetMapping(t, Flags(t)));
        public new int Update(object obj) => base.Update(Map(obj));
        public int UpdateAll(IEnumerable objects) => base.UpdateAll(MapAll(objects));
    }

    public class SQLiteConnectionWithLock : SQLiteConnection
    {
        public SQLiteConnectionWithLock(ISQLitePlatform sqlitePlatform, SQLiteConnectionString connectionString) : base(connectionString) { }
    }
}
