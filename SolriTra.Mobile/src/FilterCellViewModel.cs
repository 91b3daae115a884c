/*
 * Wraps one filter Category for a switch cell. It copies the category's name, optional colour dot
 * and on/off state into bindable properties, and keeps the parent category name alongside it.
 */
using System;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class FilterCellViewModel : BaseViewModel
    {
        private string text;
        private bool dotIndicatorVisible;
        private bool isToggled;

        public FilterCellViewModel(Category filterCategory, string parentCategory)
        {
            try
            {
                FilterCategory = filterCategory;
                ParentCategory = parentCategory;
                Text = filterCategory.Name;
                // A blank or missing hex code leaves the dot hidden and DotIndicatorColor at its
                // default value.
                if (!string.IsNullOrWhiteSpace(filterCategory.HexColorCode))
                {
                    DotIndicatorVisible = true;
                    DotIndicatorColor = Xamarin.Forms.Color.FromHex(filterCategory.HexColorCode);
                }
                IsToggled = filterCategory.On;
            }
            catch (Exception ex)
            {
                // A null category fails at the first member access after FilterCategory and
                // ParentCategory are stored, leaving Text, the dot and IsToggled unset.
                HandleException(ex);
            }
        }

        public Category FilterCategory { get; set; }

        /// <summary>
        /// Plain auto-property: changing it after construction raises no change notification.
        /// </summary>
        public Color DotIndicatorColor { get; set; }

        public string ParentCategory { get; set; }

        public string Text
        {
            get { return text; }
            set
            {
                Set(() => Text, ref text, value);
            }
        }

        public bool DotIndicatorVisible
        {
            get { return dotIndicatorVisible; }
            set
            {
                Set(() => DotIndicatorVisible, ref dotIndicatorVisible, value);
            }
        }

        public bool IsToggled
        {
            get { return isToggled; }
            set
            {
                Set(() => IsToggled, ref isToggled, value);
            }
        }
    }
}
