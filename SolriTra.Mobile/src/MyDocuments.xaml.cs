using SolriTra.Mobile.Framework;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: XamlResourceId("SolriTra.Mobile.MyDocuments.xaml", "MyDocuments.xaml", typeof(SolriTra.Mobile.MyDocuments))]

namespace SolriTra.Mobile {
    /// <summary>
    /// Page listing the user's documents.
    /// </summary>
    public class MyDocuments : ContentPage {
        /// <summary>
        /// Initializes a new instance of the <see cref="MyDocuments"/> class.
        /// </summary>
        public MyDocuments() {
            InitializeComponent();

            // Runs after the markup has loaded, so the view model is attached to the finished
            // layout.
            this.BindViewModel<MyDocumentsPageViewModel>();
        }

        /// <summary>
        /// Gets or sets the selected cell.
        /// </summary>
        /// <value>The selected cell.</value>
        public DocumentCellViewModel SelectedCell { get; set; }

        /// <summary>
        /// Null when the binding context is unset or holds another type, because the cast uses
        /// "as".
        /// </summary>
        public MyDocumentsPageViewModel MyDocumentsPageViewModel =>
            this.BindingContext as MyDocumentsPageViewModel;

        private void InitializeComponent() {
            this.LoadFromXaml(typeof(MyDocuments));
        }
    }
}
