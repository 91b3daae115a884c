using System;

using Xamarin.Forms;
namespace SolriTra.Mobile
{
    public partial class CompanyDetailPage : ContentPage
    {
        public CompanyDetailPage(Guid companyid)
        {
            InitializeComponent();
            var viewModel = ViewModelBinder.BindViewModel<CompanyDetailPageViewModel>(this, true, updateAppPropVM: true);
            // Init is called on the bound instance (this page's own, as on the other detail pages),
            // after binding, with the company id.
            viewModel.Init(companyid);
        }
	}
}
