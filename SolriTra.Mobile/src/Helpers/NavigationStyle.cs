/*
 * Names four navigation styles; NavigationPage, value 0, is what an unset field holds.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile.Helpers
{
    public enum NavigationStyle
    {
        NavigationPage,
        MasterDetailPage,
        NewRoot,
        Modal
    }
}
