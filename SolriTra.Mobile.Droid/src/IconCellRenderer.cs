/*
 * Renders an IconCell on Android by inflating the IconView layout and filling it from the cell's
 * IconCellViewModel: a title, an optional subtitle, an optional left image and an optional
 * right-hand detail-disclosure button. GetCellCore stores the view model and the looked-up child
 * views in instance properties. SetupDetailDisclosureButton and SetLeftRailImage then read those
 * properties, so they must run after the assignments in GetCellCore. Images are resolved by
 * drawable name and kept in the shared CachedDictionary.NativeUIImages, and each view's Tag
 * records the last name applied so a matching name skips the reload. Two MvvmLight bindings keep
 * the subtitle's text and visibility in step with later view-model changes.
 */
using System;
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

[assembly: ExportRenderer(typeof(SolriTra.Mobile.IconCell), typeof(SolriTra.Mobile.Droid.IconCellRenderer))]
namespace SolriTra.Mobile.Droid
{
    public class IconCellRenderer : ViewCellRenderer
    {
        /// <summary>
        /// Resolved once from the SimpleIoc container in the constructor; both image helpers here
        /// read and fill its NativeUIImages map.
        /// </summary>
        private readonly CachedDictionary CachedDictionary;

        /// <summary>
        /// Held in fields so the binding objects stay referenced after GetCellCore returns; each
        /// call to GetCellCore replaces them.
        /// </summary>
        GalaSoft.MvvmLight.Helpers.Binding<string, string> SubTitleChangedBinding;
        GalaSoft.MvvmLight.Helpers.Binding<bool, bool> SubTitleVisibilityChangedBinding;

        public IconCellRenderer()
        {
            CachedDictionary = SimpleIoc.Default.GetInstance<CachedDictionary>();
        }

        private IconCellViewModel IconCellVM { get; set; }
        /// <summary>
        /// Null when the bound view model is a plain IconCellViewModel rather than the disclosure
        /// subtype.
        /// </summary>
        private DetailDisclosureCellViewModel DetailDisclosureCellViewModel { get { return IconCellVM as DetailDisclosureCellViewModel; } }

        View RootView { get; set; }
        ImageButton CircleButton { get; set; }
        ImageView LeftRailImage { get; set; }
        TextView SubTitle { get; set; }

        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, Android.Views.ViewGroup parent, Context context)
        {
            IconCellVM = item.BindingContext as IconCellViewModel;

            // A fresh layout is inflated on every call, and convertView is not reused. The context
            // is cast to Activity to reach its LayoutInflater.
            RootView = (context as Android.App.Activity).LayoutInflater.Inflate(Resource.Layout.IconView, null);

            var name = RootView.FindViewById<TextView>(Resource.Id.iconLabel);
            name.Text = IconCellVM.Title;

            SubTitle = RootView.FindViewById<TextView>(Resource.Id.iconSubLabel);
            // The initial subtitle state is applied directly here; the bindings below react only
            // to later changes.
            if (IconCellVM.SubtitleEnabled)
            {
                SubTitle.Visibility = ViewStates.Visible;
                SubTitle.Text = IconCellVM.Subtitle;
            }
            else
            {
                SubTitle.Text = string.Empty;
                SubTitle.Visibility = ViewStates.Gone;
            }

            SubTitleChangedBinding = this.SetBinding(() => IconCellVM.Subtitle, BindingMode.Default)
                          .WhenSourceChanges(SubTitleChanged);

            SubTitleVisibilityChangedBinding = this.SetBinding(() => IconCellVM.SubtitleEnabled, BindingMode.Default)
                                                         .WhenSourceChanges(SubTitleVisibilityChanged);


            LeftRailImage = RootView.FindViewById<ImageView>(Resource.Id.iconImageLeft);

            SetupDetailDisclosureButton();

            IconImageCell iconImageCell = item as IconImageCell;
            if (iconImageCell != null)
            {
                LeftRailImage.Visibility = ViewStates.Visible;
            }
            else
            {
                LeftRailImage.Visibility = ViewStates.Gone;
            }

            // This is a separate check so the image is loaded after the view's visibility is set;
            // a cell that is not an IconImageCell keeps its image view hidden and unfilled.
            if (iconImageCell != null)
            {
                SetLeftRailImage();
            }

            return RootView;
        }

        void SetupDetailDisclosureButton()
        {
            CircleButton = RootView.FindViewById<ImageButton>(Resource.Id.iconImageRight);
            CircleButton.Visibility = IconCellVM.DetailDisclosureEnabled ? ViewStates.Visible : ViewStates.Gone;

            // The command, background color and image are applied only when an image name is set
            // and disclosure is enabled.
            if (!string.IsNullOrEmpty(IconCellVM.DetailDisclosureImage) && IconCellVM.DetailDisclosureEnabled)
            {
                CircleButton.SetCommand("Click", DetailDisclosureCellViewModel.DetailDisclosureTappedCommand);

                CircleButton.SetBackgroundColor(IconCellVM.DetailDisclosureImageBackgroundColor.ToAndroid());

                // Tag holds the image name last applied to this button, so a match means the
                // drawable is already in place.
                if (CircleButton.Tag != null
                    && CircleButton.Tag.ToString().Equals(IconCellVM.DetailDisclosureImage))
                    return;

                object value;
                // On a cache miss the drawable is loaded by resource name and stored under that
                // name. AddOrUpdate returns the entry now held for the key, and that entry becomes
                // value.
                if (!CachedDictionary.NativeUIImages.TryGetValue(IconCellVM.DetailDisclosureImage, out value))
                {
                    var drawable = Xamarin.Forms.Forms.Context.Resources.GetDrawable(ResourceManager.GetDrawableByName(IconCellVM.DetailDisclosureImage));
                    value = CachedDictionary.NativeUIImages.AddOrUpdate(IconCellVM.DetailDisclosureImage, drawable, (key, current) => ResourceManager.GetDrawableByName(IconCellVM.DetailDisclosureImage));
                }

                CircleButton.Tag = IconCellVM.DetailDisclosureImage;
                CircleButton.SetImageDrawable(value as Drawable);
            }
        }

        void SetLeftRailImage()
        {
            // With no icon name, nothing is changed, including the background color.
            if (!string.IsNullOrEmpty(IconCellVM.Icon))
            {
                LeftRailImage.SetBackgroundColor(IconCellVM.IconBackgroundColor.ToAndroid());

                if (LeftRailImage.Tag != null
                    && LeftRailImage.Tag.ToString().Equals(IconCellVM.Icon))
                    return;

                object value;
                if (!CachedDictionary.NativeUIImages.TryGetValue(IconCellVM.Icon, out value))
                {
                    var drawable = Xamarin.Forms.Forms.Context.Resources.GetDrawable(ResourceManager.GetDrawableByName(IconCellVM.Icon));
                    value = CachedDictionary.NativeUIImages.AddOrUpdate(IconCellVM.Icon, drawable, (key, current) => ResourceManager.GetDrawableByName(IconCellVM.Icon));
                }

                LeftRailImage.Tag = IconCellVM.Icon;
                LeftRailImage.SetImageDrawable(value as Drawable);
            }
        }

        void SubTitleChanged()
        {
            // The binding callbacks return early when no view model is held.
            if (IconCellVM == null)
                return;
            
            SubTitle.Text = IconCellVM.Subtitle;
        }

        void SubTitleVisibilityChanged()
        {
            if (IconCellVM == null)
                return;

            SubTitle.Visibility = IconCellVM.SubtitleEnabled ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
