using System;
using System.Collections.Generic;

using Protocol;

namespace ExtendedRecords
{
    /// <summary>
    /// Record serialised field by field into a byte list; the field order in ToBytes is the wire
    /// layout, so reordering writes changes the format.
    /// </summary>
    class ExtendedRecord : PacketBase
    {
        private UInt16 recordId;
        public UInt16 GetRecordId() { return recordId; }
        public void SetRecordId(UInt16 o) { recordId = o; }
        public override byte PrefixByte() { return 15; }
        public override byte SuffixByte() { return 10; }
        private uint? sequenceNumber;
        public uint? GetSequenceNumber() { return sequenceNumber; }
        public void SetSequenceNumber(uint? o) { sequenceNumber = o; }
        private byte? channelMode;
        public byte? GetChannelMode() { return channelMode; }
        public void SetChannelMode(byte? o) { channelMode = o; }
        private byte? channelLevel;
        public byte? GetChannelLevel() { return channelLevel; }
        public void SetChannelLevel(byte? o) { channelLevel = o; }
        private byte? channelGain;
        public byte? GetChannelGain() { return channelGain; }
        public void SetChannelGain(byte? o) { channelGain = o; }
        private byte? channelOffset;
        public byte? GetChannelOffset() { return channelOffset; }
        public void SetChannelOffset(byte? o) { channelOffset = o; }
        private float? scale;
        public float? GetScale() { return scale; }
        public void SetScale(float? o) { scale = o; }
        private string title;
        public string GetTitle() { return title; }
        public void SetTitle(string o) { title = o; }
        private string description;
        public string GetDescription() { return description; }
        public void SetDescription(string o) { description = o; }
        private byte? status;
        public byte? GetStatus() { return status; }
        public void SetStatus(byte? o) { status = o; }
        private sbyte? offsetX;
        public sbyte? GetOffsetX() { return offsetX; }
        public void SetOffsetX(sbyte? o) { offsetX = o; }
        private sbyte? offsetY;
        public sbyte? GetOffsetY() { return offsetY; }
        public void SetOffsetY(sbyte? o) { offsetY = o; }
        private sbyte? offsetZ;
        public sbyte? GetOffsetZ() { return offsetZ; }
        public void SetOffsetZ(sbyte? o) { offsetZ = o; }
        private float? minValue;
        public float? GetMinValue() { return minValue; }
        public void SetMinValue(float? o) { minValue = o; }
        private float? maxValue;
        public float? GetMaxValue() { return maxValue; }
        public void SetMaxValue(float? o) { maxValue = o; }
        private string keyName;
        public string GetKeyName() { return keyName; }
        public void SetKeyName(string o) { keyName = o; }
        private string tagName;
        public string GetTagName() { return tagName; }
        public void SetTagName(string o) { tagName = o; }
        private string unitName;
        public string GetUnitName() { return unitName; }
        public void SetUnitName(string o) { unitName = o; }
        private string groupName;
        public string GetGroupName() { return groupName; }
        public void SetGroupName(string o) { groupName = o; }
        private float? lowLimit;
        public float? GetLowLimit() { return lowLimit; }
        public void SetLowLimit(float? o) { lowLimit = o; }
        private float? highLimit;
        public float? GetHighLimit() { return highLimit; }
        public void SetHighLimit(float? o) { highLimit = o; }

        /// <summary>
        /// Throws InvalidOperationException if any channel byte, scale or axis offset is null,
        /// because those values are cast to non-nullable types before writing.
        /// </summary>
        public override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();

            // Record id comes first, ahead of the prefix and suffix bytes, so those markers sit at
            // the third and fourth positions.
            WriteNullableUInt16(bytes, GetRecordId());
            bytes.Add(PrefixByte());
            bytes.Add(SuffixByte());
            WriteNullableUInt32(bytes, GetSequenceNumber());
            bytes.Add((byte)GetChannelMode());
            bytes.Add((byte)GetChannelLevel());
            bytes.Add((byte)GetChannelGain());
            bytes.Add((byte)GetChannelOffset());
            // Scale is cast to float before writing, so a null scale throws here even though a
            // nullable writer is used.
            WriteNullableSingle(bytes, (float)GetScale());
            WriteString(bytes, GetTitle());
            WriteString(bytes, GetDescription());
            WriteNullableByte(bytes, GetStatus());
            // Axis offsets are signed; the cast keeps the bit pattern, so -1 is written as 255.
            WriteNullableByte(bytes, (byte)GetOffsetX());
            WriteNullableByte(bytes, (byte)GetOffsetY());
            WriteNullableByte(bytes, (byte)GetOffsetZ());
            WriteNullableSingle(bytes, GetMinValue());
            WriteNullableSingle(bytes, GetMaxValue());
            WriteString(bytes, GetKeyName());
            WriteString(bytes, GetTagName());
            WriteString(bytes, GetUnitName());
            WriteString(bytes, GetGroupName());
            // Low and high limits are not written; two zero singles take their slots, so setting
            // them has no effect on the output.
            WriteNullableSingle(bytes, 0f);
            WriteNullableSingle(bytes, 0f);
            // Single zero byte written after the limit slots, ahead of the closing step.
            bytes.Add(0);

            // FinalizePacket runs on the full list, so every field must be added before this call.
            WriteLengthHeader(bytes);

            return bytes.ToArray();
        }
    }
}
