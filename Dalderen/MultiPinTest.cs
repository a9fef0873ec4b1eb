/*
 * Holds one test's result array with optional limits and units; head starts at 1 and PassFlag at
 * true.
 */
using System;

namespace Dalderen
{
	public class MultiPinTest
	{
		public MultiPinTest()
		{
			this.HEAD_NUM = 1;
			this.PassFlag = true;
		}
		
		public UInt32? TEST_NUM { get; set; }
		public Byte? HEAD_NUM { get; set; }
		public Boolean PassFlag { get; set; }
		
		public Double[] ResultArray { get; set; }
		public String TEST_TXT { get; set; }
		
		public Double? LO_LIMIT { get; set; }
		public Double? HI_LIMIT { get; set; }
		/// <summary>
		/// Left null by the constructor; nothing here keeps its length matched to ResultArray.
		/// </summary>
		public UInt16[] PinIndexArray { get; set; }
		public String UNITS { get; set; }
	}
}
