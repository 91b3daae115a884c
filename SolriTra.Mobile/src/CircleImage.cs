/*
 * Declares an image type that adds nothing to FastImage beyond calling its constructor.
 */
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
    public class CircleImage : FastImage
    {

        public CircleImage() : base()
        {

        }

    }
}
