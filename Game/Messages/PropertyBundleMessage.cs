/*
 * Holds a set of optional numeric, array and text properties behind paired getter and setter
 * methods, and turns them into a byte packet through ToBytes. Callers fill the fields with the
 * setters and then call ToBytes. ToBytes reads each value back through its getter in a fixed order
 * and passes it to write helpers inherited from Protocol.PacketBase. The serializer ends by
 * calling WriteLengthHeader on the assembled list.
 */
using System.Collections.Generic;

namespace Game.Messages
{
    internal class PropertyBundleMessage : Protocol.PacketBase
    {
        /// <summary>
        /// The message id is the only non-nullable scalar, and it is the first value written to
        /// every packet.
        /// </summary>
        ushort messageId;
        uint? targetId;
        byte? level;
        byte? mode;
        byte? tier;
        byte? kind;
        ushort? width;
        ushort? height;
        byte?[] samples;
        float?[] weights;
        string title;
        string author;
        byte? channel;
        sbyte? offsetX;
        sbyte? offsetY;
        sbyte? offsetZ;
        float? scale;
        float? rotation;
        float? opacity;
        float? brightness;
        ushort?[] indices;
        string name;
        string label;
        string description;
        string category;
        string note;
        float? weight;
        float? angle;

        public PropertyBundleMessage() { }
        static PropertyBundleMessage() { }


        public ushort MessageId() => messageId;
        public void SetMessageId(ushort o) => messageId = o;
        /// <summary>
        /// PrefixByte and SuffixByte return the same constant, and ToBytes writes the two bytes
        /// back to back right after the message id.
        /// </summary>
        public override byte PrefixByte()
        {
            return 15;
        }
        public override byte SuffixByte()
        {
            return 15;
        }
        public uint? TargetId() => targetId;
        public void SetTargetId(uint? o) => targetId = o;
        public byte? Level() => level;
        public void SetLevel(byte? o) => level = o;
        public byte? Mode() => mode;
        public void SetMode(byte? o) => mode = o;
        public byte? Tier() => tier;
        public void SetTier(byte? o) => tier = o;
        public byte? Kind() => kind;
        public void SetKind(byte? o) => kind = o;
        public ushort? Width() => width;
        public void SetWidth(ushort? o) => width = o;
        public ushort? Height() => height;
        public void SetHeight(ushort? o) => height = o;
        public byte?[] Samples() => samples;
        public void SetSamples(byte?[] o) => samples = o;
        public float?[] Weights() => weights;
        public void SetWeights(float?[] o) => weights = o;
        public string Title() => title;
        public void SetTitle(string o) => title = o;
        public string Author() => author;
        public void SetAuthor(string o) => author = o;
        public byte? Channel() => channel;
        public void SetChannel(byte? o) => channel = o;
        public sbyte? OffsetX() => offsetX;
        public void SetOffsetX(sbyte? o) => offsetX = o;
        public sbyte? OffsetY() => offsetY;
        public void SetOffsetY(sbyte? o) => offsetY = o;
        public sbyte? OffsetZ() => offsetZ;
        public void SetOffsetZ(sbyte? o) => offsetZ = o;
        public float? Scale() => scale;
        public void SetScale(float? o) => scale = o;
        public float? Rotation() => rotation;
        public void SetRotation(float? o) => rotation = o;
        public float? Opacity() => opacity;
        public void SetOpacity(float? o) => opacity = o;
        public float? Brightness() => brightness;
        public void SetBrightness(float? o) => brightness = o;
        public ushort?[] Indices() => indices;
        public void SetIndices(ushort?[] o) => indices = o;
        public string Name() => name;
        public void SetName(string o) => name = o;
        public string Label() => label;
        public void SetLabel(string o) => label = o;
        public string Description() => description;
        public void SetDescription(string o) => description = o;
        public string Category() => category;
        public void SetCategory(string o) => category = o;
        public string Note() => note;
        public void SetNote(string o) => note = o;
        public float? Weight() => weight;
        public void SetWeight(float? o) => weight = o;
        public float? Angle() => angle;
        public void SetAngle(float? o) => angle = o;
        /// <summary>
        /// Every field is read through its getter, so unset values can fail here. Level, Mode, Tier
        /// and Kind are unwrapped with .Value, and the three offsets with a byte cast; either
        /// throws InvalidOperationException on null. Samples, Weights and Indices are dereferenced,
        /// which throws NullReferenceException on a null array.
        /// </summary>
        public override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();
            WriteNullableUInt16(bytes, MessageId());
            bytes.Add(PrefixByte());
            bytes.Add(SuffixByte());
            WriteNullableUInt32(bytes, TargetId());
            bytes.Add(Level().Value);
            bytes.Add(Mode().Value);
            bytes.Add(Tier().Value);
            bytes.Add(Kind().Value);
            WriteNullableUInt16(bytes, Width());
            WriteNullableUInt16(bytes, Height());
            // Samples add only zero bytes, Length / 2 of them plus one more when the length is
            // odd. For 5 samples that is 2 + 1 = 3 bytes, and for 4 samples it is 2 bytes. The
            // sample values themselves are never read.
            for (int x = 0; x < Samples().Length / 2; x++)
            {
                bytes.Add(0x00);
            }
            if (Samples().Length % 2 == 1)
                bytes.Add(0x00);
            // Each weight is written in array order, and no element count comes before them.
            foreach (var d in Weights())
            {
                WriteNullableSingle(bytes, d);
            }
            WriteString(bytes, Title());
            WriteString(bytes, Author());
            WriteNullableByte(bytes, Channel());
            // The cast unwraps the nullable sbyte before WriteNullableByte sees it, so a null
            // offset throws at this point instead of reaching the helper.
            WriteNullableByte(bytes, (byte)OffsetX());
            WriteNullableByte(bytes, (byte)OffsetY());
            WriteNullableByte(bytes, (byte)OffsetZ());
            WriteNullableSingle(bytes, Scale());
            WriteNullableSingle(bytes, Rotation());
            WriteNullableSingle(bytes, Opacity());
            WriteNullableSingle(bytes, Brightness());
            // Indices are written one after another in array order, again with no count before
            // them.
            foreach (var y in Indices())
            {
                WriteNullableUInt16(bytes, y);
            }
            WriteString(bytes, Name());
            WriteString(bytes, Label());
            WriteString(bytes, Description());
            WriteString(bytes, Category());
            WriteString(bytes, Note());
            // The body ends with two zero-valued singles and one zero byte, written whatever the
            // other fields hold.
            WriteNullableSingle(bytes, 0);
            WriteNullableSingle(bytes, 0);
            bytes.Add(0x00);
            // WriteLengthHeader is called only after every body byte has been appended, and its
            // list becomes the returned array.
            WriteLengthHeader(bytes);
            return bytes.ToArray();
        }
    }
}
