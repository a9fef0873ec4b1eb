using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ixranix.Tests
{
    /// <summary>Writes small STDF V4 files (little-endian, CPU_TYPE 2) record by record.</summary>
    class StdfBuilder
    {
        /// <summary>
        /// Holds the whole file; records are appended as End is called.
        /// </summary>
        private readonly MemoryStream file = new MemoryStream();
        /// <summary>
        /// Body of the record being built; Begin must come before any field.
        /// </summary>
        private List<byte> rec;

        private StdfBuilder Begin() { rec = new List<byte>(); return this; }
        private StdfBuilder U1(int v) { rec.Add((byte)v); return this; }
        /// <summary>
        /// BitConverter follows the host's byte order, so the output matches CPU_TYPE 2 only on
        /// little-endian hosts.
        /// </summary>
        private StdfBuilder U2(int v) { rec.AddRange(BitConverter.GetBytes((ushort)v)); return this; }
        private StdfBuilder I2(int v) { rec.AddRange(BitConverter.GetBytes((short)v)); return this; }
        private StdfBuilder U4(uint v) { rec.AddRange(BitConverter.GetBytes(v)); return this; }
        private StdfBuilder R4(float v) { rec.AddRange(BitConverter.GetBytes(v)); return this; }
        private StdfBuilder C1(char v) { rec.Add((byte)v); return this; }
        /// <summary>
        /// One length byte, then one ASCII byte per char; non-ASCII chars become '?', so the count
        /// still matches.
        /// </summary>
        private StdfBuilder Cn(string v) { rec.Add((byte)v.Length); rec.AddRange(Encoding.ASCII.GetBytes(v)); return this; }

        /// <summary>
        /// Header is REC_LEN (body only, not the 4 header bytes), REC_TYP, REC_SUB; e.g. the FAR
        /// body of 2 bytes gives 02 00 00 0A.
        /// </summary>
        private StdfBuilder End(int typ, int sub)
        {
            file.Write(BitConverter.GetBytes((ushort)rec.Count), 0, 2);
            file.WriteByte((byte)typ);
            file.WriteByte((byte)sub);
            file.Write(rec.ToArray(), 0, rec.Count);
            return this;
        }

        /// <summary>
        /// CPU_TYPE 2, STDF_VER 4.
        /// </summary>
        public StdfBuilder Far() => Begin().U1(2).U1(4).End(0, 10);

        public StdfBuilder Mir(string lot, string partType, string job, uint start)
        {
            Begin().U4(start).U4(start).U1(1).C1('P').C1(' ').C1(' ').U2(0).C1(' ')
                .Cn(lot).Cn(partType).Cn("NODE1").Cn("TESTER").Cn(job).Cn("1.0").Cn("SUB1").Cn("OP").Cn("EXEC").Cn("2.0").Cn("CP1").Cn("25");
            // Empty values for the 18 trailing string fields, USER_TXT through SUPR_NAM, so the
            // record is complete.
            for (int i = 0; i < 18; i++) Cn("");
            return End(1, 10);
        }

        public StdfBuilder Wir(string wafer, uint start) => Begin().U1(1).U1(255).U4(start).Cn(wafer).End(2, 10);

        public StdfBuilder Pir(int site) => Begin().U1(1).U1(site).End(5, 10);

        public StdfBuilder Ptr(uint test, int site, float result, string name, float lo, float hi, string units)
            => Begin().U4(test).U1(1).U1(site).U1(result < lo || result > hi ? 0x80 : 0).U1(0).R4(result).Cn(name).Cn("")
                .U1(0).U1(0).U1(0).U1(0).R4(lo).R4(hi).Cn(units).Cn("").Cn("").Cn("").R4(0).R4(0).End(15, 10);

        /// <summary>A PTR that carries no name or limits, as later records of a known test may.</summary>
        public StdfBuilder Ptr(uint test, int site, float result, int flags) => Begin().U4(test).U1(1).U1(site).U1(flags).U1(0).R4(result).End(15, 10);

        public StdfBuilder Pmr(int index, string channel, string physical, string logical)
            => Begin().U2(index).U2(0).Cn(channel).Cn(physical).Cn(logical).U1(1).U1(1).End(1, 60);

        /// <summary>
        /// PART_FLG bit 0x08 marks the part as failed; test time is fixed at 10.
        /// </summary>
        public StdfBuilder Prr(int site, bool pass, int tests, int hbin, int sbin, int x, int y, string partId)
            => Begin().U1(1).U1(site).U1(pass ? 0 : 0x08).U2(tests).U2(hbin).U2(sbin).I2(x).I2(y).U4(10).Cn(partId).Cn("").U1(0).End(5, 20);

        public StdfBuilder Wrr(string wafer, uint finish, uint parts, uint good)
            => Begin().U1(1).U1(255).U4(finish).U4(parts).U4(0).U4(0).U4(good).U4(0).Cn(wafer).Cn("").Cn("").Cn("").Cn("").Cn("").End(2, 20);

        public StdfBuilder Hbr(int site, int bin, uint count, char pf, string name) => Begin().U1(Head(site)).U1(site).U2(bin).U4(count).C1(pf).Cn(name).End(1, 40);

        public StdfBuilder Sbr(int site, int bin, uint count, char pf, string name) => Begin().U1(Head(site)).U1(site).U2(bin).U4(count).C1(pf).Cn(name).End(1, 50);

        public StdfBuilder Pcr(int site, uint parts, uint good) => Begin().U1(Head(site)).U1(site).U4(parts).U4(0).U4(0).U4(good).U4(0).End(1, 30);

        /// <summary>Summary records for site 255 cover all sites: head 255; otherwise head 1.</summary>
        private static int Head(int site) => site == 255 ? 255 : 1;

        public StdfBuilder Mrr(uint finish) => Begin().U4(finish).C1(' ').Cn("").Cn("").End(1, 20);

        public void Save(string path) => File.WriteAllBytes(path, file.ToArray());
    }
}
