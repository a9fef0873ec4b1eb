/*
 * Same first five properties as MultiPinTest without limits, pin indexes or units; ResultArray
 * starts null.
 */
using System;

namespace Dalderen
{
	public class sMultiPinTest
	{
		public sMultiPinTest()
		{
			this.HEAD_NUM = 1;
			this.PassFlag = true;
		}
		
		public UInt32? TEST_NUM { get; set; }
		public Byte? HEAD_NUM { get; set; }
		public Boolean PassFlag { get; set; }
		
		public Double[] ResultArray { get; set; }
		public String TEST_TXT { get; set; }
	}
}
