using System;

using Xamarin.Forms;
namespace SolriTra.Mobile
{
    public partial class CompanyDetailPage : ContentPage
    {
        public CompanyDetailPage(Guid companyid)
        {
            InitializeComponent();
            var viewModel = ViewModelBinder.BindViewModel<CompanyDetailPageViewModel>(this, updateAppPropVM: true);
            // Init is called on the bound instance, after binding, with the company id.
            viewModel.Init(companyid);
        }
	}
}
