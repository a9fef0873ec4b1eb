/*
 * Holds a level value, three optional single-byte codes, an array of slot bytes and sixteen
 * strings behind getter and setter methods, and turns them into bytes in ToBytes. Serialization
 * goes through the packet base's write helpers. The level is written first, then the prefix and
 * suffix bytes, the three codes, each slot byte and the sixteen strings in a fixed order. Last,
 * WriteLengthHeader runs over the whole list. The slot array and each of its elements must be
 * non-null when ToBytes runs.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Protocol.Messages {
    internal class PlayerDataMessage : Protocol.PacketBase {
        /// <summary>
        /// Stored as a plain ushort, so an unset level reads back as zero rather than null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ushort playerLevel;

        [SpecialName]
        public ushort GetPlayerLevel() {
            return playerLevel;
        }

        [SpecialName]
        public void SetPlayerLevel(ushort o) {
            this.playerLevel = o;
        }

        /// <summary>
        /// These three codes are nullable and are passed to WriteNullableByte unchanged, so a null
        /// here reaches the helper rather than failing in this class.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte? classCode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte? faction;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte? mood;

        /// <summary>
        /// The setter keeps the caller's array reference, so ToBytes reads whatever that array
        /// holds at the moment it runs.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte?[] equipmentSlots;
        /// <summary>
        /// ToBytes writes these sixteen strings in the same order as they are declared here, from
        /// name through userAgent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string title;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string guild;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string motto;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string homeMap;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string bio;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string greeting;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string contact;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string region;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string country;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string language;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string timezone;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string platform;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string device;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string browser;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string userAgent;

        /// <summary>
        /// Prefix 1 matches the handshake and login messages in these files; only the suffix, 80
        /// here against 0x3F and 70, tells the pairs apart.
        /// </summary>
        [SpecialName]
        public override byte PrefixByte() {
            return 1;
        }

        [SpecialName]
        public override byte SuffixByte() {
            return 80;
        }

        [SpecialName]
        public byte? GetClassCode() {
            return classCode;
        }

        [SpecialName]
        public void SetClassCode(byte? o) {
            this.classCode = o;
        }

        [SpecialName]
        public byte? GetFaction() {
            return faction;
        }

        [SpecialName]
        public void SetFaction(byte? o) {
            this.faction = o;
        }

        [SpecialName]
        public byte? GetMood() {
            return mood;
        }

        [SpecialName]
        public void SetMood(byte? o) {
            this.mood = o;
        }

        [SpecialName]
        public byte?[] GetEquipmentSlots() {
            return equipmentSlots;
        }

        [SpecialName]
        public void SetEquipmentSlots(byte?[] o) {
            this.equipmentSlots = o;
        }

        [SpecialName]
        public string GetName() {
            return name;
        }

        [SpecialName]
        public void SetName(string o) {
            this.name = o;
        }

        [SpecialName]
        public string GetTitle() {
            return title;
        }

        [SpecialName]
        public void SetTitle(string o) {
            this.title = o;
        }

        [SpecialName]
        public string GetGuild() {
            return guild;
        }

        [SpecialName]
        public void SetGuild(string o) {
            this.guild = o;
        }

        [SpecialName]
        public string GetMotto() {
            return motto;
        }

        [SpecialName]
        public void SetMotto(string o) {
            this.motto = o;
        }

        [SpecialName]
        public string GetHomeMap() {
            return homeMap;
        }

        [SpecialName]
        public void SetHomeMap(string o) {
            this.homeMap = o;
        }

        [SpecialName]
        public string GetBio() {
            return bio;
        }

        [SpecialName]
        public void SetBio(string o) {
            this.bio = o;
        }

        [SpecialName]
        public string GetGreeting() {
            return greeting;
        }

        [SpecialName]
        public void SetGreeting(string o) {
            this.greeting = o;
        }

        [SpecialName]
        public string GetContact() {
            return contact;
        }

        [SpecialName]
        public void SetContact(string o) {
            this.contact = o;
        }

        [SpecialName]
        public string GetRegion() {
            return region;
        }

        [SpecialName]
        public void SetRegion(string o) {
            this.region = o;
        }

        [SpecialName]
        public string GetCountry() {
            return country;
        }

        [SpecialName]
        public void SetCountry(string o) {
            this.country = o;
        }

        [SpecialName]
        public string GetLanguage() {
            return language;
        }

        [SpecialName]
        public void SetLanguage(string o) {
            this.language = o;
        }

        [SpecialName]
        public string GetTimezone() {
            return timezone;
        }

        [SpecialName]
        public void SetTimezone(string o) {
            this.timezone = o;
        }

        [SpecialName]
        public string GetPlatform() {
            return platform;
        }

        [SpecialName]
        public void SetPlatform(string o) {
            this.platform = o;
        }

        [SpecialName]
        public string GetDevice() {
            return device;
        }

        [SpecialName]
        public void SetDevice(string o) {
            this.device = o;
        }

        [SpecialName]
        public string GetBrowser() {
            return browser;
        }

        [SpecialName]
        public void SetBrowser(string o) {
            this.browser = o;
        }

        [SpecialName]
        public string GetUserAgent() {
            return userAgent;
        }

        [SpecialName]
        public void SetUserAgent(string o) {
            this.userAgent = o;
        }

        public override byte[] ToBytes() {
            List<byte> list = new List<byte>();
            // The level is wrapped in a nullable so it uses the same 16-bit writer as nullable
            // values, and it comes before even the prefix and suffix bytes.
            WriteNullableUInt16(list, new ushort?(GetPlayerLevel()));
            // Prefix and suffix follow the leading 16-bit value, the same layout PingMessage uses
            // with its sequence number.
            list.Add(PrefixByte());
            list.Add(SuffixByte());
            WriteNullableByte(list, GetClassCode());
            WriteNullableByte(list, GetFaction());
            WriteNullableByte(list, GetMood());
            // A null array throws NullReferenceException at array.Length, and this method appends
            // no element count before the slot bytes.
            byte?[] array = GetEquipmentSlots();
            for (int i = 0; i < array.Length; i++) {
                // .Value throws InvalidOperationException on a null element, and the value is then
                // rewrapped for the nullable writer. For slots {3, 7}, WriteNullableByte is called
                // with 3 and then 7, and an empty array adds nothing.
                byte b = array[i].Value;
                WriteNullableByte(list, new byte?(b));
            }
            // The strings follow the last slot byte with nothing appended in between, each through
            // WriteString, which decides how null or empty text is encoded.
            WriteString(list, GetName());
            WriteString(list, GetTitle());
            WriteString(list, GetGuild());
            WriteString(list, GetMotto());
            WriteString(list, GetHomeMap());
            WriteString(list, GetBio());
            WriteString(list, GetGreeting());
            WriteString(list, GetContact());
            WriteString(list, GetRegion());
            WriteString(list, GetCountry());
            WriteString(list, GetLanguage());
            WriteString(list, GetTimezone());
            WriteString(list, GetPlatform());
            WriteString(list, GetDevice());
            WriteString(list, GetBrowser());
            WriteString(list, GetUserAgent());
            // Called only once the sixteen strings and every earlier field are appended, so it
            // operates on the complete body.
            WriteLengthHeader(list);
            return list.ToArray();
        }
    }
}
