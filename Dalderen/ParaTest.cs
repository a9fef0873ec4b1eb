/*
 * Holds one test's single RESULT with optional limits and units; PassFlag is nullable, so though
 * it starts true, a caller can clear it to null.
 */
using System;

namespace Dalderen
{
	public class ParaTest
	{
		public ParaTest()
		{
			this.HEAD_NUM = 1;
			this.PassFlag = true;
		}
		
		public UInt32? TEST_NUM { get; set; }
		public Byte? HEAD_NUM { get; set; }
		public Boolean? PassFlag { get; set; }
		public Double? RESULT { get; set; }
		public String TEST_TXT { get; set; }
		
		public Double? LO_LIMIT { get; set; }
		public Double? HI_LIMIT { get; set; }
		public String UNITS { get; set; }
	}
}
