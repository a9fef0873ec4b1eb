using System.Linq;

namespace Ixranix
{
    #region
    public class Characia
    {
        public string ShiftStringForward(string s)
        {
            char[] c = s.ToArray();
            for (int j = 0; j < c.Length; j++)
            {
                char c3 = c[j];
                // The byte cast drops the high 8 bits before adding one, so 'a' (97) becomes 'b'
                // (98). A char of 255 becomes 256 rather than wrapping to 0.
                c[j] = (char)((byte)c3 + 1);
            }
            return new string(c);
        }
    }
    #endregion
}
