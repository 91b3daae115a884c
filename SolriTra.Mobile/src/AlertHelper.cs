using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Developer alerts (debug builds) on the page shown at the time.
    /// </summary>
    public static class AlertHelper
    {
        public static void ShowAlert(string message)
        {
            Device.BeginInvokeOnMainThread(() => Application.Current?.MainPage?.DisplayAlert("Debug", message, "OK"));
        }
    }
}
