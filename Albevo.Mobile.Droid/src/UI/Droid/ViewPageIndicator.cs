/*
 * Draws a page indicator: three stacked horizontal lines followed by one circle per page, centred
 * horizontally, with the current page's dot filled. During a swipe, UpdateProgress stores a
 * progress value and a direction latched when the move starts, and OnDraw cross-fades the fill
 * from the current dot to its neighbour in that direction. Setting Count or Current redraws the
 * view, and setting Current also resets the fade.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Albevo.Mobile.UI.Droid
{
	public class ViewPageIndicator : View
	{
		public Color color = Color.Black;
		private bool isMovingReverse = false;
		private float density;
		const float expectedBaseDensity = 3.0f;
		public double progress = 0;
		private bool isMoving = false;
		/// <summary>
		/// Holds the direction seen on the first nonzero progress of a move, so later calls in the
		/// same move cannot flip it.
		/// </summary>
		private bool isMovingReverseCache = false;

		int _count = 0;
		int _current = 0;

		public ViewPageIndicator(Context context, IAttributeSet attrs) : base(context, attrs) { this.initView(); }
		public ViewPageIndicator(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { this.initView(); }
		public ViewPageIndicator(Context context) : base(context) { this.initView(); }

		/// <summary>
		/// Scales sizes designed for density 3 to the real screen: at density 2 the ratio is about
		/// 0.667, so rad becomes about 7.3 instead of 11.
		/// </summary>
		float ratio
		{
			get { return this.density / expectedBaseDensity; }
		}

		public int Count
		{
			set
			{
				_count = value;
				this.redrawDots();
			}
			get { return _count; }
		}
		/// <summary>
		/// With progress reset to 0, the current dot is drawn fully filled and its neighbour shows
		/// only a full-opacity ring.
		/// </summary>
		public int Current
		{
			set
			{
				_current = value;
				progress = 0;
				isMovingReverse = false;
				this.redrawDots();
			}
			get { return _current; }
		}
		void initView()
		{
			density = Resources.DisplayMetrics.Density;
		}

		protected override void OnDraw(Canvas canvas)
		{
			// Reads the density again in case it was still zero when the constructor ran.
			if (density == 0)
				density = Resources.DisplayMetrics.Density;

			float dotStroke = 4;
			dotStroke *= ratio;

			var fullTrans = new Paint();
			fullTrans.Color = color;
			fullTrans.Flags = PaintFlags.AntiAlias;
			fullTrans.StrokeWidth = dotStroke / 2;
			fullTrans.SetStyle(Paint.Style.Stroke);

			var solid = new Paint();
			solid.Color = color;
			solid.Flags = PaintFlags.AntiAlias;
			solid.StrokeWidth = dotStroke;
			solid.SetStyle(Paint.Style.Stroke);

			// Активные
			var fill = new Paint();
			fill.Flags = PaintFlags.AntiAlias;
			fill.Color = color;
			fill.StrokeWidth = dotStroke;
			fill.SetStyle(Paint.Style.Fill);
			Color fillColor = fill.Color;
			// Alpha falls with the square of progress: if progress is 0.5 and not reversed, the
			// alpha is 255 × 0.25 = 63.75, stored as 63.
			fillColor.A = (Byte)(255 * Math.Pow(isMovingReverse ? progress : 1 - progress, 2));
			fill.Color = fillColor;

			var fill2 = new Paint();
			fill2.Flags = PaintFlags.AntiAlias;
			fill2.Color = color;
			fill2.StrokeWidth = dotStroke;
			fill2.SetStyle(Paint.Style.Stroke);
			var fill2Color = fill.Color;
			fill2Color.A = (Byte)(255 * Math.Pow(isMovingReverse ? 1 - progress : progress, 2));
			fill2.Color = fill2Color;

			var solid2 = new Paint();
			solid2.Flags = PaintFlags.AntiAlias;
			solid2.Color = color;
			solid2.StrokeWidth = dotStroke;
			solid2.SetStyle(Paint.Style.Fill);
			var solid2Color = solid2.Color;
			solid2Color.A = (Byte)(255 * Math.Pow(isMovingReverse ? 1 - progress : progress, 2));
			solid2.Color = solid2Color;

			var solid3 = new Paint();
			solid3.Flags = PaintFlags.AntiAlias;
			solid3.Color = color;
			solid3.StrokeWidth = dotStroke;
			solid3.SetStyle(Paint.Style.Stroke);
			var solid3Color = solid2.Color;
			solid3Color.A = (Byte)(255 * Math.Pow(!isMovingReverse ? 1 - progress : progress, 2));
			solid3.Color = solid3Color;
			// Show Count Circles
			float rad = 11* ratio;

			// Each slot is four times (rad + dotStroke) wide. At ratio 1 that is 60, so with Count
			// 3 the row is 4 × 60 − 30 = 210 wide and starts at (Width − 210) / 2.
			float lineLength = (Count + 1) * (rad + dotStroke) * 4 - (rad + dotStroke) * 2;

			float x = (this.Width - lineLength) / 2;
			float rowStartX = x;

			float y = rad + dotStroke;
			// Nothing is drawn when there are no pages.
			if (Count > 0)
			{
				var cTransX = 0f;
				var cTransY = 0f;
				float heightLine = 22 * ratio;

				// These lines draw three horizontal strokes 11 × ratio apart, spanning 2 × rad, in
				// the leftmost slot before the dots.
				canvas.DrawLine(x - rad + cTransX, y - rad + cTransY, x + rad - cTransX, y - rad + cTransY, fullTrans);
				canvas.DrawLine(x - rad + cTransX, y - rad + 11 * ratio, x + rad - cTransX, y - rad + 11 * ratio, fullTrans);
				canvas.DrawLine(x - rad + cTransX, y - rad + heightLine, x + rad - cTransX, y - rad + heightLine, fullTrans);

				for (int i = 0; i < Count; i++)
				{
					// Dots start one slot after the lines, so dot i sits i + 1 slots from
					// rowStartX.
					x = rowStartX + ((rad + dotStroke) * 4) * (i + 1);
					y = rad + dotStroke;
					Paint drawer = null;
					// The current dot's fill fades out while the neighbour in the latched
					// direction fades in. The current dot's ring fades in and the neighbour's ring
					// fades out.
					if (i == Current)
					{
						// Активная
						drawer = fill;
						canvas.DrawCircle(x, y, rad, fill2);
					}
					else if ((i == Current - 1 && isMovingReverse) ||
						 (i == Current + 1 && !isMovingReverse))
					{
						// При движении
						drawer = solid2;
						canvas.DrawCircle(x, y, rad, solid3);
					}
					else
					{
						// Неактивная
						drawer = solid;
					}
					canvas.DrawCircle(x, y, rad, drawer);
				}
			}
		}
		void redrawDots()
		{
			Invalidate();
		}

		public void UpdateProgress(float p, bool movingReverse)
		{
			// A zero progress value only ends the move, without a redraw, so the next nonzero
			// value latches a new direction.
			if (p == 0)
			{
				isMoving = false;
			}
			else
			{
				progress = p;
				if (!isMoving)
					isMovingReverseCache = movingReverse;

				isMoving = true;
				isMovingReverse = isMovingReverseCache;
				this.redrawDots();
				// A move makes a fully transparent indicator visible again.
				if (Alpha == 0)
					Alpha = 1;
			}
		}
	}
}
