/*
 * Holds one bin record as settable properties; the constructor sets all but BIN_NUM, which stays
 * null until a caller assigns it.
 */
using System;

namespace Dalderen
{
	public class Bin
	{
		public Bin()
		{
			this.SITE_NUM = 0;
			this.HEAD_NUM = 1;
			this.BIN_CNT = 0;
			this.BIN_PF = 'F';
			this.BIN_NAM = "";
		}
		
		public Byte? HEAD_NUM { get; set; }
		public Byte? SITE_NUM { get; set; }
		public UInt16? BIN_NUM { get; set; }
		public UInt32? BIN_CNT { get; set; }
		public Char? BIN_PF { get; set; }
		public String BIN_NAM { get; set; }
	}
}
