namespace Ixranix
{
    public static class PrivetixPlanet
    {
        /// <summary>
        /// Visual Basic's IsNumeric: true when the text converts to a number.
        /// </summary>
        public static bool IsNumeric(string text)
        {
            return Microsoft.VisualBasic.Information.IsNumeric(text);
        }
    }
}
