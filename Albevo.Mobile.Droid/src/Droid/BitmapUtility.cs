/*
 * Produces a copy of a bitmap with rounded corners, where the radius is given in
 * density-independent pixels, and can outline it with a colored border. The two resource overloads
 * decode a drawable and pass it, with the screen metrics, to the bitmap overload.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Util;

namespace Albevo.Mobile.Droid
{
    /// <summary>
    /// Bitmap utility for creating rounded corner image, because they are not supported in android
    /// </summary>
    public static class BitmapUtility
    {
        public static Bitmap GetRoundedCornerBitmap (Resources resources, int resource, int pixels)
        {
            DisplayMetrics displayMetrics = resources.DisplayMetrics;
            Bitmap bitmapToShape = BitmapFactory.DecodeResource (resources, resource);

            return GetRoundedCornerBitmap (bitmapToShape, pixels, displayMetrics, null);
        }

        public static Bitmap GetRoundedCornerBitmapWithBorder (Resources resources, int resource, int pixels, int borderColor)
        {
            DisplayMetrics displayMetrics = resources.DisplayMetrics;
            Bitmap bitmapToShape = BitmapFactory.DecodeResource (resources, resource);

            // GetColor turns the color resource id into a color, and ToArgb packs it into the int
            // that becomes the stroke color.
            int androidColor = resources.GetColor (borderColor).ToArgb ();
            return GetRoundedCornerBitmap (bitmapToShape, pixels, displayMetrics, androidColor);
        }

        public static Bitmap GetRoundedCornerBitmap (Bitmap bitmap, int pixels, DisplayMetrics displayMetrics, int? color)
        {
            Bitmap output = Bitmap.CreateBitmap (bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas (output);

            Rect rect = new Rect (0, 0, bitmap.Width, bitmap.Height);
            RectF rectArea = new RectF (rect);

            // Converts dp to physical pixels for this screen's density; for example, 8 dp at
            // density 2.0 gives a 16 px corner radius.
            float roundPixels = TypedValue.ApplyDimension (ComplexUnitType.Dip, pixels, displayMetrics);

            // Only the alpha of this opaque black paint matters, because the rounded rectangle it
            // draws serves as a mask.
            Paint paint = new Paint {
                AntiAlias = true,
                Color = new Color (0, 0, 0)
            };

            // Clears to transparent and then draws the opaque mask. SrcIn then keeps bitmap pixels
            // only where the mask is opaque, so the corners outside the rounded shape stay
            // transparent.
            canvas.DrawARGB (0, 0, 0, 0);
            canvas.DrawRoundRect (rectArea, roundPixels, roundPixels, paint);
            paint.SetXfermode (new PorterDuffXfermode (PorterDuff.Mode.SrcIn));
            canvas.DrawBitmap (bitmap, rect, rect, paint);

            // draw colored stroke around the ring
            if (color.HasValue) {
                // The border is a fixed 4 dp wide. The paint still uses SrcIn, so the stroke lands
                // only on pixels that are already opaque.
                float stroke = TypedValue.ApplyDimension (ComplexUnitType.Dip, 4.0f, displayMetrics);
                paint.Color = new Color (color.Value);
                paint.SetStyle (Paint.Style.Stroke);
                paint.StrokeWidth = stroke;
                canvas.DrawRoundRect (rectArea, roundPixels, roundPixels, paint);
            }
            return output;
        }
    }
}
