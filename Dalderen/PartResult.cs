/*
 * Holds one part's outcome: bins, coordinates, test time, pass flag and identifying text.
 */
using System;

namespace Dalderen
{
	public class PartResult
	{
		public PartResult()
		{
			this.HEAD_NUM = 1;
			this.PassFlag = true;
			// Bins start at 999 and both coordinates at -32768, Int16.MinValue, the lowest value
			// Int16 can hold.
			this.HARD_BIN = 999;
			this.SOFT_BIN = 999;
			this.X_COORD = -32768;
			this.Y_COORD = -32768;
			this.TEST_T = 0;
		}
		
		public Byte? HEAD_NUM { get; set; }
		public Boolean? PassFlag { get; set; }
		public UInt16? HARD_BIN { get; set; }
		public UInt16? SOFT_BIN { get; set; }
		
		public Int16? X_COORD { get; set; }
		public Int16? Y_COORD { get; set; }
		
		public UInt32? TEST_T { get; set; }
		public String PART_ID { get; set; }
		public String PART_TXT { get; set; }
	}
}
