/*
 * Carries a sequence number, priority, retry count, timestamp and text payload, and serializes
 * them in ToBytes in a fixed order using the packet base's write helpers. The sequence goes first,
 * then the type bytes 2 and 10, then the two single-byte fields, the timestamp and the payload.
 * Last, WriteLengthHeader runs over the accumulated list. Because priority and retry count are
 * read with .Value, both must be set before ToBytes is called.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Protocol.Messages {
    internal class PingMessage : Protocol.PacketBase {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ushort sequence;

        [SpecialName]
        public ushort GetSequence() {
            return sequence;
        }

        [SpecialName]
        public void SetSequence(ushort o) {
            this.sequence = o;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte? priority;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte? retryCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private uint? timestamp;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string payload;

        [SpecialName]
        public override byte PrefixByte() {
            return 2;
        }

        [SpecialName]
        public override byte SuffixByte() {
            return 10;
        }

        [SpecialName]
        public byte? GetPriority() {
            return priority;
        }

        [SpecialName]
        public void SetPriority(byte? o) {
            this.priority = o;
        }

        [SpecialName]
        public byte? GetRetryCount() {
            return retryCount;
        }

        [SpecialName]
        public void SetRetryCount(byte? o) {
            this.retryCount = o;
        }

        [SpecialName]
        public uint? GetTimestamp() {
            return timestamp;
        }

        [SpecialName]
        public void SetTimestamp(uint? o) {
            this.timestamp = o;
        }

        [SpecialName]
        public string GetPayload() {
            return payload;
        }

        [SpecialName]
        public void SetPayload(string o) {
            this.payload = o;
        }

        public override byte[] ToBytes() {
            List<byte> list = new List<byte>();
            // The non-nullable sequence is wrapped in a nullable so it can go through the same
            // 16-bit writer as nullable values, and it precedes even the prefix and suffix bytes.
            WriteNullableUInt16(list, new ushort?(GetSequence()));
            list.Add(PrefixByte());
            list.Add(SuffixByte());
            // These two are appended as raw bytes rather than through a nullable writer; a null
            // priority or retry count throws InvalidOperationException at .Value.
            list.Add(GetPriority().Value);
            list.Add(GetRetryCount().Value);
            WriteNullableUInt32(list, GetTimestamp());
            WriteString(list, GetPayload());
            // Called only after every field is appended, so whatever it derives from the list
            // covers the whole body.
            WriteLengthHeader(list);
            return list.ToArray();
        }
    }
}
