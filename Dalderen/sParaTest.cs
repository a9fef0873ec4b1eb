/*
 * ParaTest without limits or units: one nullable RESULT and a nullable PassFlag that starts true.
 */
using System;

namespace Dalderen
{
	public class sParaTest
	{
		public sParaTest()
		{
			this.HEAD_NUM = 1;
			this.PassFlag = true;
		}
		
		public UInt32? TEST_NUM { get; set; }
		public Byte? HEAD_NUM { get; set; }
		public Boolean? PassFlag { get; set; }
		public Double? RESULT { get; set; }
		public String TEST_TXT { get; set; }
	}
}
