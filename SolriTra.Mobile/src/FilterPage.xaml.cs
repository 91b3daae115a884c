/*
 * Shows the filter categories of one filter type as a table of switch cells, one section per
 * parent category, and keeps the view model's list of tracked cells in step with the switches.
 * Each time the page appears it resets that list, loads the data through the view model and
 * rebuilds the table, tracking from the start any cells that are already on. While the page is
 * visible it listens for toggle messages. It updates a tracked cell or adds an untracked one to
 * the list, and reports each toggle as an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SolriTra.Mobile.Framework;

using Xamarin.Forms;

using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Ioc;
using Albevo.Mobile.Utility;

namespace SolriTra.Mobile
{
    public partial class FilterPage : ContentPage
    {

		/// <summary>
		/// Only valid once the binder has set BindingContext in the constructor; before that the
		/// cast yields null.
		/// </summary>
		FilterPageViewModel FilterPageViewModel 
		{
			get { return (FilterPageViewModel) BindingContext; }
		}

        public FilterPage(FilterTypes type)
        {
            InitializeComponent();

            ViewModelBinder.BindViewModel<FilterPageViewModel>(this);

            // Must run before the page appears, since the data load in OnAppearing uses this
            // filter type.
            this.FilterPageViewModel.SetFilterType(type);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

			this.FilterPageViewModel.LoadingLabelVisible = true;
			this.FilterPageViewModel.TableVisible = false;

            // Paired with the unregister in OnDisappearing, so the handler only runs while the
            // page is shown.
            Messenger.Default.Register<FilterToggledMessage> (this, HandleFilterToggledMessage);

            // Starts empty on each appearance, is filled with cells that are already on, and grows
            // as untracked cells are toggled.
            this.FilterPageViewModel.FilterCellViewModels = new List<FilterCellViewModel>();

			var filterDictionary = await this.FilterPageViewModel.GetFilterData();

			var parentCategories = filterDictionary.Keys.ToList();

            // The sections of an earlier appearance are replaced, not added to.
            FilterTableView.Root.Clear();

            foreach (var parentCategory in parentCategories) {

                List<Category> categories;

                TableSection section = new TableSection(parentCategory.FilterTitle);
                FilterTableView.Root.Add(section);

                // The key comes from the same dictionary, so the lookup finds a list.
                filterDictionary.TryGetValue(parentCategory, out categories);

                foreach (Category category in categories) {

					var filterSwitchCell = new FilterSwitchCell();
					var filterCellViewModel = new FilterCellViewModel(category, parentCategory.FilterTitle);
					filterSwitchCell.BindingContext = filterCellViewModel;
					if (category.On) {
						FilterPageViewModel.FilterCellViewModels.Add(filterCellViewModel);
					}
					section.Add(filterSwitchCell);
                }
            }

			this.FilterPageViewModel.LoadingLabelVisible = false;
			this.FilterPageViewModel.TableVisible = true;
        }

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			Messenger.Default.Unregister<FilterToggledMessage> (this, HandleFilterToggledMessage);
		}

        public void HandleFilterToggledMessage(FilterToggledMessage message)
        {

			var filterCellViewModel = message.FilterCellViewModel;
			var reportUtility = SimpleIoc.Default.GetInstance<IReportUtility> ();

            if (filterCellViewModel != null) {
                var fvm = FilterPageViewModel.FilterCellViewModels.FirstOrDefault (
                          (FilterCellViewModel cell) => cell == filterCellViewModel);

                if (fvm != null) {
                    fvm.FilterCategory.On = message.Value;
					if (message.Value) {
						reportUtility.Event (fvm.ParentCategory, EventActions.Enabled, EventLabels.FilterClicked, 0, false, false, 0, null);
					} else {
						reportUtility.Event (fvm.ParentCategory, EventActions.Disabled, EventLabels.FilterClicked, 0, false, false, 0, null);
					}
                } else {
                    filterCellViewModel.FilterCategory.On = message.Value;
                    FilterPageViewModel.FilterCellViewModels.Add(filterCellViewModel);
					reportUtility.Event (filterCellViewModel.ParentCategory, EventActions.Enabled, EventLabels.FilterClicked, 0, false, false, 0, null);

                }
            }
        }
    }
}
