namespace Ixranix
{
    /// <summary>
    /// Where SumGen pads a text to its field width: Front pads on the left, Back on the right.
    /// </summary>
    public enum TextAlignment { Front, Back }
}
