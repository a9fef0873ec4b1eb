using System;
using System.Collections.Generic;
using System.Text;

namespace Protocol {

    abstract class PacketBase {
        
        public abstract byte PrefixByte();
        public abstract byte SuffixByte();
        public abstract byte[] ToBytes();
        
        ///<summary>Encodes a nullable byte and append to the output message</summary>
        protected void WriteNullableByte(List<byte> o, byte? w) { if (w != null) o.Add(w.Value); else o.Add(0); }

        ///<summary>Encodes a nullable sbyte (signed byte) and append to the output message</summary>
        protected void WriteNullableSByte(List<byte> o, sbyte? w) {
            // A present value is widened to short and writes two bytes, while null writes a single
            // zero byte.
            if (w != null) {
                byte[] z=BitConverter.GetBytes(w.Value);
                foreach(var p in z) {
                    o.Add(p);
                	}
            } else o.Add(0);
        }
        
        ///<summary>Encodes a string and append to the output message</summary>
        protected void WriteString(List<byte> o, String w) {
            // Null and empty text both write a single zero length byte and no characters.
            if (w != null && w!="") {
                // Encoding.Default is the machine's ANSI code page, so the output bytes depend on
                // the host.
                byte[] b = Encoding.Default.GetBytes(w);
                // The prefix is the encoded byte count, and text beyond 255 bytes is cut off so
                // the prefix still fits in one byte.
                int n = Math.Min(b.Length, 255);
                o.Add((byte)n);
                for (int i = 0; i < n; i++) {
                    o.Add(b[i]);  
                }
            }	else {
                o.Add(0);	
            }
        }

        ///<summary>Encodes a nullable char and append to the output message</summary>
        protected void WriteNullableChar(List<byte> o, char? w) { if (w != null) o.Add((byte)w.Value); else o.Add(32); }

        ///<summary>Encodes a nullable ushort and append to the output message</summary>
        protected void WriteNullableUInt16(List<byte> o, ushort? w) { if (w != null) { byte[] y=BitConverter.GetBytes(w.Value); foreach(byte p in y) { o.Add(p); } } else { byte[] y=BitConverter.GetBytes(ushort.MaxValue); foreach(byte p in y) { o.Add(p); } } }
        
        ///<summary>Encodes a nullable short and append to the output message</summary>
        protected void WriteNullableInt16(List<byte> o, short? w) { if (w == null) w = 0; byte[] y = BitConverter.GetBytes(w.Value); foreach(byte p in y) { o.Add(p); } }
        
        ///<summary>Encodes a nullable uint and append to the output message</summary>
        protected void WriteNullableUInt32(List<byte> o, uint? w) { if (w == null) w = 0; byte[] y = BitConverter.GetBytes(w.Value); foreach(byte p in y) { o.Add(p); } }
        
        ///<summary>Encodes a nullable int and append to the output message</summary>
        protected void WriteNullableInt32(List<byte> o, int? w) { if (w == null) w = 0; byte[] y = BitConverter.GetBytes(w.Value); foreach(byte p in y) { o.Add(p); } }
        
        ///<summary>Encodes a nullable float and append to the output message</summary>
        protected void WriteNullableSingle(List<byte> o, float? w) { if (w == null) w = 0; byte[] y = BitConverter.GetBytes(w.Value); foreach(byte p in y) { o.Add(p); } }
        
        ///<summary>Replaces the initial bytes of an already built message with the message length value</summary>
        protected void WriteLengthHeader(List<byte> o) {
            // The length excludes the first four bytes. For example, a count plus the label "abc"
            // gives 12 bytes in all, so the header is 8. Totals above 65539 wrap in the cast.
            ushort len=(ushort)(o.Count-sizeof(uint));
            
            // BitConverter uses the machine's byte order, which is little-endian on typical hosts.
            byte[] a = BitConverter.GetBytes(len);
            // This overwrites whatever already sits in bytes 0 and 1, so it must run after every
            // other write.
            o[0] = a[0];
            o[1] = a[1];
        }
    }
}
