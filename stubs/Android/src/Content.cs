// Stands in for Mono.Android's Android.App, Android.Content (.PM, .Res), Android.OS, Android.Net, Android.Database, Android.Provider and Android.Util.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : ContextWrapper
    {
        public static Context Context { get; } = new Application();

        /// <summary>
        /// The app's files folder: Environment.SpecialFolder.Personal, as on Xamarin.Android. .NET on Linux reports that folder
        /// ($HOME/Documents) only once it exists, so it is created here, at launch, when missing.
        /// </summary>
        public static string FilesDir
        {
            // On Android, FilesDir is a Java.IO.File property of each Context. This stub makes it
            // one static string path.
            get
            {
                var dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (dir != "") return dir;
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        public string Subtitle { get; set; }
        public Drawable Icon { get; private set; }
        public Drawable Background { get; private set; }
        public void SetIcon(int resId) { Icon = Resources.Shared.GetDrawable(resId); }
        public void SetIcon(Drawable icon) { Icon = icon; }
        public void SetBackgroundDrawable(Drawable d) { Background = d; }
    }

    public class Activity : ContextThemeWrapper
    {
        LayoutInflater inflater;
        public Intent Intent { get; set; }
        public ActionBar ActionBar { get; } = new ActionBar();
        public View ContentView { get; private set; }
        public bool IsFinishing { get; private set; }
        public virtual LayoutInflater LayoutInflater => inflater ?? (inflater = new LayoutInflater(this));
        public virtual void SetContentView(View view) { ContentView = view; }
        public virtual View FindViewById(int id) => ContentView?.FindViewById<View>(id);
        /// <summary>
        /// Here Finish only sets IsFinishing. Android would go on to call OnPause, OnStop and
        /// OnDestroy, which this stub never calls.
        /// </summary>
        public virtual void Finish() { IsFinishing = true; }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }

        /// <summary>The host's launch: OnCreate, OnStart and OnResume on the main loop's thread (the calling one).</summary>
        public void Create(Bundle savedInstanceState = null) => Looper.MainLooper.Run(() =>
        {
            Resources.UseAppResources(GetType().Assembly);
            _ = Application.FilesDir;
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        });
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public abstract Resources Resources { get; }
        public abstract PackageManager PackageManager { get; }
        public abstract ContentResolver ContentResolver { get; }
        public abstract void StartActivity(Intent intent);
    }

    public class ContextWrapper : Context
    {
        /// <summary>Every intent any context started, in order.</summary>
        public static List<Intent> StartedIntents { get; } = new List<Intent>();
        public override Resources Resources => Resources.Shared;
        public override PackageManager PackageManager { get; } = new PackageManager();
        public override ContentResolver ContentResolver => ContentResolver.Shared;

        /// <summary>Records and logs the intent; one naming an activity class is created on the main loop, as Android does.</summary>
        public override void StartActivity(Intent intent)
        {
            StartedIntents.Add(intent);
            Console.WriteLine("StartActivity: " + intent);
            // An intent with no component, such as ActionView with a URI, is only recorded and
            // logged here. Android would hand it to an app that handles it.
            if (intent.Component != null)
                Looper.MainLooper.Post(() => { var a = (App.Activity)Activator.CreateInstance(intent.Component); a.Intent = intent; a.Create(); });
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();
        public Intent(string action, Net.Uri uri = null) { Action = action; Data = uri; }
        /// <summary>
        /// The context is ignored and only the activity type is kept. Android builds a
        /// ComponentName from the context's package and the class.
        /// </summary>
        public Intent(Context context, Type type) { Component = type; }
        public string Action { get; }
        public Net.Uri Data { get; }
        public Type Component { get; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v : null;
        public override string ToString() => $"Intent {{ act={Action} dat={Data} cmp={Component?.FullName} }}";
    }

    public class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void Put(string key, string value) { Values[key] = value; }
        public void Put(string key, long value) { Values[key] = value; }
        public string GetAsString(string key) => Values.TryGetValue(key, out var v) ? Convert.ToString(v) : null;
    }

    /// <summary>The device's content providers as in-memory tables, one per content URI; selection and sort order are not evaluated.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static ContentResolver Shared { get; } = new ContentResolver();
        readonly Dictionary<string, List<ContentValues>> tables = new Dictionary<string, List<ContentValues>>();
        List<ContentValues> Table(Net.Uri uri) => tables.TryGetValue(uri.ToString(), out var t) ? t : tables[uri.ToString()] = new List<ContentValues>();

        public Net.Uri Insert(Net.Uri url, ContentValues values)
        {
            var rows = Table(url);
            // Unless _id is given, the stub numbers rows as count + 1. With three rows stored, the
            // next insert gets _id 4 and its URI ends in /4. On a device, the provider assigns the
            // id.
            if (!values.Values.ContainsKey("_id")) values.Put("_id", (long)rows.Count + 1);
            rows.Add(values);
            return Net.Uri.Parse(url + "/" + values.GetAsString("_id"));
        }

        public Database.ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var rows = Table(uri);
            // A null projection yields every key seen in any row, in first-seen order, and a row
            // lacking a key reads null there. Android returns the provider's own column set.
            var columns = projection ?? rows.SelectMany(r => r.Values.Keys).Distinct().ToArray();
            return new Database.Cursor(columns, rows.Select(r => columns.Select(c => r.Values.TryGetValue(c, out var v) ? v : null).ToArray()).ToList());
        }
    }
}

namespace Android.Content.PM
{
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>No other application is installed on this host, so there is never a launch intent.</summary>
        public Intent GetLaunchIntentForPackage(string packageName) => null;
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources. Ids are the const int fields of the app's Resource class (Resource.Layout, .Id, .Drawable, .Color;
    /// found in the launched activity's assembly) and of Android.Resource for "@android:" ones. A name matches a field when
    /// both agree ignoring case and underscores ("@+id/icon_label" = Resource.Id.iconLabel, simple_list_item_1 = SimpleListItem1).
    /// Files (layout XML, drawable PNG, values XML) are embedded resources of that assembly, e.g. Resources/layout/IconView.xml.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Exception { public NotFoundException(string m) : base(m) { } }

        public static Resources Shared { get; } = new Resources();
        public static Type AppResourceClass { get; set; }
        public virtual Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        internal static void UseAppResources(Assembly assembly)
        {
            if (AppResourceClass?.Assembly != assembly)
                AppResourceClass = assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null && t != typeof(Android.Resource)) ?? AppResourceClass;
        }

        internal static string Norm(string s) => s.Replace("_", "").ToLowerInvariant();

        static IEnumerable<FieldInfo> Fields(string kind, bool android) =>
            (android ? typeof(Android.Resource) : AppResourceClass)?.GetNestedTypes().FirstOrDefault(t => Norm(t.Name) == Norm(kind))?.GetFields() ?? Enumerable.Empty<FieldInfo>();

        public virtual int GetIdentifier(string name, string defType, string defPackage) =>
            (int?)Fields(defType, defPackage == "android").FirstOrDefault(f => Norm(f.Name) == Norm(name))?.GetValue(null) ?? 0;

        /// <summary>The field (kind, android?) holding id.</summary>
        internal static FieldInfo Entry(string kind, int id) =>
            Fields(kind, false).Concat(Fields(kind, true)).FirstOrDefault(f => f.GetValue(null) is int v && v == id)
            ?? throw new NotFoundException($"Resource ID #0x{id:x} ({kind})");

        internal static Stream Open(FieldInfo entry, string folder, params string[] extensions)
        {
            var asm = entry.DeclaringType.Assembly;
            var name = asm.GetManifestResourceNames().FirstOrDefault(n => extensions.Any(x => Norm(n).EndsWith("." + folder + "." + Norm(entry.Name) + x)));
            return name == null ? null : asm.GetManifestResourceStream(name);
        }

        internal static XElement GetLayout(int id)
        {
            var entry = Entry("layout", id);
            using (var s = Open(entry, "layout", ".xml", ".axml") ?? throw new NotFoundException("No layout file for " + entry.Name))
                return XDocument.Load(s).Root;
        }

        public virtual Drawable GetDrawable(int id)
        {
            var entry = Entry("drawable", id);
            int w = 0, h = 0;
            // Android decodes the image, but this stub reads only the PNG header. Bytes 16-19 and
            // 20-23 hold the IHDR width and height, big-endian. When no file is found, the result
            // is a 0 x 0 bitmap.
            using (var s = Open(entry, "drawable", ".png"))
                if (s != null) { var b = new byte[24]; s.Read(b, 0, 24); w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19]; h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]; }
            return new BitmapDrawable(new Graphics.Bitmap(w, h) { Name = entry.Name });
        }

        public virtual Graphics.Color GetColor(int id)
        {
            var entry = Entry("color", id);
            var asm = entry.DeclaringType.Assembly;
            var value = asm.GetManifestResourceNames().Where(n => n.Contains(".values") && n.EndsWith(".xml"))
                .SelectMany(n => { using (var s = asm.GetManifestResourceStream(n)) return XDocument.Load(s).Root.Elements("color").ToList(); })
                .FirstOrDefault(e => Norm((string)e.Attribute("name")) == Norm(entry.Name)) ?? throw new NotFoundException("No color value for " + entry.Name);
            return Graphics.Color.ParseColor(value.Value.Trim());
        }
    }
}

namespace Android
{
    /// <summary>The platform's own resource ids that the Droid code uses.</summary>
    public sealed class Resource
    {
        public sealed class Id { public const int Text1 = 0x01020014; }
        public sealed class Layout { public const int SimpleListItem1 = 0x01090003; }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }
    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29 }

    public class Build : Java.Lang.Object
    {
        public class VERSION : Java.Lang.Object
        {
            /// <summary>
            /// These are settable here, with a Lollipop default. On a device, SdkInt and Release
            /// are read-only and describe the running system.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Lollipop;
            public static string Release { get; set; } = "5.0";
        }
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);
        sealed class StringUri : Uri
        {
            readonly string s;
            public StringUri(string s) { this.s = s; }
            public override string ToString() => s;
            public override bool Equals(object obj) => obj is StringUri u && u.s == s;
            public override int GetHashCode() => s.GetHashCode();
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        long GetLong(int columnIndex);
        string GetString(int columnIndex);
        void Close();
    }

    sealed class Cursor : ICursor
    {
        readonly string[] columns;
        readonly List<object[]> rows;
        int position = -1;
        public Cursor(string[] columns, List<object[]> rows) { this.columns = columns; this.rows = rows; }
        public int Count => rows.Count;
        public bool MoveToNext() => ++position < rows.Count;
        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
        public long GetLong(int columnIndex) => Convert.ToInt64(rows[position][columnIndex] ?? 0L);
        /// <summary>
        /// Here a null cell reads as an empty string, since Convert.ToString gives that for null.
        /// Android's GetString returns null.
        /// </summary>
        public string GetString(int columnIndex) => Convert.ToString(rows[position][columnIndex]);
        public void Close() { }
        public void Dispose() { }
    }
}

namespace Android.Provider
{
    public class CalendarContract : Java.Lang.Object
    {
        public class Calendars : Java.Lang.Object { public static Net.Uri ContentUri { get; } = Net.Uri.Parse("content://com.android.calendar/calendars"); }
        public class Events : Java.Lang.Object { public static Net.Uri ContentUri { get; } = Net.Uri.Parse("content://com.android.calendar/events"); }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeValue(string namespaceUri, string name);
    }

    /// <summary>The host's display: a phone at density 2 (320 dpi), 720 x 1280 px, unless the host sets other values.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2f;
        public float ScaledDensity { get; set; } = 2f;
        public int WidthPixels { get; set; } = 720;
        public int HeightPixels { get; set; } = 1280;
    }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            // Android converts pt, in and mm with the display's Xdpi. This stub has no Xdpi and
            // uses 160 x Density instead, so at density 2 one inch is 320 px and 10 mm is about
            // 126 px.
            var dpi = 160 * metrics.Density;
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * dpi / 72;
                case ComplexUnitType.In: return value * dpi;
                case ComplexUnitType.Mm: return value * dpi / 25.4f;
                default: return value;
            }
        }
    }
}
