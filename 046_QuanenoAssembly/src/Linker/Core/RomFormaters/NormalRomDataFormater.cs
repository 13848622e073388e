/*
 * Builds the final ROM image from a list of linked memories. Each memory's bytes are written into
 * one stream, with the last memory written without padding. If no scale exists, a default one is
 * inserted, and the stream is aligned before the checksum. A 16-bit checksum is appended if
 * ProgramChecksum is set, and the stream is aligned again. The bytes then pass to the optional
 * modifier, the optional scale checker and the FormatRom hook. Subclasses supply the alignment,
 * scale, checksum-start and ROM-mask rules, while GetData fixes their order and the stream
 * position each one sees.
 */
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Assembly.Linker.Core.RomFormaters {
    internal abstract class NormalRomDataFormater : IRomDataFormater {
        public bool CodeChecksum { get; set; }

        public IRomHighBitScaleChecker ScaleChecker { get; set; }

        public bool ProgramChecksum { get; set; }

        public uint ProgramChecksumValue { get; set; }

        public IRomDataModifier Modifier { get; set; }

        #region IRomDataFormater Members

        public byte[] GetData(IList<IMemory> memorys, ILinkerErrorCollect ec, out int used_rom_size) {
            var stream = new MemoryStream();
            for (int i = 0; i < memorys.Count; i++) {
                byte[] data;
                // Only the last memory is written without its padding, so the image ends at that
                // memory's data. Every earlier memory is written with its padding.
                if (i == memorys.Count - 1) {
                    data = memorys[i].GetBytesNoPadding(ec);
                } else {
                    data = memorys[i].GetBytes(ec);
                }
                stream.Write(data, 0, data.Length);
            }

            // The scale is looked for in the joined bytes before any alignment or checksum is
            // added.
            if (!CheckScaleExists(memorys, stream)) {
                InsertDefaultScale(stream);
            }

            // move to beginning
            stream.Seek(0, SeekOrigin.Begin);
            // append 000b  至 8-n-2048
            AlignmentBeforeChecksum(stream);
            // move to checksum addr
            stream.Seek(ChecksumStartByteAddr(), SeekOrigin.Begin);

            // The stream now sits at ChecksumStartByteAddr, so the checksum covers the words from
            // that byte address to the end of the aligned stream. Words before that address are
            // left out.
            if (ProgramChecksum) {
                AppendQCodeChecksum(stream);
            }

            stream.Seek(0, SeekOrigin.Begin);
            AlignmentAfterChecksum(stream);

            // The whole stream is copied into one array, because the modifier, the checker and
            // FormatRom all work on a byte array.
            var data1 = new byte[stream.Length];
            stream.Seek(0, SeekOrigin.Begin);
            stream.Read(data1, 0, data1.Length);
            stream.Close();

            if (Modifier != null) {
                Modifier.Modify(ref data1);
            }

            if (ScaleChecker != null) {
                // Check returns a bool that is not used here; any failure reaches the caller only
                // as an error added to ec.
                ScaleChecker.Check(ec, data1);
            }
            FormatRom(ref data1);
            // The size is taken after FormatRom, so it counts whatever bytes FormatRom adds or
            // removes.
            used_rom_size = data1.Length;
            return data1;
        }

        protected virtual void FormatRom(ref byte[] data) {
          // nothing
        }
        #endregion

        protected abstract void AlignmentAfterChecksum(MemoryStream stream);
        protected abstract void AlignmentBeforeChecksum(MemoryStream stream);
        protected abstract bool CheckScaleExists(IList<IMemory> memorys, MemoryStream stream);
        protected abstract long ChecksumStartByteAddr();
        protected abstract ushort GetRomMask();
        protected abstract void InsertDefaultScale(MemoryStream stream);

        /// <summary>
        /// Reads 16-bit little-endian words from the current position to the end, masks each with
        /// GetRomMask and adds them into a 32-bit sum. Example: words 0x1234 and 0x00FF with mask
        /// 0x00FF give 0x34 + 0xFF = 0x133.
        /// </summary>
        private void AppendQCodeChecksum(MemoryStream stream) {
            var reader = new BinaryReader(stream);

            uint checksum = 0;
            ushort mask = GetRomMask();

            while (reader.BaseStream.Position < reader.BaseStream.Length) {
                ushort val = reader.ReadUInt16();
                val &= mask;
                checksum += val;
            }
            ProgramChecksumValue = checksum & 0xffff;

            // The low and high bytes of the sum are stored as two words, each with a zero upper
            // byte, so 0x133 is written as 33 00 01 00.
            byte[] data = new byte[4];
            data[0] = (byte) checksum;
            data[1] = 0;
            data[2] = (byte) (checksum >> 8);
            data[3] = 0;

            stream.Seek(0, SeekOrigin.End);
            stream.Write(data, 0, data.Length);
        }
    }
}
