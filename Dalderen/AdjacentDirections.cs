namespace Dalderen
{
    /// <summary>
    /// The side of a die on which a neighbouring map cell lies.
    /// </summary>
    public enum AdjacentDirections { Left, Top, Right, Bottom }
}
