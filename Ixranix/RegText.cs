using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixranix
{
    /// <summary>
    /// Checks on text typed by the user, and the file-name cleaner for chart images.
    /// </summary>
    public static class RegText
    {
        /// <summary>
        /// True for 1 to 9 plain digits: the callers run int.Parse on the text next, so anything
        /// that passes must fit an int. Signs, spaces, decimals and empty text are refused.
        /// </summary>
        public static bool ValidateNumber(string text)
        {
            return text != null && Regex.IsMatch(text, "^[0-9]{1,9}$");
        }

        /// <summary>
        /// True when the text fits an STDF C*n field: at most 255 bytes in the code page the MIR
        /// writer uses, since the length is stored in one byte.
        /// </summary>
        public static bool ValidateChar(string text)
        {
            return text != null && Encoding.Default.GetByteCount(text) <= 255;
        }

        /// <summary>
        /// STDF U*1: empty (the field left blank) or digits from 0 to 255.
        /// </summary>
        public static bool ValidateU1(string text)
        {
            return text == "" || byte.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// STDF U*2: empty or digits from 0 to 65535.
        /// </summary>
        public static bool ValidateU2(string text)
        {
            return text == "" || ushort.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// STDF U*4: empty or digits from 0 to 4294967295.
        /// </summary>
        public static bool ValidateU4(string text)
        {
            return text == "" || uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// Replaces every character Windows forbids in a file name (\ / : * ? " &lt; &gt; | and
        /// control characters) with '_', keeping the length: "A:1" becomes "A_1".
        /// </summary>
        public static string GetValidFileName(string name)
        {
            return Regex.Replace(name, "[\\\\/:*?\"<>|\\x00-\\x1f]", "_");
        }
    }
}
