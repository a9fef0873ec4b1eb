/*
 * Holds one device packet's fields and turns them into a byte array through ToBytes, using write
 * helpers and a length header from Protocol.PacketBase. Callers fill the fields through the
 * Get/Set pairs and then call ToBytes, whose call order fixes the wire layout. The nullable byte
 * fields and battery voltage must be set first, because ToBytes reads them with .Value and a null
 * one throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable


namespace Packets.Device
{
    class DevicePacket : Protocol.PacketBase
    {

        public bool GetIsActive()
        {
            return isActive;
        }

        public void SetIsActive(bool value)
        {
            isActive = value;
        }

        public ushort GetIdentifier()
        {
            return identifier;
        }

        public void SetIdentifier(ushort value)
        {
            identifier = value;
        }

        /// <summary>
        /// Value 15, which ToBytes writes right after the identifier rather than at the very start
        /// of the array.
        /// </summary>
        public override byte PrefixByte()
        {
            return (byte)15;
        }

        /// <summary>
        /// Value 10, written directly after the prefix and ahead of uptime, so the two markers sit
        /// next to each other.
        /// </summary>
        public override byte SuffixByte()
        {
            return (byte)10;
        }

        public uint? GetUptime()
        {
            return uptime;
        }

        public void SetUptime(uint? value)
        {
            uptime = value;
        }

        public byte? GetStatus()
        {
            return status;
        }

        public void SetStatus(byte? value)
        {
            status = value;
        }

        public byte? GetErrorCode()
        {
            return errorCode;
        }

        public void SetErrorCode(byte? value)
        {
            errorCode = value;
        }

        public byte? GetRetryCount()
        {
            return retryCount;
        }

        public void SetRetryCount(byte? value)
        {
            retryCount = value;
        }

        public byte? GetHardwareRevision()
        {
            return hardwareRevision;
        }

        public void SetHardwareRevision(byte? value)
        {
            hardwareRevision = value;
        }

        public float? GetBatteryVoltage()
        {
            return batteryVoltage;
        }

        public void SetBatteryVoltage(float? value)
        {
            batteryVoltage = value;
        }

        public string GetSerialNumber()
        {
            return serialNumber;
        }

        public void SetSerialNumber(string value)
        {
            serialNumber = value;
        }

        public string GetDisplayName()
        {
            return displayName;
        }

        public void SetDisplayName(string value)
        {
            displayName = value;
        }

        /// <summary>
        /// Builds the body in a fixed order: identifier, prefix, suffix, uptime, status, error
        /// code, retry count, hardware revision, battery voltage, serial number, display name, then
        /// the length header. Changing this order changes the layout that readers of the packet
        /// must match.
        /// </summary>
        public override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();
            WriteNullableUInt16(bytes, GetIdentifier());
            bytes.Add(PrefixByte());
            bytes.Add(SuffixByte());
            // Uptime goes to the helper still nullable, so the base class decides how a missing
            // value is written, unlike the four single bytes below.
            WriteNullableUInt32(bytes, GetUptime());
            // Each of these four fields adds exactly one byte; .Value throws if the field was
            // never set, which stops serialization before anything is returned.
            bytes.Add(GetStatus().Value);
            bytes.Add(GetErrorCode().Value);
            bytes.Add(GetRetryCount().Value);
            bytes.Add(GetHardwareRevision().Value);
            // The voltage is unwrapped with .Value before the call, so a null voltage throws here
            // even though the helper accepts a nullable.
            WriteNullableSingle(bytes, GetBatteryVoltage().Value);
            WriteString(bytes, GetSerialNumber());
            WriteString(bytes, GetDisplayName());
            // Called only after every field is appended, so the header is derived from the
            // complete body.
            WriteLengthHeader(bytes);
            return bytes.ToArray();
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool isActive;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ushort identifier;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - UInt32
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        uint? uptime;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Byte
        ///  Elem length - 1
        ///  Repeated - No
        ///<remarks>
        byte? status;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Byte
        ///  Elem length - 1
        ///  Repeated - No
        ///<remarks>
        byte? errorCode;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Byte
        ///  Elem length - 1
        ///  Repeated - No
        ///<remarks>
        byte? retryCount;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Byte
        ///  Elem length - 1
        ///  Repeated - No
        ///<remarks>
        byte? hardwareRevision;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - Single
        ///  Elem length - 4
        ///  Repeated - No
        ///<remarks>
        float? batteryVoltage;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - String
        ///  Elem length - String Null Terminated
        ///  Repeated - No
        ///<remarks>
        string serialNumber;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ///<remarks>
        ///  Elem type - String
        ///  Elem length - String Null Terminated
        ///  Repeated - No
        ///<remarks>
        string displayName;

    }
}
