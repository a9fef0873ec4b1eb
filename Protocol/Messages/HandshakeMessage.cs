/*
 * Holds a message's values in private fields, each reached through a getter and setter pair, and
 * reports a fixed prefix byte of 1 and suffix byte of 0x3F through overrides of the packet base.
 * None of the stored fields take part in ToBytes, which builds an empty list and returns it as a
 * zero-length array. The bytes it produces therefore never depend on anything set through the
 * setters.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Protocol.Messages {
  internal class HandshakeMessage : Protocol.PacketBase {
    /// <summary>
    /// DebuggerBrowsableState.Never hides each backing field from the debugger's variable view, so
    /// values are inspected through the getter methods instead.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ushort protocolVersion;

    public ushort GetProtocolVersion() => this.protocolVersion;
    public void SetProtocolVersion(ushort o) => this.protocolVersion = o;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ushort? sessionId;
    public ushort? GetSessionId() => this.sessionId;
    public void SetSessionId(ushort? o) => this.sessionId = o;

    /// <summary>
    /// The array setters store the caller's array reference as passed, so later changes the caller
    /// makes to that array show through the getter.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ushort?[] channelIds;
    public ushort?[] GetChannelIds() => this.channelIds;
    public void SetChannelIds(ushort?[] o) => this.channelIds = o;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ushort?[] routeIds;
    public ushort?[] GetRouteIds() => this.routeIds;
    public void SetRouteIds(ushort?[] o) => this.routeIds = o;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte?[] flagBytes;
    public byte?[] GetFlagBytes() => this.flagBytes;
    public void SetFlagBytes(byte?[] o) => this.flagBytes = o;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string[] serverNames;
    public string[] GetServerNames() => this.serverNames;
    public void SetServerNames(string[] o) => this.serverNames = o;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string[] clientNames;
    public string[] GetClientNames() => this.clientNames;
    public void SetClientNames(string[] o) => this.clientNames = o;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string[] tags;
    public string[] GetTags() => this.tags;
    public void SetTags(string[] o) => this.tags = o;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string[] labels;
    public string[] GetLabels() => this.labels;
    public void SetLabels(string[] o) => this.labels = o;

    public override byte PrefixByte() => 1; // 1

    public override byte SuffixByte() => 0x3F; // 63

    /// <summary>
    /// Returns a new zero-length array on every call; PrefixByte, SuffixByte and all stored fields
    /// go unread here.
    /// </summary>
    public override byte[] ToBytes() {
      List<byte> list = new List<byte> { };
      return list.ToArray();
    }
  }
}
