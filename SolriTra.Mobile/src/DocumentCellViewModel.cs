/*
 * Icon-cell view model for one document. Init puts the document's name and URL into the inherited
 * title and subtitle, and selecting the cell opens that URL on the device.
 */
using System;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class DocumentCellViewModel : IconCellViewModel
    {
        public DocumentCellViewModel(ViewModelCommonServices services) : base(services)
        {
        }

        public Document Document { get; set; }

        public void Init(Document document)
        {
            this.Document = document;
            this.IconBackgroundColor = Colors.DefaultLinkButton;
            this.Init(document.Name, document.Url, "document_link");
        }

        RelayCommand<object> itemSelectedCommand;
        public override RelayCommand<object> ItemSelectedCommand
        {
            get
            {
                // Built on first read and cached. When it runs, Document.Url must be a non-null
                // absolute URI, or the Uri constructor throws.
                return itemSelectedCommand ?? (itemSelectedCommand = new RelayCommand<object>((obj) =>
                {
                    Device.OpenUri(new Uri(Document.Url));
                }));
            }
        }
    }
}
