/*
 * Holds a telemetry packet's readings and two strings and serializes them into a byte array
 * through ToBytes, using helpers and a length header from Protocol.PacketBase. Fields are filled
 * through the Get/Set pairs, then ToBytes is called; it reads every numeric field except the
 * identifier and timestamp with .Value, so each of those must be set or serialization throws
 * InvalidOperationException. The order of calls in ToBytes fixes the wire layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable


namespace Packets.Telemetry
{
    class TelemetryPacket : Protocol.PacketBase
    {

        public ushort GetIdentifier()
        {
            return identifier;
        }

        public void SetIdentifier(ushort value)
        {
            identifier = value;
        }

        /// <summary>
        /// Value 5, placed by ToBytes directly after the identifier and immediately before the
        /// suffix value 20.
        /// </summary>
        public override byte PrefixByte()
        {
            return (byte)5;
        }

        public override byte SuffixByte()
        {
            return (byte)20;
        }

        public byte? GetBatteryLevel()
        {
            return batteryLevel;
        }

        public void SetBatteryLevel(byte? value)
        {
            batteryLevel = value;
        }

        public byte? GetSignalStrength()
        {
            return signalStrength;
        }

        public void SetSignalStrength(byte? value)
        {
            signalStrength = value;
        }

        public byte? GetTemperature()
        {
            return temperature;
        }

        public void SetTemperature(byte? value)
        {
            temperature = value;
        }

        public ushort? GetVoltage()
        {
            return voltage;
        }

        public void SetVoltage(ushort? value)
        {
            voltage = value;
        }

        public ushort? GetCurrent()
        {
            return current;
        }

        public void SetCurrent(ushort? value)
        {
            current = value;
        }

        public ushort? GetPressure()
        {
            return pressure;
        }

        public void SetPressure(ushort? value)
        {
            pressure = value;
        }

        public short? GetLatitude()
        {
            return latitude;
        }

        public void SetLatitude(short? value)
        {
            latitude = value;
        }

        public short? GetLongitude()
        {
            return longitude;
        }

        public void SetLongitude(short? value)
        {
            longitude = value;
        }

        public uint? GetTimestamp()
        {
            return timestamp;
        }

        public void SetTimestamp(uint? value)
        {
            timestamp = value;
        }

        public string GetDeviceName()
        {
            return deviceName;
        }

        public void SetDeviceName(string value)
        {
            deviceName = value;
        }

        public string GetFirmwareVersion()
        {
            return firmwareVersion;
        }

        public void SetFirmwareVersion(string value)
        {
            firmwareVersion = value;
        }

        /// <summary>
        /// Returns the stored array reference itself, so changes to the returned array show up in
        /// this packet.
        /// </summary>
        public byte[] GetPayload()
        {
            return payload;
        }

        public void SetPayload(byte[] value)
        {
            payload = value;
        }

        /// <summary>
        /// Produces: identifier, prefix 5, suffix 20, battery level, signal strength, temperature
        /// (one byte each), voltage, current, pressure, latitude, longitude, timestamp, device
        /// name, firmware version, a single zero byte, then the length header. Readers must take
        /// fields in exactly this order.
        /// </summary>
        public override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();
            WriteNullableUInt16(bytes, GetIdentifier());
            bytes.Add(PrefixByte());
            bytes.Add(SuffixByte());
            // These three readings are appended as raw single bytes; a null one throws at .Value
            // before any later field is written.
            bytes.Add(GetBatteryLevel().Value);
            bytes.Add(GetSignalStrength().Value);
            bytes.Add(GetTemperature().Value);
            // Voltage, current and pressure are unwrapped before the call, so the
            // nullable-accepting helper never receives null from them; a missing value throws here
            // instead.
            WriteNullableUInt16(bytes, GetVoltage().Value);
            WriteNullableUInt16(bytes, GetCurrent().Value);
            WriteNullableUInt16(bytes, GetPressure().Value);
            // Latitude and longitude go through the Int16 helper rather than the UInt16 one above,
            // matching their short type, and are unwrapped the same way.
            WriteNullableInt16(bytes, GetLatitude().Value);
            WriteNullableInt16(bytes, GetLongitude().Value);
            // Only the timestamp is passed still nullable, so its null case is handled by the base
            // helper instead of throwing here.
            WriteNullableUInt32(bytes, GetTimestamp());
            WriteString(bytes, GetDeviceName());
            WriteString(bytes, GetFirmwareVersion());
            // A single zero byte follows the firmware version string and comes before the length
            // header, as part of the fixed layout.
            bytes.Add((byte)0);
            // Runs last so the header covers every appended byte, including the trailing zero.
            WriteLengthHeader(bytes);
            return bytes.ToArray();
        }

        /// <summary>
        /// A plain ushort, so it always holds a value and can never cause a .Value exception in
        /// ToBytes.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ushort identifier;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        byte? batteryLevel;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Byte
        ///  Elem length - 1
        ///  Repeated - No
        ///<remarks>
        byte? signalStrength;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Byte
        ///  Elem length - 1
        ///  Repeated - No
        ///<remarks>
        byte? temperature;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - UInt16
        ///  Elem length - 2
        ///  Repeated - No
        ///<remarks>
        ushort? voltage;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - UInt16
        ///  Elem length - 2
        ///  Repeated - No
        ///<remarks>
        ushort? current;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - UInt16
        ///  Elem length - 2
        ///  Repeated - No
        ///<remarks>
        ushort? pressure;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Int16
        ///  Elem length - 2
        ///  Repeated - No
        ///<remarks>
        short? latitude;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Int16
        ///  Elem length - 2
        ///  Repeated - No
        ///<remarks>
        short? longitude;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - UInt32
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        uint? timestamp;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - String
        ///  Elem length - String Null Terminated
        ///  Repeated - No
        ///<remarks>
        string deviceName;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - String
        ///  Elem length - String Null Terminated
        ///  Repeated - No
        ///<remarks>
        string firmwareVersion;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - byte[]
        ///  Elem length - Rest of Packet
        ///  Repeated - No
        ///<remarks>
        byte[] payload;

    }
}
