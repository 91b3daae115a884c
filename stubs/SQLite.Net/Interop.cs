// Stand-in for SQLite.Net-PCL's SQLite.Net.Interop.ISQLitePlatform (sqlite-net-pcl needs no platform object).
namespace SQLite.Net.Interop
{
    public interface ISQLitePlatform { }
}
