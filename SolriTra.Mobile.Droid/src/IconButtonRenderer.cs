using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SolriTra.Mobile.Framework;

[assembly: ExportRenderer(typeof(SolriTra.Mobile.IconButton), typeof(SolriTra.Mobile.Droid.IconButtonRenderer))]
namespace SolriTra.Mobile.Droid
{
    public class IconButtonRenderer : ButtonRenderer
    {        
        private readonly CachedDictionary CachedDictionary;

        public IconButtonRenderer() : base()
        {
            CachedDictionary = SimpleIoc.Default.GetInstance<CachedDictionary>();
        }

		/// <summary>
		/// Clips the child to a circle inset by half the 10 px stroke width, fills the circle with
		/// the element's Color, draws the child, then outlines it with a 5 px white ring. Example:
		/// a 40x30 view gives a radius of 15 - 5 = 10.
		/// </summary>
		protected override bool DrawChild(Canvas canvas, global::Android.Views.View child, long drawingTime)
        {
			var button = (IconButton)Element;

			int radius = Math.Min(Width, Height) / 2;
			int strokeWidth = 10;
			radius -= strokeWidth / 2;
           
			// Create a path that is a circle with the specified radius
			Android.Graphics.Path outer = new Android.Graphics.Path();
			outer.AddCircle(Width / 2, Height / 2, radius, Android.Graphics.Path.Direction.Ccw);

			// save the canvas for later
			canvas.Save();
			canvas.ClipPath(outer);
			// Force a background for the canvas to make the strokes smooth
			canvas.DrawColor(button.Color.ToAndroid());

			// Must run between Save and Restore so the child is clipped while the ring drawn
			// afterwards is not.
			var result = base.DrawChild(canvas, child, drawingTime);

			// Restore to have non clipped stroke for the textview.
			canvas.Restore();
			outer = new Android.Graphics.Path();
			outer.AddCircle(Width / 2, Height / 2, radius, Android.Graphics.Path.Direction.Ccw);
			Android.Graphics.Paint paint = new Android.Graphics.Paint();
			paint.AntiAlias = true;
			paint.StrokeWidth = 5;

			// Important as we don't want to fill the circle
			paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
			paint.Color = Android.Graphics.Color.White;

			// Draw the stroke directly to the canvas, don't need to save the canvas as the textview is not using it
			canvas.DrawPath(outer, paint);

			paint.Dispose();
			outer.Dispose();
			return result;
        }

        /// <summary>
        /// Every property change resets the size to 35x35 and shifts the button by its own position
        /// minus 10/5.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
			IconButton button = sender as IconButton;
			button.TranslationX = button.X - 10; 
			button.TranslationY = button.Y - 5;
			button.HeightRequest = 35;
			button.WidthRequest= 35;

			if (Control != null && !string.IsNullOrEmpty(button.IconImage))
            {

				object val;

				// Drawables are cached by icon name so each resource is loaded once across
				// buttons.
				if (!CachedDictionary.NativeUIImages.TryGetValue(button.IconImage, out val))
				{
					var resource = Resources.GetDrawable(ResourceManager.GetDrawableByName(button.IconImage));
					val = CachedDictionary.NativeUIImages.AddOrUpdate(button.IconImage,
						   resource,
						   (key, current) => ResourceManager.GetDrawableByName(button.IconImage));
				}

                Control.SetBackgroundDrawable((Drawable)val);


            }
        }
    }
}
