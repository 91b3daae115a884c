/*
 * Declares four bindable properties on a Xamarin.Forms view. The CLR properties only read and
 * write the bindable store, so bindings, styles and the platform renderer all see the same values.
 * Nothing in this class draws.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// A box, circle or circular progress indicator in Color, drawn by the platform's shape renderer.
    /// </summary>
    public class ShapeView : View
    {
        /// <summary>
        /// An unset property falls back to these defaults: a box, Color.Default, an empty indicator
        /// (0) and zero padding.
        /// </summary>
        public static readonly BindableProperty ShapeTypeProperty = BindableProperty.Create(nameof(ShapeType), typeof(ShapeType), typeof(ShapeView), ShapeType.Box);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ShapeView), Color.Default);
        /// <summary>
        /// No validation is given here, so a value outside 0 to 100 is stored as it is.
        /// </summary>
        public static readonly BindableProperty IndicatorPercentageProperty = BindableProperty.Create(nameof(IndicatorPercentage), typeof(double), typeof(ShapeView), 0d);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(ShapeView), default(Thickness));

        public ShapeType ShapeType
        {
            get { return (ShapeType)GetValue(ShapeTypeProperty); }
            set { SetValue(ShapeTypeProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// Share of the indicator circle that is filled, 0 to 100.
        /// </summary>
        public double IndicatorPercentage
        {
            get { return (double)GetValue(IndicatorPercentageProperty); }
            set { SetValue(IndicatorPercentageProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }
    }
}
