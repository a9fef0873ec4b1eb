/*
 * Lists three adjacency kinds; Border is zero, so it is the default.
 */
namespace Dalderen
{
    public enum AdjacentTypes { Border, Corner, Both }
}
