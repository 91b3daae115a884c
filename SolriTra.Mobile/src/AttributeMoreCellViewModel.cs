/*
 * Builds the "More..." row shown under the first few values of a category. Init stores the
 * category title and its full value list. When the row is selected, it hands both to a new
 * AttributeListPageViewModel and navigates to the "AttributeListPage" key, so Init must be called
 * before the row can be selected.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;

namespace SolriTra.Mobile
{
    /// <summary>
    /// "More..." row under the first values of a category; selecting it opens the full list.
    /// </summary>
    public class AttributeMoreCellViewModel : TextCellViewModel
    {
        string title;
        List<TextCellViewModel> attributes;
        RelayCommand<object> itemSelectedCommand;

        public AttributeMoreCellViewModel(ViewModelCommonServices services) : base(services)
        {
        }

        public void Init(string title, List<TextCellViewModel> attributes)
        {
            // Calls the base Init with the fixed row text. The category title is kept separately
            // for the list page and is never shown on this row.
            Init("More...");
            this.title = title;
            // Keeps a reference to the caller's list, not a copy, so later changes to that list
            // reach the page opened from this row.
            this.attributes = attributes;
        }

        public override RelayCommand<object> ItemSelectedCommand
        {
            get
            {
                // The command is created on first read and reused afterwards. Each run fetches a
                // view model, fills it with the stored title and values, and then navigates.
                return itemSelectedCommand ?? (itemSelectedCommand = new RelayCommand<object>(obj =>
                {
                    var viewModel = ViewModelBinder.GetViewModel<AttributeListPageViewModel>(true);
                    viewModel.Init(title, attributes);
                    NavigationService.NavigateTo("AttributeListPage", viewModel);
                }));
            }
        }
    }
}
