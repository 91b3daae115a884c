// Stands in for Mono.Android's Android.Views and Android.Widget: a plain view tree that keeps its state, and a layout inflater.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    public class ContextThemeWrapper : ContextWrapper { }

    public class View : Java.Lang.Object
    {
        public interface IOnClickListener : Runtime.IJavaObject { void OnClick(View v); }

        IOnClickListener clickListener;
        public View(Context context) { Context = context; }
        /// <summary>
        /// Attributes are ignored here, while Android's View constructor reads id, padding,
        /// background and more from them.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }

        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public int Id { get; set; } = -1;
        public ViewGroup Parent { get; internal set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public float Alpha { get; set; } = 1;
        public bool Enabled { get; set; } = true;
        public Drawable Background { get; private set; }
        public LayerType LayerType { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public event EventHandler Click;

        public T FindViewById<T>(int id) where T : View => (T)Find(v => v.Id == id);
        public View FindViewWithTag(Java.Lang.Object tag) => Find(v => Equals(tag, v.Tag));
        internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; }
        public bool PerformClick()
        {
            // Both run here. In Xamarin.Android the Click event and SetOnClickListener share one
            // listener, so setting one replaces the other.
            Click?.Invoke(this, EventArgs.Empty);
            clickListener?.OnClick(this);
            return Click != null || clickListener != null;
        }

        public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }
        public void SetBackgroundDrawable(Drawable background) { Background = background; }
        public virtual void SetLayerType(LayerType layerType, Paint paint) { LayerType = layerType; }
        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void Invalidate() { }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(widthMeasureSpec & 0x3FFFFFFF, heightMeasureSpec & 0x3FFFFFFF);
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }

        public void Layout(int l, int t, int r, int b)
        {
            // Only a change of size counts here, while Android also reports a move as changed.
            var changed = Width != r - l || Height != b - t;
            Width = r - l; Height = b - t;
            OnLayout(changed, l, t, r, b);
        }
        protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }

        /// <summary>
        /// The Background, which Android paints first, is never drawn here.
        /// </summary>
        public void Draw(Canvas canvas) => DispatchDraw(canvas);
        internal virtual void DispatchDraw(Canvas canvas) => OnDraw(canvas);
        protected virtual void OnDraw(Canvas canvas) { }
    }

    public abstract class ViewGroup : View
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams { public MarginLayoutParams(int width, int height) : base(width, height) { } }

        readonly List<View> children = new List<View>();
        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];
        /// <summary>
        /// A child that already has a parent is moved here, while Android throws
        /// IllegalStateException.
        /// </summary>
        public virtual void AddView(View child) { child.Parent?.RemoveView(child); children.Add(child); child.Parent = this; }
        public virtual void RemoveView(View view) { if (children.Remove(view)) view.Parent = null; }
        public virtual void RemoveAllViews() { foreach (var c in children.ToList()) RemoveView(c); }

        internal override View Find(Func<View, bool> match) => base.Find(match) ?? children.Select(c => c.Find(match)).FirstOrDefault(v => v != null);

        /// <summary>Children fill the group.</summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // LinearLayout and FrameLayout inherit this, so children are not stacked, and layout
            // parameters and padding are ignored, unlike on Android.
            foreach (var c in children) c.Layout(0, 0, r - l, b - t);
        }

        internal override void DispatchDraw(Canvas canvas)
        {
            OnDraw(canvas);
            foreach (var c in children.Where(c => c.Visibility == ViewStates.Visible).ToList()) DrawChild(canvas, c, DateTime.UtcNow.Ticks / 10000);
        }

        protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime) { child.Draw(canvas); return false; }
    }

    /// <summary>
    /// Builds views from the app's layout XML (see Resources): each element names a view class, either a short Android one
    /// (TextView, LinearLayout, ...) or a full C# type name, created with its (Context, IAttributeSet) or (Context) constructor;
    /// android:id, text, visibility, tag and layout_width/height are applied, and child elements are added to view groups.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        const string Ns = "http://schemas.android.com/apk/res/android";
        readonly Context context;
        public LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => (context as App.Activity)?.LayoutInflater ?? new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Create(Resources.GetLayout(resource));
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        View Create(XElement e)
        {
            var name = e.Name.LocalName;
            var type = name.Contains('.')
                ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                : typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name);
            if (type == null) throw new InvalidOperationException("Unknown view class in layout: " + name);
            var attrs = new AttributeSet(e);
            var view = (View)(type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) }) != null
                ? Activator.CreateInstance(type, context, attrs) : Activator.CreateInstance(type, context));

            var id = attrs.GetAttributeValue(Ns, "id");
            if (id != null)
            {
                var android = id.StartsWith("@android:");
                view.Id = context.Resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", android ? "android" : null);
                // Ids are looked up by name at inflation, so "@+id/title" gives "title" and a
                // missing one throws, while Android's compiled layouts carry resolved ids.
                if (view.Id == 0) throw new Resources.NotFoundException($"No Resource.Id field for {id}");
            }
            var text = attrs.GetAttributeValue(Ns, "text");
            // The text is set as written, so a "@string/..." reference is not resolved as it is on
            // Android.
            if (text != null && view is Widget.TextView tv) tv.Text = text;
            var tag = attrs.GetAttributeValue(Ns, "tag");
            if (tag != null) view.Tag = tag;
            var visibility = attrs.GetAttributeValue(Ns, "visibility");
            if (visibility != null) view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibility, true);
            var w = attrs.GetAttributeValue(Ns, "layout_width");
            var h = attrs.GetAttributeValue(Ns, "layout_height");
            // This is always the base LayoutParams, where Android asks the parent for its own
            // kind, such as LinearLayout.LayoutParams.
            if (w != null && h != null) view.LayoutParameters = new ViewGroup.LayoutParams(Size(w), Size(h));

            foreach (var child in e.Elements())
                ((ViewGroup)view).AddView(Create(child));
            return view;
        }

        int Size(string v)
        {
            if (v == "match_parent" || v == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            if (v == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            var unit = v.EndsWith("dp") || v.EndsWith("dip") ? ComplexUnitType.Dip : v.EndsWith("sp") ? ComplexUnitType.Sp : ComplexUnitType.Px;
            // Only dp, dip, sp and px parse, and pt, in, mm or "@dimen/..." throw FormatException.
            // The result is truncated where Android rounds, so 6.65 gives 6 here and 7 there.
            return (int)TypedValue.ApplyDimension(unit, float.Parse(v.TrimEnd('d', 'i', 'p', 's', 'x'), System.Globalization.CultureInfo.InvariantCulture), context.Resources.DisplayMetrics);
        }

        sealed class AttributeSet : IAttributeSet
        {
            readonly XElement e;
            public AttributeSet(XElement e) { this.e = e; }
            public int AttributeCount => e.Attributes().Count(a => !a.IsNamespaceDeclaration);
            public string GetAttributeValue(string namespaceUri, string name) => (string)e.Attribute(XName.Get(name, namespaceUri ?? ""));
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Text { get; set; }
        public Color CurrentTextColor { get; private set; }
        public float TextSize { get; private set; }
        public virtual void SetTextColor(Color color) { CurrentTextColor = color; }
        public virtual void SetTextSize(ComplexUnitType unit, float size) { TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics); }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public sealed class ScaleType : Java.Lang.Enum
        {
            ScaleType(string name) : base(name) { }
            public static ScaleType Center { get; } = new ScaleType("CENTER");
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
        }

        ScaleType scaleType = ScaleType.FitCenter;
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual Drawable Drawable { get; private set; }
        public virtual void SetImageDrawable(Drawable drawable) { Drawable = drawable; }
        public virtual void SetScaleType(ScaleType scaleType) { this.scaleType = scaleType; }
        public ScaleType GetScaleType() => scaleType;
        /// <summary>
        /// Draws the drawable without the scale type or bounds that Android applies.
        /// </summary>
        protected override void OnDraw(Canvas canvas) => Drawable?.Draw(canvas);
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool AreAllItemsEnabled() => true;
        public virtual int GetItemViewType(int position) => 0;
        public virtual int ViewTypeCount => 1;
        public event EventHandler DataSetChanged;
        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }
}
