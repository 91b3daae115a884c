/*
 * Renders a ScheduleItemCell on Android. It reuses convertView when that view already holds the
 * ScheduleItemView layout and otherwise inflates the layout, then fills the title, subtitle, time,
 * location, a colored track circle and a round action button from the ScheduleItemViewModel. The
 * button's click handling, its progress spinner and the live bindings are wired only when the view
 * model is a SessionCellViewModel. The binding callbacks read the view model and child views that
 * GetCellCore stored in instance properties. Button images are looked up by name and cached in the
 * shared CachedDictionary.NativeUIImages, and the button's Tag records the last name applied. Taps
 * go through ScheduleItemCellOnClickListener to the session view model.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Helpers;
using BindingMode = GalaSoft.MvvmLight.Helpers.BindingMode;
using View = Android.Views.View;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using GalaSoft.MvvmLight.Ioc;
using Android.Graphics.Drawables;
using ImageButton = Android.Widget.ImageButton;
using ProgressBar = Android.Widget.ProgressBar;

[assembly: ExportRenderer(typeof(SolriTra.Mobile.ScheduleItemCell), typeof(SolriTra.Mobile.Droid.ScheduleItemCellRenderer))]
namespace SolriTra.Mobile.Droid
{
    public class ScheduleItemCellRenderer : ViewCellRenderer
    {
        private readonly CachedDictionary CachedDictionary;

        /// <summary>
        /// Kept in fields so each binding object stays referenced after GetCellCore returns; each
        /// call with a session view model replaces them.
        /// </summary>
        GalaSoft.MvvmLight.Helpers.Binding<bool, bool> ButtonVisibilityBinding;
        GalaSoft.MvvmLight.Helpers.Binding<bool, bool> SpinnerVisibilityBinding;
        GalaSoft.MvvmLight.Helpers.Binding<bool, bool> TrackIconVisibilityBinding;
        GalaSoft.MvvmLight.Helpers.Binding<string, string> ButtonBackGroundImageBinding;
        GalaSoft.MvvmLight.Helpers.Binding<string, string> SubTitleChangedBinding;
        GalaSoft.MvvmLight.Helpers.Binding<Color, Color> ButtonBackgroundColorBinding;

        public ScheduleItemCellRenderer()
        {
            CachedDictionary = SimpleIoc.Default.GetInstance<CachedDictionary>();
        }

        private ScheduleItemViewModel ScheduleItemCellVM { get; set; }
        /// <summary>
        /// Null for schedule items that are not sessions; each session-only step checks it.
        /// </summary>
        private SessionCellViewModel SessionCellVM { get { return ScheduleItemCellVM as SessionCellViewModel; } }

        View RootView { get; set; }
        ImageButton CircleButton { get; set; }
        Shape Track { get; set; }
        TextView SubTitle { get; set; }
        ProgressBar ProgressBar { get; set; }

        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, Android.Views.ViewGroup parent, Context context)
        {
            ScheduleItemCellVM = item.BindingContext as ScheduleItemViewModel;

            RootView = convertView;
            // A recycled view is reused only if it contains itemTitle, which marks it as coming
            // from this layout. Otherwise a new view is inflated and tagged with the layout id.
            if (RootView == null || RootView.FindViewById<TextView>(Resource.Id.itemTitle) == null)
            {
                RootView = (context as Android.App.Activity).LayoutInflater.Inflate(Resource.Layout.ScheduleItemView, null);
                RootView.Tag = Resource.Layout.ScheduleItemView;
            }

            var title = RootView.FindViewById<TextView>(Resource.Id.itemTitle);
            title.Text = ScheduleItemCellVM.Title;

            SubTitle = RootView.FindViewById<TextView>(Resource.Id.itemSubtitle);
            SubTitle.Text = ScheduleItemCellVM.SubTitle;

            var time = RootView.FindViewById<TextView>(Resource.Id.itemTime);
            time.Text = ScheduleItemCellVM.Time;

            var location = RootView.FindViewById<TextView>(Resource.Id.itemLocation);
            // For example, a Location of "Hall B" gives the text " | Hall B".
            location.Text = $" | {ScheduleItemCellVM.Location}";

            LinearLayout trackLayout = RootView.FindViewById<LinearLayout>(Resource.Id.trackLayout);
            // A reused view still carries the circle added on its previous use. Removing that
            // circle by its tag stops circles from piling up in trackLayout.
            var oldView = trackLayout.FindViewWithTag("trackTag");
            if (oldView != null)
            {
                trackLayout.RemoveView(oldView);
            }
            // The circle is sized at 15 density-independent units, so at a density of 2.0 it is 30
            // by 30 pixels.
            var density = context.Resources.DisplayMetrics.Density;
            Track = new Shape(density, context)
            {
                ShapeView = new ShapeView
                {
                    ShapeType = ShapeType.Circle,
                    Color = ScheduleItemCellVM.TrackColor
                },
                Tag = "trackTag",
                Visibility = ScheduleItemCellVM.TrackIcon ? ViewStates.Visible : ViewStates.Gone,
                LayoutParameters = new LinearLayout.LayoutParams((int)(15 * density), (int)(15 * density))
            };
            trackLayout.AddView(Track);

            CircleButton = RootView.FindViewById<ImageButton>(Resource.Id.mainImageButton);

            ProgressBar = RootView.FindViewById<ProgressBar>(Resource.Id.mainProgressBar);

            // This sets the initial button state. SetProgressBarVisibility runs last, so for a
            // session item its CircleButton visibility (visible unless IsWorking) replaces the
            // Gone that SetButtonBackgroundImage sets when there is no icon.
            ButtonBackgroundColorChanged();
            SetButtonBackgroundImage();
			SetProgressBarVisibility ();

			if (SessionCellVM != null) {
				// Clears any listener left from the view's previous use before attaching one tied
				// to the current session view model.
				CircleButton.SetOnClickListener(null);
	            CircleButton.SetOnClickListener(new ScheduleItemCellOnClickListener(SessionCellVM));

	            // Bindings are created only for session items, and their callbacks check
	            // SessionCellVM again before acting.
	            ButtonVisibilityBinding = this.SetBinding(() => SessionCellVM.IsWorking, BindingMode.TwoWay)
	                                                   .WhenSourceChanges(SetProgressBarVisibility);

	            ButtonBackGroundImageBinding = this.SetBinding(() => SessionCellVM.ButtonIconSource, BindingMode.TwoWay)
	                                                        .WhenSourceChanges(SetButtonBackgroundImage);

	            TrackIconVisibilityBinding = this.SetBinding(() => SessionCellVM.TrackIcon, BindingMode.Default)
	                                                      .WhenSourceChanges(SetTrackIconVisibility);

	            SubTitleChangedBinding = this.SetBinding(() => SessionCellVM.SubTitle, BindingMode.Default)
	                          .WhenSourceChanges(SubTitleChanged);

	            ButtonBackgroundColorBinding = this.SetBinding(() => SessionCellVM.IconColor, BindingMode.Default)
	                          .WhenSourceChanges(ButtonBackgroundColorChanged);
			}

            return RootView;
        }

        void CircleButton_Click (object sender, EventArgs e)
        {
            if (SessionCellVM == null)
                return;

            if (sender!=null)
                SessionCellVM.HandleButtonTapCommand();
        }

        void SetProgressBarVisibility()
        {
            if (SessionCellVM == null)
                return;

            ProgressBar.Visibility = SessionCellVM.IsWorking ? ViewStates.Visible : ViewStates.Gone;
            CircleButton.Visibility = !SessionCellVM.IsWorking? ViewStates.Visible : ViewStates.Gone;
        }

        void ButtonBackgroundColorChanged()
        {
            if (SessionCellVM == null)
                return;

            CircleButton.SetBackgroundColor(SessionCellVM.IconColor.ToAndroid());
        }

        void SetTrackIconVisibility()
        {
            if (SessionCellVM == null)
                return;
            // Requests a redraw of the circle before its visibility is toggled.
            Track.Invalidate();
            Track.Visibility = SessionCellVM.TrackIcon ? ViewStates.Visible : ViewStates.Gone;
        }

        void SubTitleChanged()
        {
            if (ScheduleItemCellVM == null)
                return;

            SubTitle.Text = ScheduleItemCellVM.SubTitle;
        }

        void SetButtonBackgroundImage()
        {
            // An icon needs both a name and HasIcon; without either, the button is hidden.
            if (!System.String.IsNullOrEmpty(ScheduleItemCellVM.ButtonIconSource) && ScheduleItemCellVM.HasIcon)
            {
                // The Tag stores the last icon name applied, so an equal name means the drawable
                // is already shown.
                if (CircleButton.Tag != null 
                    && CircleButton.Tag.ToString().Equals(ScheduleItemCellVM.ButtonIconSource))
                        return;

                object value;
                // On a cache miss the drawable is loaded by resource name, and the entry that
                // AddOrUpdate reports as stored for the key becomes value.
                if (!CachedDictionary.NativeUIImages.TryGetValue(ScheduleItemCellVM.ButtonIconSource, out value))
                {
                    var drawable = Xamarin.Forms.Forms.Context.Resources.GetDrawable (ResourceManager.GetDrawableByName (ScheduleItemCellVM.ButtonIconSource));
                    value = CachedDictionary.NativeUIImages.AddOrUpdate(ScheduleItemCellVM.ButtonIconSource, drawable, (key, current) => ResourceManager.GetDrawableByName(ScheduleItemCellVM.ButtonIconSource));
                }

                CircleButton.Tag = ScheduleItemCellVM.ButtonIconSource;
                CircleButton.SetImageDrawable(value as Drawable);
            }
            else
            {
                CircleButton.Visibility = ViewStates.Gone;
            }
        }

        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnCellPropertyChanged(sender, e);
        }
    }

    /// <summary>
    /// A Java click listener that forwards each tap on the button to the session view model's
    /// HandleButtonTapCommand. A new listener is created on each GetCellCore call, so it targets
    /// the model bound at that time.
    /// </summary>
    public class ScheduleItemCellOnClickListener : Java.Lang.Object, View.IOnClickListener
    {
        readonly SessionCellViewModel Model;

        public ScheduleItemCellOnClickListener(SessionCellViewModel model)
        {
            Model = model;
        }

        public void OnClick(View v)
        {
            Model.HandleButtonTapCommand();
        }
    }
}
