using SolriTra.Mobile.Framework.Core;
using Xamarin.Forms;
using SolriTra.Mobile.Framework.Core.SolriTra.Mobile.Framework.Core;
using SolriTra.Mobile.Framework.Services;

namespace SolriTra.Mobile
{
    public partial class MessagesListCell : ViewCell
    {
        public MessagesListCell()
        {
            // No view model is bound here. Bindings resolve against the list item given as
            // context.
            InitializeComponent();
        }
    }
}
