/*
 * Bridges a ShapeView element to a native Shape control, built from the display density and the
 * Android context, with the element attached. OnElementChanged creates the first control when a
 * new element attaches. OnElementPropertyChanged swaps in a fresh control when height, width or
 * IndicatorPercentage changes. Other property changes leave the current control in place.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.ComponentModel;

[assembly: ExportRenderer(typeof(SolriTra.Mobile.ShapeView), typeof(SolriTra.Mobile.Droid.ShapeRenderer))]
namespace SolriTra.Mobile.Droid
{
        public class ShapeRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<ShapeView, SolriTra.Mobile.Droid.Shape>
        {
					
            public ShapeRenderer()
            {
			
            }
					
            protected override void OnElementChanged(ElementChangedEventArgs<ShapeView> e)
            {
                base.OnElementChanged(e);

                // The native shape is created once per attach; later changes rebuild it below.
                if (e.OldElement != null || Element == null)
                {
                    return;
                }

                // The initializer sets ShapeView before SetNativeControl runs, so the control
                // holds the element once installed.
                SetNativeControl(new SolriTra.Mobile.Droid.Shape(Resources.DisplayMetrics.Density,Context) { ShapeView = Element });
			
           }

           protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
           {
		            base.OnElementPropertyChanged(sender, e);

					// Size or percentage changes replace the whole native shape so it redraws with
					// the new values.
					if (e.PropertyName == VisualElement.HeightProperty.PropertyName ||
					    e.PropertyName == ShapeView.IndicatorPercentageProperty.PropertyName ||
					    e.PropertyName == VisualElement.WidthProperty.PropertyName)
					{
						// A new Shape is built each time instead of the existing one being
						// updated.
						SetNativeControl(new SolriTra.Mobile.Droid.Shape(Resources.DisplayMetrics.Density, Context) { ShapeView = Element });

		            }
				

		}
        }
}
