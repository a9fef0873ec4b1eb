/*
 * Serializes a packet holding two optional bytes: the packet id, the prefix and suffix bytes, then
 * each value that is set.
 */
using System;
using System.Collections.Generic;
using Protocol;

namespace BytePackets {
	using BasePacket=PacketBase;
		
	internal class NullableBytePacket:BasePacket {
		
		public ushort GetPacketId() { return 2; }
		public override byte PrefixByte() { return 0; }
		public override byte SuffixByte() { return 10; }
		
		
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		byte? firstValue;						public byte? GetFirstValue(){ return firstValue; }	public void SetFirstValue(byte? o){ firstValue = o; }
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		byte? secondValue;						public byte? GetSecondValue(){ return secondValue; }	public void SetSecondValue(byte? o){ secondValue = o; }
		public override byte[] ToBytes() {
			List<byte> x = new List<byte>();
			byte[] y = BitConverter.GetBytes(GetPacketId());
			foreach (byte z in y) { x.Add(z); }
			x.Add(PrefixByte());
			x.Add(SuffixByte());
			
			// A null value adds no byte, unlike WriteNullableByte's zero, so the output is 4 to 6
			// bytes long; if only the second value is set, it lands where the first would be.
			if(GetFirstValue() != null) x.Add(GetFirstValue().Value);
			if(GetSecondValue() != null) x.Add(GetSecondValue().Value);
			return x.ToArray();
		}
	}
}
