/*
 * A LinearLayout that, after the normal measure pass, shrinks itself to a square whose side is the
 * smaller of its measured width and height.
 */
using Android.Util;
using Android.Content;
using Android.Widget;

namespace Albevo.Mobile.UI.Droid
{
	class SquareLinearLayout : LinearLayout
	{
		public SquareLinearLayout(Context context) : base(context)
		{
		}

		public SquareLinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}
		public SquareLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			int size = MeasuredWidth >= MeasuredHeight ? MeasuredHeight : MeasuredWidth;
			// A zero side keeps the base measurement instead of collapsing the view to 0 by 0.
			if (size > 0)
				 SetMeasuredDimension(size, size);
		}
	}
}
