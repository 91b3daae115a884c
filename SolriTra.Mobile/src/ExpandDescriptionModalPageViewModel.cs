/*
 * Backs a modal page that shows a long description as plain text. SetMessage strips HTML tags
 * before storing the text in the bindable Text, and DoneCommand closes the page through
 * NavigationService.GoBack.
 */
using Albevo.Mobile.Domain;
using Albevo.Mobile.Utility;
using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;

namespace SolriTra.Mobile
{
    public class ExpandDescriptionModalPageViewModel : BasePageViewModel
    {
        #region Properties

        private string text;
        public string Text
        {
            get { return text; }
            set
            {
                Set(() => Text, ref text, value);
            }
        }
        #endregion

        #region Commands

        private RelayCommand doneCommand;
        public RelayCommand DoneCommand
        {
            get
            {
                // NavigationService is read once, when the command is first built; the cached
                // command keeps calling GoBack on that same instance.
                return doneCommand ?? (doneCommand = new RelayCommand(NavigationService.GoBack));
            }
        }

        #endregion

        public ExpandDescriptionModalPageViewModel(ViewModelCommonServices services)
            : base(services)
        {

        }

        public void SetMessage(string description)
        {
            Text = SolriTra.Mobile.Framework.StringHelper.StripHTMLTags(description);
        }
    }
}
