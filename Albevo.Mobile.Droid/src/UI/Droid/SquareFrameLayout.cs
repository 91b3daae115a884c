using Android.Content;
using Android.Util;
using Android.Widget;

namespace Albevo.Mobile.UI.Droid
{
    /// <summary>
    /// Square frame layout for when we need a view to be square width and height
    /// </summary>
    class SquareFrameLayout : FrameLayout
    {
        // as we're inheriting from FrameLayout we need to implement all the constructors

        public SquareFrameLayout (Context context) : base (context)
        {

        }

        // following constructors are required for inflating from layout resources

        public SquareFrameLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
        {

        }

        public SquareFrameLayout (Context context, IAttributeSet attrs) : base(context, attrs)
        {

        }


        protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
        {
            // The base measurement must run first so that MeasuredWidth and MeasuredHeight hold
            // values.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Force the view to be square regardless of which measurement is smaller
            int squareDimension = MeasuredWidth >= MeasuredHeight ? MeasuredHeight : MeasuredWidth;
            // A zero size leaves the base measurement as it was.
            if (squareDimension > 0) SetMeasuredDimension(squareDimension, squareDimension); // if this is not added the setfinalsize will raise null value exception.
        }
    }
}
