using System;
using System.Collections.Generic;

using Protocol;

namespace CompactRecords
{
    /// <summary>
    /// Record with a prefix of 15 and a suffix of 15, written in the same header order as the
    /// extended record.
    /// </summary>
    class CompactRecord : PacketBase
    {
        /// <summary>
        /// Enabled flag is never written by ToBytes.
        /// </summary>
        private bool isEnabled;
        public bool GetIsEnabled() { return isEnabled; }
        public void SetIsEnabled(bool o) { isEnabled = o; }
        private UInt16 recordId;
        public UInt16 GetRecordId() { return recordId; }
        public void SetRecordId(UInt16 o) { recordId = o; }
        public override byte PrefixByte() { return 15; }
        public override byte SuffixByte() { return 15; }
        private uint? sequenceNumber;
        public uint? GetSequenceNumber() { return sequenceNumber; }
        public void SetSequenceNumber(uint? o) { sequenceNumber = o; }
        private byte? channelMode;
        public byte? GetChannelMode() { return channelMode; }
        public void SetChannelMode(byte? o) { channelMode = o;}
        private byte? channelLevel;
        public byte? GetChannelLevel() { return channelLevel; }
        public void SetChannelLevel(byte? o) { channelLevel = o; }
        private byte? channelGain;
        public byte? GetChannelGain() { return channelGain; }
        public void SetChannelGain(byte? o) { channelGain = o; }
        private byte? channelOffset;
        public byte? GetChannelOffset() { return channelOffset; }
        public void SetChannelOffset(byte? o) { channelOffset = o; }
        private UInt16? firstCount;
        public UInt16? GetFirstCount() { return firstCount; }
        public void SetFirstCount(UInt16? o) { firstCount = o; }
        private UInt16? secondCount;
        public UInt16? GetSecondCount() { return secondCount; }
        public void SetSecondCount(UInt16? o) { secondCount = o; }
        private byte?[] reservedBytes;
        public byte?[] GetReservedBytes() { return reservedBytes; }
        public void SetReservedBytes(byte?[] o) { reservedBytes = o; }
        private float?[] sampleValues;
        public float?[] GetSampleValues() { return sampleValues; }
        public void SetSampleValues(float?[] o) { sampleValues = o; }
        private string title;
        public string GetTitle() { return title; }
        public void SetTitle(string o) { title = o; }
        private string description;
        public string GetDescription() { return description; }
        public void SetDescription(string o) { description = o; }

        /// <summary>
        /// Reserved and sample arrays must be non-null, and the four channel bytes must have
        /// values, or this method throws.
        /// </summary>
        public override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();

            WriteNullableUInt16(bytes, GetRecordId());
            bytes.Add(PrefixByte());
            bytes.Add(SuffixByte());
            WriteNullableUInt32(bytes, GetSequenceNumber());
            bytes.Add((byte)GetChannelMode());
            bytes.Add((byte)GetChannelLevel());
            bytes.Add((byte)GetChannelGain());
            bytes.Add((byte)GetChannelOffset());
            WriteNullableUInt16(bytes, GetFirstCount());
            WriteNullableUInt16(bytes, GetSecondCount());
            // Only the length of the reserved array is used; its contents are ignored and each
            // slot becomes a zero byte. Length 5 gives 2 bytes here and 1 below, 3 in total.
            for (int i = 0; i < GetReservedBytes().Length / 2; i++) { bytes.Add(0); }
            // Adds the odd leftover slot, so the zero count always equals the array length.
            if (GetReservedBytes().Length % 2 == 1) bytes.Add(0);

            // Each sample goes through the nullable single writer, so the byte count per entry
            // depends on that writer.
            foreach(float? value in GetSampleValues())
            {
                WriteNullableSingle(bytes, value);
            }
            WriteString(bytes, GetTitle());
            WriteString(bytes, GetDescription());

            WriteLengthHeader(bytes);

            return bytes.ToArray();
        }
    }
}
