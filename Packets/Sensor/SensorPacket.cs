using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
#pragma warning disable


namespace Packets.Sensor
{
    /// <summary>
    /// Sensor configuration message with prefix byte 10 and suffix byte 30. Only the fields written
    /// in ToBytes reach the byte array; the others stay in memory.
    /// </summary>
    class SensorPacket : Protocol.PacketBase
    {

        public ushort GetIdentifier()
        {
            return identifier;
        }

        public void SetIdentifier(ushort value)
        {
            identifier = value;
        }

        public override byte PrefixByte()
        {
            return (byte)10;
        }

        public override byte SuffixByte()
        {
            return (byte)30;
        }

        public byte? GetChannel()
        {
            return channel;
        }

        public void SetChannel(byte? value)
        {
            channel = value;
        }

        public byte? GetGain()
        {
            return gain;
        }

        public void SetGain(byte? value)
        {
            gain = value;
        }

        public char? GetUnit()
        {
            return unit;
        }

        public void SetUnit(char? value)
        {
            unit = value;
        }

        public uint? GetMinValue()
        {
            return minValue;
        }

        public void SetMinValue(uint? value)
        {
            minValue = value;
        }

        public uint? GetMaxValue()
        {
            return maxValue;
        }

        public void SetMaxValue(uint? value)
        {
            maxValue = value;
        }

        public uint? GetOffset()
        {
            return offset;
        }

        public void SetOffset(uint? value)
        {
            offset = value;
        }

        public uint? GetInterval()
        {
            return interval;
        }

        public void SetInterval(uint? value)
        {
            interval = value;
        }

        public string GetLabel()
        {
            return label;
        }

        public void SetLabel(string value)
        {
            label = value;
        }

        public string GetLocation()
        {
            return location;
        }

        public void SetLocation(string value)
        {
            location = value;
        }

        public string GetModel()
        {
            return model;
        }

        public void SetModel(string value)
        {
            model = value;
        }

        public byte? GetMode()
        {
            return mode;
        }

        public void SetMode(byte? value)
        {
            mode = value;
        }

        public float? GetScale()
        {
            return scale;
        }

        public void SetScale(float? value)
        {
            scale = value;
        }

        public float? GetThreshold()
        {
            return threshold;
        }

        public void SetThreshold(float? value)
        {
            threshold = value;
        }

        public float? GetLowAlarm()
        {
            return lowAlarm;
        }

        public void SetLowAlarm(float? value)
        {
            lowAlarm = value;
        }

        public float? GetHighAlarm()
        {
            return highAlarm;
        }

        public void SetHighAlarm(float? value)
        {
            highAlarm = value;
        }

        public float? GetCalibrationOffset()
        {
            return calibrationOffset;
        }

        public void SetCalibrationOffset(float? value)
        {
            calibrationOffset = value;
        }

        /// <summary>
        /// The order is identifier, prefix byte, suffix byte, channel, gain, unit, four 32-bit
        /// values, then label, location and model. A receiver depends on these positions, so a
        /// change here must be matched on the reading side.
        /// </summary>
        public override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();
            // BitConverter.GetBytes yields the two identifier bytes in the byte order of the
            // running machine. On a little-endian machine, identifier 0x1234 is written as 0x34
            // then 0x12.
            byte[] identifierBytes = BitConverter.GetBytes(GetIdentifier());
            foreach (byte b in identifierBytes)
            {
                bytes.Add(b);
            }
            bytes.Add(PrefixByte());
            bytes.Add(SuffixByte());
            // Channel and gain are unwrapped with .Value, so both must be set before calling. A
            // null one throws InvalidOperationException.
            bytes.Add(GetChannel().Value);
            bytes.Add(GetGain().Value);
            // The unit and the four 32-bit values are passed as nullables. An unset one therefore
            // does not throw at this step.
            WriteNullableChar(bytes, GetUnit());
            WriteNullableUInt32(bytes, GetMinValue());
            WriteNullableUInt32(bytes, GetMaxValue());
            WriteNullableUInt32(bytes, GetOffset());
            WriteNullableUInt32(bytes, GetInterval());
            WriteString(bytes, GetLabel());
            WriteString(bytes, GetLocation());
            WriteString(bytes, GetModel());
            // Called once all fields are in the list. Bytes added after it would not be covered by
            // it.
            WriteLengthHeader(bytes);
            return bytes.ToArray();
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - UInt16
        ///  Elem length - 2
        ///  Repeated - No
        ///<remarks>
        ushort identifier;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Byte
        ///  Elem length - 1
        ///  Repeated - No
        ///<remarks>
        byte? channel;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Byte
        ///  Elem length - 1
        ///  Repeated - No
        ///<remarks>
        byte? gain;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Char
        ///  Elem length - 1
        ///  Repeated - No
        ///<remarks>
        char? unit;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - UInt32
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        uint? minValue;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - UInt32
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        uint? maxValue;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - UInt32
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        uint? offset;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Uint32
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        uint? interval;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - String
        ///  Elem length - String Null Terminated
        ///  Repeated - No
        ///<remarks>
        string label;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - String
        ///  Elem length - String Null Terminated
        ///  Repeated - No
        ///<remarks>
        string location;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - String
        ///  Elem length - String Null Terminated
        ///  Repeated - No
        ///<remarks>
        string model;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Byte
        ///  Elem length - 1
        ///  Repeated - No
        ///<remarks>
        byte? mode;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Single
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        float? scale;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Single
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        float? threshold;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Single
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        float? lowAlarm;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Single
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        float? highAlarm;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Single
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        float? calibrationOffset;

    }
}
