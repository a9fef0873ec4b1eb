/*
 * Carries one test's number, head and text fields; PassFlag starts true and, unlike the nullable
 * fields, can never be null.
 */
using System;

namespace Dalderen
{
	public class FuncTest
	{
		public FuncTest()
		{
			this.HEAD_NUM = 1;
			this.PassFlag = true;
		}
		
		public UInt32? TEST_NUM { get; set; }
		public Byte? HEAD_NUM { get; set; }
		public Boolean PassFlag { get; set; }
		public String VECT_NAM { get; set; }
		public String TIME_SET { get; set; }
		public String TEST_TXT { get; set; }
	}
}
