/*
 * A ScrollView that exposes its scroll offset as a two-way bindable Position and an AnimateScroll
 * flag that defaults to true. UpdateBounds reports the visible rectangle: it stores the
 * rectangle's top-left corner in Position, then raises Scrolled with the full rectangle.
 */
using System;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class MapScrollView : ScrollView
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create<MapScrollView, Point>((p) => p.Position, default(Point), BindingMode.TwoWay);

        public static readonly BindableProperty AnimateScrollProperty = BindableProperty.Create<MapScrollView, bool>((p) => p.AnimateScroll, true, BindingMode.TwoWay);

        public MapScrollView()
            : base()
        {

        }

        public event Action<ScrollView, Rectangle> Scrolled;
        public void UpdateBounds(Rectangle bounds)
        {
            Position = bounds.Location;

            // Skips raising the event when no handler is subscribed.
            if (Scrolled != null)
            {
                Scrolled(this, bounds);
            }
        }

        public Point Position
        {
            get { return (Point)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public bool AnimateScroll
        {
            get { return (bool)GetValue(AnimateScrollProperty); }
            set { SetValue(AnimateScrollProperty, value); }
        }
    }
}
