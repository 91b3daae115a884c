/*
 * Declares an empty class with a parameterless constructor and no members.
 */
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    public class CachedImageHelper
    {
        public CachedImageHelper()
        {
        }
    }
}
