/*
 * Cell view model that shows a description, shortened when long, and opens the full text in a
 * modal page when the cell is selected. Init keeps the full text and sets the displayed text and
 * the toggle flag. Selecting the cell runs the expand command, which logs a click event and
 * navigates with the full text.
 */
using Albevo;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;

namespace SolriTra.Mobile
{
    public class ExpandDescriptionCellViewModel : BaseDynamicListViewCellViewModel
    {
        private bool toggleButtonVisible;
        private string description;
        private string buttonText;
        private string fullDescription;
        private string shortDescription;
        /// <summary>
        /// Initial button caption, set only in the constructor.
        /// </summary>
        private readonly string more = "...More";

        public ExpandDescriptionCellViewModel(ViewModelCommonServices services) : base(services)
        {
            CellType = CellTypes.Description;
            ButtonText = more;
        }


        public bool ToggleButtonVisible
        {
            get { return toggleButtonVisible; }

            set { Set(() => ToggleButtonVisible, ref toggleButtonVisible, value); }
        }


        public string Description
        {
            get { return description; }

            set { Set(() => Description, ref description, value); }
        }

        public string ButtonText
        {
            get { return buttonText; }

            set { Set(() => ButtonText, ref buttonText, value); }
        }

        public void Init(string description, string callingPage, bool toggleButtonVisible = true)
        {
            ToggleButtonVisible = toggleButtonVisible;

            fullDescription = description;
            // Text over 200 characters is cut to its first 175 plus "...", so a 250-character text
            // shows 178 characters and the toggle. Text of 200 characters or fewer is shown whole
            // and the toggle is hidden. A null description throws here.
            if (description.Length > 200)
            {
                Description = description.Substring(0, 175) + "...";
                ToggleButtonVisible = true;
            }
            else
            {
                Description = description;
                ToggleButtonVisible = false;
            }
        }

        private RelayCommand<object> expandDescriptionCommand;
        public RelayCommand<object> ExpandDescriptionCommand
        {
            get
            {
                return expandDescriptionCommand ?? 
                        (expandDescriptionCommand = new RelayCommand<object> (
                            (obj) =>
                            {
                                LogEvent("Session", EventActions.Click, EventLabels.ExpandSessionDescription);
                                // Passes the stored full text, not the shortened Description.
                                NavigationService.NavigateTo("ExpandedDescriptionModalPage", fullDescription); 
                            }
                       ));
            }
        }

        /// <summary>
        /// Reads always return the expand command, whatever value was given to the setter.
        /// </summary>
        public override RelayCommand<object> ItemSelectedCommand
        {
            get { return ExpandDescriptionCommand; }
        }
    }
}
