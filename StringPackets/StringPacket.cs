/*
 * Serializes a packet with a settable id, an optional count and a text label. ToBytes writes the
 * id, prefix and suffix, passes the count and label to the base-class writers, then overwrites the
 * first two bytes with a length.
 */
using System;
using System.Collections.Generic;
using Protocol;

namespace StringPackets {
	using BasePacket=PacketBase;
	
	internal class StringPacket:BasePacket {
		
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		ushort packetId;
		public ushort GetPacketId() { return packetId; }	public void SetPacketId(ushort o) { packetId = o; }
		public override byte PrefixByte() { return 0; }
		public override byte SuffixByte() { return 20; }
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		uint? optionalCount;						public uint? GetOptionalCount() { return optionalCount; }	public void SetOptionalCount(uint? o) { optionalCount = o; }
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		string label;						public string GetLabel() { return label; }	public void SetLabel(string o) { label = o; }
		public override byte[] ToBytes() {
			List<byte> x = new List<byte>();
			byte[] y = BitConverter.GetBytes(GetPacketId());
			foreach (byte z in y) { x.Add(z); }
			x.Add(PrefixByte());
			x.Add(SuffixByte());
			WriteNullableUInt32(x, GetOptionalCount());
			WriteString(x, GetLabel());
			// This overwrites the id bytes; with a null count and label the list holds 9 bytes, so
			// the stored length is 9 minus 4, or 5.
			WriteLengthHeader(x);
			return x.ToArray();
		}
	}
}
