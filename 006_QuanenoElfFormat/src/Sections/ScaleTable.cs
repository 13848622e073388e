/*
 * Holds a table of 16-bit values tagged with an integer scale id. In the written form the 4-byte
 * id comes first, followed by the table. That is why LoadBytes reads the id before the values and
 * Size reports four bytes less than the header size. LoadScale instead takes the id as a separate
 * argument and reads only values.
 */
using System;
using System.IO;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections
{
    public class ScaleTable : Section
    {
        internal ScaleTable(Core.SectionHeader header) : base(header)
        {
        }

        public ScaleTable(SectionName sectionName)
        {
            Name = sectionName.GetDescription();
            Header.Type = ElfSectionType.SHT_QUANENO_SCALE;
        }

        public int ScaleID { get; set; }

        public ushort[] Table { get; set; }

        public void LoadScale(int scaleId, byte[] data)
        {
            ScaleID = scaleId;
            using (MemoryStream ms = new MemoryStream(data))
            {
                BinaryReader br = new BinaryReader(ms);
                // An odd trailing byte is dropped; 7 bytes give 3 entries.
                Table = new ushort[data.Length / 2];
                for (int idx = 0; idx < Table.Length; idx++)
                {
                    Table[idx] = br.ReadUInt16();
                }
            }
        }

        protected override void WriteBytes(BinaryWriter writer)
        {
            writer.Write(ScaleID);
            writer.Write(GetBytes());
        }
        /// <summary>
        /// Writes only the table, two little-endian bytes per value; WriteBytes adds the id in
        /// front.
        /// </summary>
        public override byte[] GetBytes()
        {
            byte[] data = new byte[Table.Length * 2];
            using (BinaryWriter bw = new BinaryWriter(new MemoryStream(data)))
            {
                foreach (var item in Table)
                {
                    bw.Write(item);
                }
            }
            return data;
        }

        public override void LoadBytes(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                BinaryReader br = new BinaryReader(ms);
                ScaleID = br.ReadInt32();

                // The first 4 bytes are the id, so 14 bytes give the id plus 5 values.
                Table = new ushort[(data.Length - 4) / 2];
                for (int idx = 0; idx < Table.Length; idx++)
                {
                    Table[idx] = br.ReadUInt16();
                }
            }
        }

        public override long Size => Header.Size - 4;
    }
}
