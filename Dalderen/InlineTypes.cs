/*
 * Two inline kinds backed by int: PureInline is zero, UnionInline one.
 */
namespace Dalderen
{
    public enum InlineTypes : int { PureInline, UnionInline }
}
