using System;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics.Drawables;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.ComponentModel;

[assembly: ExportRenderer(typeof(SolriTra.Mobile.SolriTraNavigationPage), typeof(SolriTra.Mobile.Droid.SolriTraNavigationRenderer))]
namespace SolriTra.Mobile.Droid
{
	/// <summary>
	/// Renders secondary toolbar items as a bottom bar inside the current page's content instead of
	/// in the action bar overflow, and styles the action bar with the logo, brand color and
	/// subtitle.
	/// </summary>
	public class SolriTraNavigationRenderer : NavigationRenderer
	{
		// priority of 200 in which the item should be inserted into the action bar for the tab page
		private const int HIDDEN_TOOLBAR_PRIORITY = 200;

		// priority greated than this value will be treated as an overflow
		private const int OVERFLOW_MENU_THRESHOLD = 100;

		private string subTitle;

		/// <summary>
		/// The content layout the bar was last inserted into, and its child count right after; the
		/// same layout with an equal count skips insertion, so the same bar is not added twice on
		/// repeated layouts.
		/// </summary>
		private int loadedChildCount;
		private Layout<View> loadedLayout;

		/// <summary>
		/// The container whose CurrentPage changes this renderer follows.
		/// </summary>
		private Page listenedPage;

		private StackLayout toolbarLayout;

		// the list of ToolbarItems that this Page wants in the action bar
		private List<ToolbarItem> BottomToolbarItems = new List<ToolbarItem>();

		public SolriTraNavigationRenderer()
        {
            
		}

		private Page CurrentPage
		{
			get
            {
                return this.Element.CurrentPage;
            }
		}

		/// <summary>
		/// Layout runs often, so for a plain page the bottom bar is rebuilt here on every pass;
		/// tabbed or multi-page containers are rebuilt from their CurrentPage change instead.
		/// </summary>
		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);

		    SetupActionBar(subTitle);

			if (!(CurrentPage is IPageContainer<Page>))
			{
				// just going to clear out the current master list of toolbar items here and rebuild the list
				BottomToolbarItems = new List<ToolbarItem>();

				CreateToolBar();
			}
			else if (CurrentPage != listenedPage)
			{
				// A container pushed after the renderer was made: its CurrentPage is followed from
				// now on, in place of the one followed before, and its visible child gets its bar.
				if (listenedPage != null)
					listenedPage.PropertyChanged -= MultiPagePropertyChanged;
				listenedPage = CurrentPage;
				listenedPage.PropertyChanged += MultiPagePropertyChanged;
				MultiPagePropertyChanged(listenedPage, new PropertyChangedEventArgs("CurrentPage"));
			}
		}

        /// <summary>
        /// Reads the subtitle from the new element and moves the CurrentPage listener from the old
        /// element's container to the new one.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var container = e.NewElement as SolriTraNavigationPage;
                subTitle = container.SubTitle;
                SetupActionBar(subTitle);
            }
            else
            {
                subTitle = null;
            }

            // if this happens, which is rare, the page is rebuilt
            // need to unsubscribe from the collection changed
            if (e.OldElement != null && e.OldElement.CurrentPage != null)
            {
                var oldcontainer = e.OldElement.CurrentPage as IPageContainer<Page>;
                if (oldcontainer != null)
                {
                    e.OldElement.CurrentPage.PropertyChanged -= MultiPagePropertyChanged;
                }
            }

            // sometimes the navigation move will happen before the element is completely created, so we will handle it here as well
            if (e.NewElement != null)
            {
                // The container may already show a child before any CurrentPage change fires, so
                // that child's items are collected now.
                var multipage = CurrentPage as IPageContainer<Page>;
                if (multipage != null)
                {
                    CurrentPage.PropertyChanged += MultiPagePropertyChanged;
                    listenedPage = CurrentPage;
                    Page loadedpage = multipage.CurrentPage;

                    if (loadedpage != null && loadedpage.ToolbarItems.ToList().Count > 0)
                    {
                        BottomToolbarItems.AddRange(loadedpage.ToolbarItems.ToList());
                    }
                }

                // finally add the toolbar
                CreateToolBar();
            }
        }

		/// <summary>
		/// Only a switch of the visible child triggers a rebuild; other property changes are
		/// ignored.
		/// </summary>
		void MultiPagePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "CurrentPage")
			{
				BottomToolbarItems = new List<ToolbarItem>();
				OnMultiPagePageChanged(sender);
			}
		}

        /// <summary>
        /// Collects Secondary items from the page and from BottomToolbarItems, then keeps only
        /// those with priority above 100 for the bottom bar.
        /// </summary>
        public void CreateToolBar()
        {
            //only showable tool bar items that are at the bottom
            var bottomBar = CurrentPage.ToolbarItems.Where(tbi => tbi.Order == ToolbarItemOrder.Secondary).ToList();

            bottomBar.AddRange(BottomToolbarItems.Where(tbi => tbi.Order == ToolbarItemOrder.Secondary).ToList());

            // Reset before filtering so only items passing the priority check end up in the bar.
            BottomToolbarItems = new List<ToolbarItem>();

            if (bottomBar.Count > 0)
            {
                foreach (ToolbarItem tbi in bottomBar)
                {
                    // Items above priority 100 are removed from the page so the platform does not
                    // show them again; they are kept for the bar below.
                    if (tbi.Priority > OVERFLOW_MENU_THRESHOLD)
                    {
                        var container = CurrentPage as IPageContainer<Page>;
                        if (container != null && container.CurrentPage != null)
                        {
                            container.CurrentPage.ToolbarItems.Remove(tbi);
                        }
                        else
                        {
                            CurrentPage.ToolbarItems.Remove(tbi);
                        }
                    }

                    if (tbi.Priority > OVERFLOW_MENU_THRESHOLD)
                    {
                        BottomToolbarItems.Add(tbi);
                    }
                }
            }

            if (BottomToolbarItems.Count > 0)
                BuildToolbar(BottomToolbarItems);

            if (BottomToolbarItems.Count > 0)
                InsertToolbarIntoPage();
        }

			/// <summary>
			/// Replaces the pending list with the newly visible child's items; if that child has
			/// none, the list keeps what CreateToolBar left in it.
			/// </summary>
			protected virtual void OnMultiPagePageChanged(object sender)
			{
				var multipage = CurrentPage as IPageContainer<Page>;

				if (multipage != null && multipage.CurrentPage.ToolbarItems.ToList().Count > 0)
				{
				    BottomToolbarItems = new List<ToolbarItem>();
                    BottomToolbarItems.AddRange(multipage.CurrentPage.ToolbarItems.ToList());
				}

				if (BottomToolbarItems.Count > 0)
				    CreateToolBar();
			}

			/// <summary>
			/// The bar goes into the ContentPage itself, or into the visible child of a container;
			/// only Layout&lt;View&gt; content can receive it.
			/// </summary>
			private void InsertToolbarIntoPage()
			{
				var contentPage = CurrentPage as ContentPage;
				if (contentPage == null || CurrentPage is IPageContainer<Page>)
				{
					var container = CurrentPage as IPageContainer<Page>;
					if (container != null)
						contentPage = container.CurrentPage as ContentPage;
				}

				if (contentPage != null)
				{
					var containerLayout = contentPage.Content as Layout<View>;

					if (containerLayout != null && (containerLayout != loadedLayout || loadedChildCount != containerLayout.Children.Count))
					{
						containerLayout.Children.Add(toolbarLayout);
					    loadedChildCount = containerLayout.Children.Count;
					    loadedLayout = containerLayout;
					}
				}
			}

			/// <summary>
			/// Builds a 45-unit bar with a thin grey line on top and one row of controls: a text
			/// button for items without an icon, a tappable image otherwise.
			/// </summary>
			private void BuildToolbar(List<ToolbarItem> bottomBar)
			{
				// actually build the stacklayout
				toolbarLayout = new StackLayout();

				// black line that goes at the top
				var blackLine = new BoxView()
				{
					BackgroundColor = Color.FromHex("#979797"),
					HeightRequest = 0.5,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};

				// the actual stacklayout that will contain the line and the button/image row
				toolbarLayout = new StackLayout()
				{
					HeightRequest = 45,
					Spacing = 1,
					Orientation = StackOrientation.Vertical,
					BackgroundColor = Color.FromHex("#EEEEEE"),
					VerticalOptions = LayoutOptions.End,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};

				toolbarLayout.Children.Add(blackLine);

				var subContent = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};

				foreach (var item in bottomBar)
				{
					View control;
					if (item.Icon == null)
					{
						Button itemButton = new Button()
						{
							Text = item.Text,
							FontFamily = "Segoe Pro",
							TextColor = Color.Black,
							BackgroundColor = Color.Transparent,
							FontSize = 14,
							Command = item.Command,
							CommandParameter = item.CommandParameter,
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.Center
						};

						control = itemButton;
					}
					else
					{
						// Images get only the item's Command; CommandParameter is passed for text
						// buttons alone.
						TapGestureRecognizer tapGesture = new TapGestureRecognizer()
						{
							Command = item.Command
						};

						Image itemImage = new Image()
						{
							Source = item.Icon,
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.CenterAndExpand
						};

						control = itemImage;
						control.GestureRecognizers.Add(tapGesture);

					}

					subContent.Children.Add(control);
				}

				// add the button/image row to the toolbar layout
				toolbarLayout.Children.Add(subContent);
			}


        /// <summary>
        /// The root page (stack depth below 2) shows the logo icon; deeper pages swap the icon for
        /// a transparent drawable. Both get the brand color and the subtitle, with blank text shown
        /// as no subtitle.
        /// </summary>
        public virtual void SetupActionBar(string actionBarSubtitle)
        {
            var activity = (MainActivity)Context;
            var actionBar = activity.GetActionBar();

            if (CurrentPage.Navigation.NavigationStack.Count() < 2)
            {
                if (actionBar != null)
                {
                    actionBar.SetIcon(Resource.Drawable.etandoNavigationLogo);
                    actionBar.SetBackgroundDrawable(new ColorDrawable(Colors.PrimaryApplicationColor.ToAndroid()));
                    actionBar.Subtitle = string.IsNullOrWhiteSpace(subTitle) ? null : subTitle;
                }
            }
            else
            {
                if (actionBar != null)
                        actionBar.SetIcon(new ColorDrawable(Color.Transparent.ToAndroid()));
                    
                
                if(actionBar != null)
                {
                    actionBar.SetBackgroundDrawable(new ColorDrawable(Colors.PrimaryApplicationColor.ToAndroid()));
				}

                if(actionBar != null)
                    actionBar.Subtitle = string.IsNullOrWhiteSpace(subTitle) ? null : subTitle;
            }
        }
    }
}
