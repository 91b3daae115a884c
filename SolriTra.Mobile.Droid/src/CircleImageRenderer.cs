/*
 * Android renderer for CircleImage that clips the drawn image to a circle and strokes a ring over
 * its edge in the app highlight colour. OnElementChanged prepares the layer type for clipping,
 * OnElementPropertyChanged asks for a redraw when loading ends or the size or source changes, and
 * DrawChild does the clipping and the ring on each draw. DrawableToBitmap and ResizeImage are
 * public helpers that turn a drawable into a bitmap and put a 500 by 500 scaled copy on the native
 * ImageView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using System.ComponentModel;
using Android.Graphics;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content;
using System;
using Android.OS;
using Android.Provider;

[assembly: ExportRenderer(typeof(SolriTra.Mobile.CircleImage), typeof(SolriTra.Mobile.Droid.CircleImageRenderer))]
namespace SolriTra.Mobile.Droid
{
	public class CircleImageRenderer :  FastImageRenderer
	{

		public CircleImageRenderer(): base()
		{
			
		}
			

		protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged(e);

			// Only on first attachment, and only below API level 18, the view falls back to a
			// software layer so the path clip in DrawChild is applied.
			if (e.OldElement == null && (int)Android.OS.Build.VERSION.SdkInt < 18)
				SetLayerType(LayerType.Software, null);
		}
     
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Nothing is redrawn while there is no native control yet or while the image uses Fill
            // aspect.
            if (Control == null || Element.Aspect == Aspect.Fill){
                return;
            }

			if ((e.PropertyName == Xamarin.Forms.Image.IsLoadingProperty.PropertyName && !Element.IsLoading) ||
                e.PropertyName == VisualElement.HeightProperty.PropertyName ||
                e.PropertyName == VisualElement.WidthProperty.PropertyName ||
				e.PropertyName == FastImage.ImageSourceProperty.PropertyName)
            {
				if (Element.Source != null)
                    Invalidate();
            }
		}

		protected override bool DrawChild(Canvas canvas, global::Android.Views.View child, long drawingTime)
		{
			try
			{
			// The clip radius is half the shorter side less half of strokeWidth: for 100 by 80 it
			// is 40 - 5 = 35, centred at (50, 40).
			int radius = Math.Min(Width, Height) / 2;
			int strokeWidth = 10;
			radius -= strokeWidth / 2;

			// Create a path that is a circle with the specified radius
			Android.Graphics.Path outer = new Android.Graphics.Path();
			outer.AddCircle(Width / 2, Height / 2, radius, Android.Graphics.Path.Direction.Ccw);

			// save the canvas for later
			canvas.Save();
			canvas.ClipPath(outer);

			var result = base.DrawChild(canvas, child, drawingTime);

			// Restore to have non clipped stroke for the textview.
			canvas.Restore();
			// A fresh path of the same circle is stroked 5 pixels wide after Restore, so the ring
			// is not cut by the clip and covers the image edge.
			outer = new Android.Graphics.Path();
			outer.AddCircle(Width / 2, Height / 2, radius, Android.Graphics.Path.Direction.Ccw);
			Android.Graphics.Paint paint = new Android.Graphics.Paint();
			paint.AntiAlias = true;
			paint.StrokeWidth = 5;

			// Important as we don't want to fill the circle
			paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
			paint.Color = Colors.HighlightApplicationColor.ToAndroid();

			// Draw the stroke directly to the canvas, don't need to save the canvas as the textview is not using it
			canvas.DrawPath(outer, paint);
			paint.Dispose();
			outer.Dispose();
			return result;
			}
			catch (Exception ex)
			{
                System.Console.WriteLine("Unable to create circle image: " + ex);
			}
			// If the circle drawing throws, the error is written to the console and the child is
			// drawn by the base renderer without the circle.
			return base.DrawChild(canvas, child, drawingTime);
		}


		public Bitmap DrawableToBitmap(Drawable drawable)
		{
			if (drawable is BitmapDrawable)
			{
				return ((BitmapDrawable)drawable).Bitmap;
			}

			// Other drawables are rendered into a new ARGB bitmap sized from the control's current
			// drawable, with the argument stretched to those bounds.
			Bitmap bitmap = Bitmap.CreateBitmap(Control.Drawable.IntrinsicWidth, Control.Drawable.IntrinsicHeight, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(bitmap);
			drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
			drawable.Draw(canvas);

			return bitmap;
		}

		public void ResizeImage(Bitmap source)
		{
			int width = source.Width;
			int height = source.Height;
			int newWidth = 500;
			int newHeight = 500;
			// Each axis is scaled on its own to 500, so aspect ratio is not kept: 1000 by 250
			// gives factors 0.5 and 2.0.
			float scaleWidth = ((float)newWidth) / width;
			float scaleHeight = ((float)newHeight) / height;
			Matrix matrix = new Matrix();
			matrix.PostScale(scaleWidth, scaleHeight);
			Bitmap resizedBitmap = Bitmap.CreateBitmap(source, 0, 0, width, height, matrix, true);
			BitmapDrawable drawable = new BitmapDrawable(resizedBitmap);

			Control.SetImageDrawable(drawable);
		    Control.SetScaleType(ImageView.ScaleType.Center);
		}
	}
}
