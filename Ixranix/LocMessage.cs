using System.Collections.Generic;

namespace Ixranix
{
    /// <summary>
    /// Headings of the Word data report, looked up by resource key. A key that is not listed
    /// gives the key itself.
    /// </summary>
    public static class LocMessage
    {
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            { "DataReport", "Data Report" },
            { "Parameter", "Parameter" },
            { "CapabilityTable", "Capability Table" },
            { "ParetoChart", "Pareto Chart" },
        };

        public static string GetString(string key)
        {
            return Texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}
