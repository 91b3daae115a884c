/*
 * Image icon cell whose empty Init override skips IconCell's layout.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class ExhibitorCell : IconImageCell
    {
        public ExhibitorCell()
        {
        }

        protected override void Init()
        {
        }
    }
}
