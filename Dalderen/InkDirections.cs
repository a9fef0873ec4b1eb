/*
 * Two ink directions backed by int: InkInside is zero, InkOutside one.
 */
namespace Dalderen
{
    public enum InkDirections : int { InkInside, InkOutside }
}
