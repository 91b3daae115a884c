/*
 * Names three shape kinds; Box, value 0, is what an unset field holds.
 */
using SolriTra.Mobile;

namespace SolriTra.Mobile
{
    public enum ShapeType
    {
        Box,
        Circle,
        CircleIndicator
    }
}
