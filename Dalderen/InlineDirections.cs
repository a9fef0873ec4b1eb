/*
 * Five inline directions; None is zero and the default, then four pairs.
 */
namespace Dalderen
{
    public enum InlineDirections { None, Top_Down, Left_Right, LeftTop_RightBottom, RightTop_LeftBottom }
}
