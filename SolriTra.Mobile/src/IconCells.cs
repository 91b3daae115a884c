/*
 * Three concrete IconCell variants that differ only in the icon view their GetIconSection returns.
 * One is a plain Image bound to ImageSource, one a circular ShapeView filled with
 * IconBackgroundColor, and one a CircleImage bound to Icon, RemoteImage and DefaultResource. Each
 * binds by property name to the cell's IconCellViewModel context, and IconCell.Init places the
 * result first in the row.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class IconImageCell : IconCell
    {
        public IconImageCell()
        {
        }

        protected override View GetIconSection()
        {
            var image = new Image()
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            image.SetBinding(Image.SourceProperty, nameof(IconCellViewModel.ImageSource));
            image.SetBinding(Image.BackgroundColorProperty, nameof(IconCellViewModel.IconBackgroundColor));
            return image;
        }
    }

    public class IconShapeCell : IconCell
    {
        public IconShapeCell()
        {
        }

        protected override View GetIconSection()
        {
            var image = new ShapeView()
            {
                Padding = 15,
                ShapeType = ShapeType.Circle
            };
            // The ShapeView has no image binding, so the icon is only a coloured circle.
            image.SetBinding(ShapeView.ColorProperty, nameof(IconCellViewModel.IconBackgroundColor));

            return image;
        }
    }

    public class IconCircleImageCell : IconCell
    {
        public IconCircleImageCell()
        {
        }

        protected override View GetIconSection()
        {
            var image = new CircleImage();
            image.SetBinding(FastImage.ImageSourceProperty, nameof(IconCellViewModel.Icon));
            image.SetBinding(FastImage.RemoteImageProperty, nameof(IconCellViewModel.RemoteImage));
            image.SetBinding(FastImage.DefaultResourceProperty, nameof(IconCellViewModel.DefaultResource));
            image.SetBinding(FastImage.BackgroundColorProperty, nameof(IconCellViewModel.IconBackgroundColor));

			// On Android the icon is 50x50; on every other platform it is 40x40.
			if (Device.OS == TargetPlatform.Android)
			{
				image.WidthRequest = 50;
				image.HeightRequest = 50;
			}
			else
			{
				image.WidthRequest = 40;
				image.HeightRequest = 40;
			}
			// Start and Center keep the fixed-size icon at the left of the row, centred
			// vertically.
			image.HorizontalOptions = LayoutOptions.Start;
			image.VerticalOptions = LayoutOptions.Center;

			return image;
        }
    }
}
