/*
 * Stores a revision number, an optional account id and an array of optional session keys behind
 * getter and setter methods, and fixes the prefix byte at 1 and the suffix byte at 70 for the
 * packet base. ToBytes writes none of these values and returns an empty array.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Protocol.Messages {
    internal class LoginMessage : Protocol.PacketBase {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ushort revision;

        [SpecialName]
        public ushort GetRevision() {
            return revision;
        }

        [SpecialName]
        public void SetRevision(ushort o) {
            this.revision = o;
        }

        /// <summary>
        /// accountId is nullable, so an unset account reads back as null rather than zero, unlike
        /// revision.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ushort? accountId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ushort?[] sessionKeys;

        [SpecialName]
        public override byte PrefixByte() {
            return 1;
        }

        [SpecialName]
        public override byte SuffixByte() {
            return 70;
        }

        [SpecialName]
        public ushort? GetAccountId() {
            return accountId;
        }

        [SpecialName]
        public void SetAccountId(ushort? o) {
            this.accountId = o;
        }

        [SpecialName]
        public ushort?[] GetSessionKeys() {
            return sessionKeys;
        }

        [SpecialName]
        public void SetSessionKeys(ushort?[] o) {
            this.sessionKeys = o;
        }

        /// <summary>
        /// Produces a zero-length array on each call, independent of the stored fields and of the
        /// prefix and suffix bytes.
        /// </summary>
        public override byte[] ToBytes() {
            List<byte> list = new List<byte>();
            return list.ToArray();
        }
    }
}
