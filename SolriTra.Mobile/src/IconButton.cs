/*
 * A Button with three bindable properties: Color, which defaults to silver, IsFull, which defaults
 * to false, and IconImage, which defaults to "plus.png". These are stored through GetValue and
 * SetValue, so bindings and styles can set them. The class itself does not draw anything with
 * these values.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class IconButton : Button
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create<IconButton, Color>(p => p.Color, Color.Silver);
        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
        public static readonly BindableProperty IsFullProperty = BindableProperty.Create<IconButton, bool>(p => p.IsFull, false);
        public bool IsFull
        {
            get { return (bool)GetValue(IsFullProperty); }
            set { SetValue(IsFullProperty, value); }
        }

		public static readonly BindableProperty IconImageProperty = BindableProperty.Create<IconButton,string>(p => p.IconImage,"plus.png");
		public string IconImage
		{
			get { return (string)GetValue(IconImageProperty); }
			set { SetValue(IconImageProperty, value); }
		}
    }
}
