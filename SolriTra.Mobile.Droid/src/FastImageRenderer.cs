using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SolriTra.Mobile.FastImage), typeof(SolriTra.Mobile.Droid.FastImageRenderer))]
namespace SolriTra.Mobile.Droid
{
    /// <summary>
    /// Draws a FastImage; the element already turns its image name, remote flag and default
    /// resource into Source, which the image renderer shows.
    /// </summary>
    public class FastImageRenderer : ImageRenderer
    {
        public FastImageRenderer()
        {
        }
    }
}
