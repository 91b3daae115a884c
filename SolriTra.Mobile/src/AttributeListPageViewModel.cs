/*
 * Backs a page that shows a titled list of text cells and goes back when done. Init must be called
 * to supply the title and items; DataSource stays null until then.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;

namespace SolriTra.Mobile
{
    public class AttributeListPageViewModel : BasePageViewModel
    {
        public AttributeListPageViewModel(ViewModelCommonServices services) : base(services)
        {
        }

        #region RelayCommands

        private RelayCommand doneCommand;

        public RelayCommand DoneCommand
        {
            // Built on first access and reused; running it just calls NavigationService.GoBack.
            get { return doneCommand ?? (doneCommand = new RelayCommand(NavigationService.GoBack)); }
        }

        #endregion

		private ObservableCollection<TextCellViewModel> dataSource;
		public ObservableCollection<TextCellViewModel> DataSource
		{
			get
			{
				return dataSource;
			}

			set
			{
				Set(() => DataSource, ref dataSource, value);
			}
		}

		public void Init(string title, List<TextCellViewModel> attributes)
		{
			Title = title;					
			// The list's items are copied into a new collection, so later changes to the passed
			// list are not shown; a null list makes the constructor throw.
			DataSource = new ObservableCollection<TextCellViewModel>(attributes);
		}
    }
}
