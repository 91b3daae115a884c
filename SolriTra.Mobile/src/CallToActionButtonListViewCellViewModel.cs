/*
 * Holds the bindable state of a call-to-action list cell: title, optional description, a button
 * with its label, visibility, enabled state and color, plus a busy flag. Each property raises
 * change notification through Set, so the bound view updates. Init fills them all in one call and
 * tags the cell as CellTypes.CallToAction.
 */
using Albevo.Mobile.Utility;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class CallToActionButtonListViewCellViewModel : BaseDynamicListViewCellViewModel
    {
        #region Properties

        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                Set(() => Title, ref title, value);
            }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set
            {
                Set(() => Description, ref description, value);
            }
        }

        private string buttonTitle;
        public string ButtonTitle
        {
            get { return buttonTitle; }
            set
            {
                Set(() => ButtonTitle, ref buttonTitle, value);
            }
        }

        private bool isButtonVisible;
        public bool IsButtonVisible
        {
            get { return isButtonVisible; }
            set { Set(() => IsButtonVisible, ref isButtonVisible, value); }
        }

        private bool isDescriptionVisible;
        public bool IsDescriptionVisible
        {
            get { return isDescriptionVisible; }
            set { Set(() => IsDescriptionVisible, ref isDescriptionVisible, value); }
        }

        private bool isEnabled;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set 
            {
                // ButtonColor is derived here rather than set on its own: true gives the accent
                // color, false gives gray. It is assigned before Set and even when the value is
                // unchanged, so it always matches the last value written.
                ButtonColor = value ? Colors.AccentApplicationColor : Color.Gray;
                Set(() => IsEnabled, ref isEnabled, value); 
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { Set(() => IsBusy, ref isBusy, value); }
        }

        private Color buttonColor;
        public Color ButtonColor
        {
            get { return buttonColor; }
            set { Set(() => ButtonColor, ref buttonColor, value); }
        }

        #endregion

        public CallToActionButtonListViewCellViewModel(ViewModelCommonServices services) : base(services)
        {

        }

        public void Init (string titleText, string description, string buttonText, bool buttonVisible, bool buttonEnabled)
        {
            CellType = CellTypes.CallToAction;
            Title = titleText;
            Description = description;
            ButtonTitle = buttonText;
            IsButtonVisible = buttonVisible;
            // Description visibility follows the text, not a parameter. Null, empty or
            // whitespace-only text hides it; e.g. "  " gives false.
            IsDescriptionVisible = !string.IsNullOrWhiteSpace(description);
            // Set last so that ButtonColor is computed during Init. Until IsEnabled is first
            // written, ButtonColor keeps its default.
            IsEnabled = buttonEnabled;
        }
    }
}
