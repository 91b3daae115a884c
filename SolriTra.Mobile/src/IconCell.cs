/*
 * An abstract list cell that builds a white row holding an icon supplied by the subclass, a title
 * and subtitle block, and a detail-disclosure button. Each child binds by property name to the
 * cell's binding context, using IconCellViewModel member names. Subclasses choose the icon view
 * through GetIconSection and may override Init to replace or skip the whole layout.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
	public abstract class IconCell : ViewCell
	{
		protected abstract View GetIconSection();

		protected IconCell()
		{
			// This is a virtual call from the base constructor, so overrides of Init and
			// GetIconSection run before any derived constructor body and cannot rely on fields
			// that constructor sets.
			Init();
		}

		protected virtual void Init()
		{
			View = new StackLayout()
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White,
				Children =
				{
					 new StackLayout()
					 {
						// This inner horizontal row holds the three sections in order: icon, text,
						// disclosure.
						Orientation = StackOrientation.Horizontal,
						Padding = new Thickness(20, 20, 0, 20),
						BackgroundColor = Color.White,
						Spacing = 3,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Children = 
						{
							GetIconSection(),
							TextSection(),
							DetailDisclosure()
						}
					}
				}
			};
		}

		/// <summary>
		/// Binds against CallToActionIconCellViewModel names; hidden unless CallToActionEnabled is true.
		/// </summary>
		StackLayout CallToActionSection()
		{
			// A half-unit grey rule that separates the cell content above from the button.
			var line = new BoxView()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.Gray,
				HeightRequest = 0.5
			};

			var button = new Button()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Text = "View Floorplan",
				FontAttributes = FontAttributes.Bold,
				FontFamily = Fonts.H2,
				TextColor = Colors.DefaultLinkButton,
				BackgroundColor = Color.Transparent,
			};
			// Bound by the literal "IsEnabled" rather than nameof, so it resolves against any
			// binding context property with that name.
			button.SetBinding(Button.IsEnabledProperty, "IsEnabled");
			button.SetBinding(Button.CommandProperty, nameof(CallToActionIconCellViewModel.CallToActionCommand));

			StackLayout section = new StackLayout()
			{
				Children =
				{
					line,
					button
				}
			};
			section.SetBinding(StackLayout.IsVisibleProperty, nameof(CallToActionIconCellViewModel.CallToActionEnabled));

			return section;
		}

		/// <summary>
		/// The link's image, colour, command and visibility all come from the IconCellViewModel binding
		/// context.
		/// </summary>
		static View DetailDisclosure()
		{
			// A fixed 30x30 button pinned to the end of the row, while the text section expands to
			// take the space between it and the icon.
			var icon = new IconButton()
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End,
				WidthRequest = 30,
				HeightRequest = 30
			};
			icon.SetBinding(IconButton.IconImageProperty, nameof(IconCellViewModel.DetailDisclosureImage));
			icon.SetBinding(IconButton.ColorProperty, nameof(IconCellViewModel.DetailDisclosureImageBackgroundColor));
			// The command name comes from DetailDisclosureCellViewModel while the others come from
			// IconCellViewModel. Bindings resolve by name only, so the context just needs
			// properties with these names.
			icon.SetBinding(IconButton.CommandProperty, nameof(DetailDisclosureCellViewModel.DetailDisclosureTappedCommand));
			icon.SetBinding(IconButton.IsVisibleProperty, nameof(IconCellViewModel.DetailDisclosureEnabled));

			return icon;
		}

		static StackLayout TextSection()
		{
			// Tail truncation keeps long titles on one line, ending them with an ellipsis.
			var title = new Label
			{
				FontSize = 16,
				FontFamily = Fonts.H1,
				LineBreakMode = LineBreakMode.TailTruncation,
			};
			title.SetBinding(Label.TextProperty, nameof(IconCellViewModel.Title));
			title.HorizontalOptions = LayoutOptions.FillAndExpand;
			title.VerticalOptions = LayoutOptions.CenterAndExpand;

			var subtitle = new Label
			{
				FontSize = 12,
				FontFamily = Fonts.H1,
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = Color.Black
			};
			subtitle.HorizontalOptions = LayoutOptions.FillAndExpand;
			subtitle.VerticalOptions = LayoutOptions.CenterAndExpand;

			// Visibility comes from SubtitleEnabled, independent of whether Subtitle holds text.
			subtitle.SetBinding(Label.IsVisibleProperty, nameof(IconCellViewModel.SubtitleEnabled));
			subtitle.SetBinding(Label.TextProperty, nameof(IconCellViewModel.Subtitle));

			// The left padding of 10 separates the text from the icon, and Spacing 1 keeps the
			// title and subtitle close together.
			var section = new StackLayout()
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Padding = new Thickness(10, 0, 0, 0),
				Spacing = 1,
				Children =
				{
					title,
					subtitle
				}
			};

			return section;
		}
	}
}
