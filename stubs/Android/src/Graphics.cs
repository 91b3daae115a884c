// Stands in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: sizes and colours are kept, and a canvas records what is drawn on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) { A = (byte)(argb >> 24); R = (byte)(argb >> 16); G = (byte)(argb >> 8); B = (byte)argb; }
        public Color(int r, int g, int b, int a = 255) { A = (byte)a; R = (byte)r; G = (byte)g; B = (byte)b; }
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Transparent => new Color(0);

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Only the hex forms are accepted in this stub; Android's Color.parseColor also
            // accepts colour names such as "red".
            if (colorString == null || colorString[0] != '#' || (colorString.Length != 7 && colorString.Length != 9))
                throw new ArgumentException("Unknown color: " + colorString);
            var v = uint.Parse(colorString.Substring(1), NumberStyles.HexNumber);
            return new Color((int)(colorString.Length == 7 ? v | 0xFF000000 : v));
        }

        public override string ToString() => $"#{ToArgb():X8}";
    }

    public enum PaintFlags { AntiAlias = 1 }

    public class Bitmap : Java.Lang.Object
    {
        public sealed class Config : Java.Lang.Enum
        {
            Config(string name) : base(name) { }
            public static Config Argb8888 { get; } = new Config("ARGB_8888");
        }

        public Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        public string Name { get; set; }
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);
        /// <summary>
        /// The x, y and filter arguments are ignored: the new bitmap only takes the source's name
        /// and the size scaled by the matrix, for example 100 by 50 scaled by 2 gives 200 by 100,
        /// whereas Android copies the pixels.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) =>
            new Bitmap((int)Math.Round(width * (m?.ScaleX ?? 1)), (int)Math.Round(height * (m?.ScaleY ?? 1))) { Name = source.Name };
    }

    public class BitmapFactory : Java.Lang.Object
    {
        /// <summary>
        /// This returns the bitmap of the BitmapDrawable that Resources holds for the id instead of
        /// decoding an image as Android does, and any other kind of drawable fails the cast.
        /// </summary>
        public static Bitmap DecodeResource(Resources res, int id) => ((Drawables.BitmapDrawable)res.GetDrawable(id)).Bitmap;
    }

    public class Matrix : Java.Lang.Object
    {
        public float ScaleX { get; private set; } = 1;
        public float ScaleY { get; private set; } = 1;
        public bool PostScale(float sx, float sy) { ScaleX *= sx; ScaleY *= sy; return true; }
    }

    public class Xfermode : Java.Lang.Object { }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Enum
        {
            Mode(string name) : base(name) { }
            public static Mode SrcIn { get; } = new Mode("SRC_IN");
        }
    }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode) { Mode = mode; }
        public PorterDuff.Mode Mode { get; }
        public override string ToString() => Mode.ToString();
    }

    public class Paint : Java.Lang.Object
    {
        public sealed class Style : Java.Lang.Enum
        {
            Style(string name) : base(name) { }
            public static Style Fill { get; } = new Style("FILL");
            public static Style Stroke { get; } = new Style("STROKE");
        }

        Style style = Style.Fill;
        public Color Color { get; set; } = Color.Black;
        public PaintFlags Flags { get; set; }
        public bool AntiAlias { get => (Flags & PaintFlags.AntiAlias) != 0; set => Flags = value ? Flags | PaintFlags.AntiAlias : Flags & ~PaintFlags.AntiAlias; }
        public float StrokeWidth { get; set; }
        public Xfermode Xfermode { get; private set; }
        public Xfermode SetXfermode(Xfermode xfermode) => Xfermode = xfermode;
        public void SetStyle(Style style) { this.style = style; }
        public Style GetStyle() => style;
        public override string ToString() => $"{style} {Color} w={StrokeWidth}" + (Xfermode != null ? " " + Xfermode : "");
    }

    public class Path : Java.Lang.Object
    {
        public sealed class Direction : Java.Lang.Enum
        {
            Direction(string name) : base(name) { }
            public static Direction Cw { get; } = new Direction("CW");
            public static Direction Ccw { get; } = new Direction("CCW");
        }

        readonly List<string> parts = new List<string>();
        public void AddCircle(float x, float y, float radius, Direction dir) => parts.Add(FormattableString.Invariant($"circle({x},{y},{radius})"));
        public override string ToString() => string.Join(" ", parts);
    }

    public class Rect : Java.Lang.Object
    {
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
        public override string ToString() => $"[{Left},{Top}][{Right},{Bottom}]";
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(Rect r) { Left = r.Left; Top = r.Top; Right = r.Right; Bottom = r.Bottom; }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
        public override string ToString() => FormattableString.Invariant($"[{Left},{Top}][{Right},{Bottom}]");
    }

    /// <summary>Records each drawing call as a line of text in Operations, in order.</summary>
    public class Canvas : Java.Lang.Object
    {
        int saves;
        public Canvas() { }
        public Canvas(Bitmap bitmap) { Width = bitmap.Width; Height = bitmap.Height; }
        public int Width { get; set; }
        public int Height { get; set; }
        public List<string> Operations { get; } = new List<string>();
        void Rec(string op, params object[] args) => Operations.Add(op + " " + string.Join(" ", args));

        public int Save() { Rec("Save"); return ++saves; }
        public void Restore() { Rec("Restore"); saves--; }
        public bool ClipPath(Path path) { Rec("ClipPath", path); return true; }
        public void DrawARGB(int a, int r, int g, int b) => Rec("DrawColor", new Color(r, g, b, a));
        public void DrawColor(Color color) => Rec("DrawColor", color);
        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) => Rec("DrawBitmap", bitmap.Name, src, dst, paint);
        public void DrawCircle(float cx, float cy, float radius, Paint paint) => Rec("DrawCircle", cx, cy, radius, paint);
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) => Rec("DrawRect", left, top, right, bottom, paint);
        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) => Rec("DrawArc", oval, startAngle, sweepAngle, useCenter, paint);
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) => Rec("DrawLine", startX, startY, stopX, stopY, paint);
        public void DrawPath(Path path, Paint paint) => Rec("DrawPath", path, paint);
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) => Rec("DrawRoundRect", rect, rx, ry, paint);
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; private set; } = new Rect(0, 0, 0, 0);
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public void SetBounds(int left, int top, int right, int bottom) { Bounds = new Rect(left, top, right, bottom); }
        public abstract void Draw(Canvas canvas);
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap.Width;
        public override int IntrinsicHeight => Bitmap.Height;
        public override void Draw(Canvas canvas) => canvas.DrawBitmap(Bitmap, new Rect(0, 0, Bitmap.Width, Bitmap.Height), Bounds, null);
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; }
        /// <summary>
        /// The colour is recorded for the whole canvas and Bounds is ignored, whereas Android's
        /// ColorDrawable fills only its bounds.
        /// </summary>
        public override void Draw(Canvas canvas) => canvas.DrawColor(Color);
    }
}
