using System.Collections.Generic;

namespace Garmevio.Models
{
    /// <summary>
    /// One test's limits and per-group statistics, built by Form1 and shown by the chart window.
    /// View_Min and View_Max hold the axis range the user picked there; null means automatic.
    /// </summary>
    public class TestStatisticalClass
    {
        public string TestKey { get; set; }
        public uint TEST_NUM { get; set; }
        public string TEST_NAM { get; set; }
        public string UNIT { get; set; }
        public float? HI_LIMIT { get; set; }
        public float? LO_LIMIT { get; set; }
        public float? View_Max { get; set; }
        public float? View_Min { get; set; }
        public Dictionary<string, StatisticalClass> StatisticalGroups { get; set; }
    }

    /// <summary>
    /// Statistics of one group of a test; a value stays null until it is computed.
    /// </summary>
    public class StatisticalClass
    {
        public uint? Exec { get; set; }
        public uint? Pass { get; set; }
        public float? Min { get; set; }
        public float? Max { get; set; }
        public float? Mean { get; set; }
        public float? Median { get; set; }
        public float? Stdev { get; set; }
        public float? Cpk { get; set; }
    }
}
