// Stand-in for SQLite.Net.Platform.XamarinAndroid.SQLitePlatformAndroid (sqlite-net-pcl brings its own native SQLite).
namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroid : Interop.ISQLitePlatform { }
}
