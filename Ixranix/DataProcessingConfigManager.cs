/*
 * Plain settings objects with their defaults and no logic of their own. InputItem names a source
 * field and carries flags and parameters for optional split, substring and padding steps.
 * DataOperation groups an ordered list of InputItem under a target field, a key name and a program
 * name.
 */
using System.Collections.Generic;

namespace Ixranix
{
    public class InputItem
    {
        public InputItem()
        {
            SourceField = "";
            ASCII = false;
            //Core
            ApplySplit = false;
            // By default the separator is a comma and piece index 0 is chosen, but ApplySplit
            // starts false, so these values only matter once it is switched on.
            Splitter = ",";
            SplitIndex = 0;
            //Appendix
            ApplySubStr = false;
            SubStrStart = 0;
            // With ApplySubStr off by default, start 0 and length 0 are placeholders.
            SubStrLength = 0;
            ApplyPadding = false;
            // Default padding is on the left with '0' and a count of 2, and it stays inactive
            // until ApplyPadding is set.
            PaddingLeft = true;
            PaddingChar = '0';
            PaddingCount = 2;
        }
        public string SourceField { get; set; }
        public bool ASCII { get; set; }
        //Core
        public bool ApplySplit { get; set; }
        public string Splitter { get; set; }
        public int SplitIndex { get; set; }
        //Appendix
        public bool ApplySubStr { get; set; }
        public int SubStrStart { get; set; }
        public int SubStrLength { get; set; }
        public bool ApplyPadding { get; set; }
        public char PaddingChar { get; set; }
        public int PaddingCount { get; set; }
        public bool PaddingLeft { get; set; }
    }

    public class DataOperation
    {
        public DataOperation()
        {
            TargetField = "";
            KeyName = "";
            ProgramName = "";
            // The list starts empty rather than null, so callers can add items to a new operation
            // directly.
            InputItems = new List<InputItem>();
        }
        public string TargetField { get; set; }
        public string KeyName { get; set; }
        public string ProgramName { get; set; }
        public List<InputItem> InputItems { get; set; }
    }
}
