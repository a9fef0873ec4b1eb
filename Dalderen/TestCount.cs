/*
 * Holds one test's execution and failure counts for a head and site; counts start at zero.
 */
using System;

namespace Dalderen
{
	public class TestCount
	{
		public TestCount()
		{
			this.HEAD_NUM = 1;
			this.SITE_NUM = 0;
			this.TEST_TYP = 'P';
			this.EXEC_CNT = 0;
			this.FAIL_CNT = 0;
		}
		
		public Byte? HEAD_NUM { get; set; }
		public Byte? SITE_NUM { get; set; }
		public Char? TEST_TYP { get; set; }
		/// <summary>
		/// Only TEST_NUM and the two name strings are left null by the constructor.
		/// </summary>
		public UInt32? TEST_NUM { get; set; }
		public UInt32? EXEC_CNT { get; set; }
		public UInt32? FAIL_CNT { get; set; }
		public String TEST_NAM { get; set; }
		public String SEQ_NAME { get; set; }
	}
}
