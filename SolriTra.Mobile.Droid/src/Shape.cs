/*
 * Android view that repaints one shape from its ShapeView on each draw. OnDraw converts
 * ShapeView's padding from dp to pixels and insets the drawing area by it. It then fills a
 * rectangle, a circle, or a pie wedge. The circle and wedge are centred in the area, with a radius
 * of half its shorter side. ShapeView must be set before the first draw.
 */
using System;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;

namespace SolriTra.Mobile.Droid
{
    /// <summary>
    /// Draws its ShapeView in the view's bounds less the ShapeView's padding (in dp): a box, a
    /// circle, or a circle indicator filled clockwise from the top to IndicatorPercentage.
    /// </summary>
    public class Shape : Android.Views.View
    {
        /// <summary>
        /// Pixels per dp; for example, padding of 10 at density 2 insets 20 px.
        /// </summary>
        readonly float density;

        public Shape(float density, Context context) : base(context)
        {
            this.density = density;
        }

        public ShapeView ShapeView { get; set; }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            var padding = ShapeView.Padding;
            float left = (float)padding.Left * density, top = (float)padding.Top * density;
            float right = Width - (float)padding.Right * density, bottom = Height - (float)padding.Bottom * density;
            // Example: a 100×60 px area gives radius 30, centred in the middle of the area.
            float radius = Math.Min(right - left, bottom - top) / 2, cx = (left + right) / 2, cy = (top + bottom) / 2;
            var paint = new Paint { AntiAlias = true, Color = ShapeView.Color.ToAndroid() };

            switch (ShapeView.ShapeType)
            {
                case ShapeType.Box:
                    canvas.DrawRect(left, top, right, bottom, paint);
                    break;
                case ShapeType.Circle:
                    canvas.DrawCircle(cx, cy, radius, paint);
                    break;
                case ShapeType.CircleIndicator:
                    // -90 starts the arc at twelve o'clock and the sweep runs clockwise, so 25
                    // percent sweeps 90 degrees. useCenter true closes the wedge to the centre.
                    canvas.DrawArc(new RectF(cx - radius, cy - radius, cx + radius, cy + radius), -90, (float)(360 * ShapeView.IndicatorPercentage / 100), true, paint);
                    break;
            }
        }
    }
}
