// Stands in for Xamarin.Forms.Platform.Android (Forms.Init, FormsApplicationActivity, renderer bases), which needs Mono.Android.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using AButton = Android.Widget.Button;
using AImageView = Android.Widget.ImageView;
using ALinearLayout = Android.Widget.LinearLayout;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        /// <summary>Installs the platform services, device info and DependencyService entries Xamarin.Forms needs, once.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Resources.UseAppResources(activity.GetType().Assembly);
            if (IsInitialized) return;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // The idiom is always Phone in this stub, whereas Xamarin.Forms on Android picks it
            // from the device, for example Tablet on a wide screen.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, Deserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            AlertDialogs.Subscribe();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>Device.PlatformServices on the main loop (Android.OS.Looper.MainLooper).</summary>
    public sealed class AndroidPlatformServices : IPlatformServices
    {
        public static List<Uri> OpenedUris { get; } = new List<Uri>();
        static readonly Dictionary<NamedSize, double> Sizes = new Dictionary<NamedSize, double>
        {
            [NamedSize.Default] = 14, [NamedSize.Micro] = 10, [NamedSize.Small] = 14, [NamedSize.Medium] = 17, [NamedSize.Large] = 22,
            [NamedSize.Body] = 16, [NamedSize.Caption] = 12, [NamedSize.Header] = 96, [NamedSize.Subtitle] = 16, [NamedSize.Title] = 24,
        };
        static readonly HttpClient Http = new HttpClient();
        static Looper Loop => Looper.MainLooper;

        public bool IsInvokeRequired => !Loop.IsCurrentThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light here; Xamarin.Forms on Android reads the night mode from the device's UI
        /// configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => Loop.Post(action);
        public Ticker CreateTicker() => new LoopTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create()) return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }
        /// <summary>
        /// Sizes come from the fixed table above, and targetElementType and useOldSizes are
        /// ignored, whereas Xamarin.Forms uses them to choose the size.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => Sizes[size];
        public Color GetNamedColor(string name) => Color.Default;
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            await (await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false)).EnsureSuccessStatusCode().Content.ReadAsStreamAsync().ConfigureAwait(false);
        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();
        /// <summary>
        /// No Android activity is started for the URI, unlike Xamarin.Forms, which opens it with a
        /// view intent; the URI is only recorded in OpenedUris and written to the console.
        /// </summary>
        public void OpenUriAction(Uri uri) { OpenedUris.Add(uri); Console.WriteLine("OpenUri: " + uri); }
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick() { if (callback()) Loop.PostDelayed(Tick, interval); }
            Loop.PostDelayed(Tick, interval);
        }
        public void QuitApplication() => Console.WriteLine("QuitApplication");
        /// <summary>No native measuring here: a view measures as its requested size.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Max(0, view.WidthRequest), Math.Max(0, view.HeightRequest)));

        sealed class LoopTicker : Ticker
        {
            int generation;
            protected override void EnableTimer() { var g = ++generation; void Tick() { if (g != generation) return; SendSignals(); Loop.PostDelayed(Tick, TimeSpan.FromMilliseconds(16)); } Tick(); }
            protected override void DisableTimer() => generation++;
        }

        sealed class IsolatedStorage : IIsolatedStorageFile
        {
            static string P(string path) => Path.Combine(global::Android.App.Application.FilesDir, ".isolated-storage", path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(P(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(P(path), mode, access, share));
        }
    }

    sealed class AndroidDeviceInfo : DeviceInfo
    {
        static global::Android.Util.DisplayMetrics M => Resources.Shared.DisplayMetrics;
        /// <summary>
        /// The orientation stays Portrait for the life of the object in this stub, whereas the real
        /// device info follows the device's configuration as it rotates.
        /// </summary>
        public AndroidDeviceInfo() { CurrentOrientation = DeviceOrientation.Portrait; }
        public override Size PixelScreenSize => new Size(M.WidthPixels, M.HeightPixels);
        public override Size ScaledScreenSize => new Size(M.WidthPixels / M.Density, M.HeightPixels / M.Density);
        public override double ScalingFactor => M.Density;
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary, whereas Xamarin.Forms on Android fills the system resources with
        /// its device styles, such as the title and body styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties, kept in PropertyStore.forms in the app's files folder (Application.FilesDir).</summary>
    sealed class Deserializer : IDeserializer
    {
        static string StoreFile => Path.Combine(global::Android.App.Application.FilesDir, "PropertyStore.forms");
        static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(StoreFile)) return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
            using (var s = File.OpenRead(StoreFile)) return Task.FromResult((IDictionary<string, object>)Serializer.ReadObject(s));
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var temp = StoreFile + ".tmp";
            using (var s = File.Create(temp)) Serializer.WriteObject(s, new Dictionary<string, object>(properties));
            if (File.Exists(StoreFile)) File.Delete(StoreFile);
            File.Move(temp, StoreFile);
            return Task.CompletedTask;
        }
    }

    public class FormsApplicationActivity : global::Android.App.Activity
    {
        Application application;
        ALinearLayout layout;
        protected FormsApplicationActivity() { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(layout = new ALinearLayout(this));
            Application.ClearCurrent();
        }

        protected override void OnStart()
        {
            base.OnStart();
            application?.SendStart();
        }

        /// <summary>Makes the app current and shows its MainPage: the renderers the app exported are created for the page tree.</summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.SetCurrentApplication(application);
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) ShowMainPage(); };
            ShowMainPage();
        }

        void ShowMainPage()
        {
            layout.RemoveAllViews();
            if (application.MainPage != null) AddRenderers(layout, application.MainPage);
            // The platform's renderer marks the page shown: alerts it was asked for meanwhile come up now.
            if (application.MainPage != null) application.MainPage.IsPlatformEnabled = true;
            layout.Layout(0, 0, Resources.DisplayMetrics.WidthPixels, Resources.DisplayMetrics.HeightPixels);
        }

        void AddRenderers(AViewGroup parent, Element element)
        {
            // Only an element whose type has an exported renderer gets a native view; the children
            // of any other element are attached to the nearest rendered ancestor instead.
            if (element is VisualElement ve && Platform.CreateRendererWithContext(ve, this) is IVisualElementRenderer r)
            {
                parent.AddView(r.View);
                parent = r.View;
            }
            // The child renderers come from this walk over LogicalChildren, not from the renderers
            // themselves, which in Xamarin.Forms create and place their children's renderers.
            foreach (var child in element.LogicalChildren) AddRenderers(parent, child);
        }
    }

    /// <summary>The AlertDialogs the platform shows for Page.DisplayAlert and DisplayActionSheet; each stays in Shown until a host presses a button.</summary>
    public static class AlertDialogs
    {
        public sealed class Dialog
        {
            internal Action<string> OnPress;
            public string Title { get; internal set; }
            public string Message { get; internal set; }
            public string[] Buttons { get; internal set; }

            public void Press(string button)
            {
                if (!Buttons.Contains(button)) throw new ArgumentException($"The dialog \"{Title}\" has no button \"{button}\".");
                shown.Remove(this);
                OnPress(button);
            }
        }

        static readonly List<Dialog> shown = new List<Dialog>();
        static readonly object subscriber = new object();
        public static IReadOnlyList<Dialog> Shown => shown;

        internal static void Subscribe()
        {
            // No native AlertDialog appears, unlike Xamarin.Forms; each alert or action sheet only
            // waits in Shown until Dialog.Press answers it, and that answer sets the page's
            // result.
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, a) => Show(a.Title, a.Message, new[] { a.Accept, a.Cancel }, b => a.SetResult(b == a.Accept)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) => Show(a.Title, null, a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).ToArray(), a.SetResult));
        }

        static void Show(string title, string message, string[] buttons, Action<string> onPress)
        {
            buttons = buttons.Where(b => b != null).ToArray();
            shown.Add(new Dialog { Title = title, Message = message, Buttons = buttons, OnPress = onPress });
            Console.WriteLine($"Dialog: {title}: {message} [{string.Join(" | ", buttons)}]");
        }
    }

    public static class Platform
    {
        /// <summary>The renderer registered (ExportRenderer) for the element's type, with its element set; null when none is.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var type = Registrar.Registered.GetHandlerType(element.GetType());
            // Null is returned here when no renderer is registered, whereas Xamarin.Forms falls
            // back to a default renderer so every visual element gets a view.
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type)) return null;
            var renderer = (IVisualElementRenderer)(type.GetConstructor(new[] { typeof(Context) }) != null ? Activator.CreateInstance(type, context) : Activator.CreateInstance(type));
            renderer.SetElement(element);
            return renderer;
        }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        AViewGroup View { get; }
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; private set; }
        public TElement NewElement { get; private set; }
    }

    public class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use VisualElementRenderer(Context) instead.")]
        protected VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public AViewGroup View => this;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null) Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        /// <summary>Lays the element out in the renderer's bounds (pixels over density), then the child views.</summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var density = Resources.DisplayMetrics.Density;
            Element?.Layout(new Rectangle(0, 0, (r - l) / density, (b - t) / density));
            base.OnLayout(changed, l, t, r, b);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer() { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            AddView(control);
        }
    }

    /// <summary>Shows a FileImageSource through the app's drawable of that name.</summary>
    public class ImageRenderer : ViewRenderer<Image, AImageView>
    {
        public ImageRenderer(Context context) : base(context) { }
        [Obsolete] public ImageRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            if (Control == null) SetNativeControl(new AImageView(Context));
            UpdateSource();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Image.SourceProperty.PropertyName) UpdateSource();
        }

        void UpdateSource()
        {
            var id = Element?.Source is FileImageSource f ? ResourceManager.GetDrawableByName(f.File) : 0;
            // Only a FileImageSource whose name matches a drawable shows an image; any other
            // source, or a missing drawable, clears the image, whereas the real renderer also
            // loads URI and stream sources.
            Control.SetImageDrawable(id == 0 ? null : Resources.GetDrawable(id));
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer(Context context) : base(context) { }
        [Obsolete] public ButtonRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                SetNativeControl(new AButton(Context));
                Control.Click += (s, a) => ((IButtonController)Element)?.SendClicked();
            }
            // Only the text is copied to the native button in this stub, not the colours, font or
            // image the real ButtonRenderer applies.
            if (Element != null) Control.Text = Element.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Button.TextProperty.PropertyName) Control.Text = Element.Text;
        }
    }

    /// <summary>Lays out again when a page is pushed or popped.</summary>
    public class NavigationRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationRenderer(Context context) : base(context) { }
        [Obsolete] public NavigationRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null) { e.OldElement.Pushed -= Relayout; e.OldElement.Popped -= Relayout; e.OldElement.PoppedToRoot -= Relayout; }
            if (e.NewElement != null) { e.NewElement.Pushed += Relayout; e.NewElement.Popped += Relayout; e.NewElement.PoppedToRoot += Relayout; }
        }

        /// <summary>
        /// No native navigation bar or page transition is shown here; a push or pop only lays the
        /// renderer out again at its current size.
        /// </summary>
        void Relayout(object sender, NavigationEventArgs e) => Layout(0, 0, Width, Height);
    }

    public class CellRenderer : IRegisterable
    {
        public Cell Cell { get; private set; }

        public AView GetCell(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            if (Cell != null) Cell.PropertyChanged -= OnCellPropertyChanged;
            Cell = item;
            item.PropertyChanged += OnCellPropertyChanged;
            return GetCellCore(item, convertView, parent, context);
        }

        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context) => new ALinearLayout(context);
        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public class ViewCellRenderer : CellRenderer { }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) => self.IsDefault ? new AColor(0) :
            new AColor((int)(255 * self.R), (int)(255 * self.G), (int)(255 * self.B), (int)(255 * self.A));
    }

    public static class ResourceManager
    {
        /// <summary>The app's Resource.Drawable id for a file name ("Plus.png" -> plus), 0 when there is none.</summary>
        [Obsolete("GetDrawableByName(string) is obsolete as of version 4.8.")]
        public static int GetDrawableByName(string name) =>
            Resources.Shared.GetIdentifier(Path.GetFileNameWithoutExtension(name).ToLowerInvariant(), "drawable", null);
    }
}
