/*
 * Reads and writes a binary list of the ICs and tool functions that NYASM supports. Layout: the
 * 19-byte ASCII marker, one pad byte, a UInt16 format version, a UInt16 record version, an Int32
 * offset, an Int32 situation count and, for record version 1 or later, an Int32 function count.
 * Starting at the offset come the situations, each a length-prefixed mask name plus a support-type
 * byte, followed by one Int32 per function. Write emits format and record version 1, which Load
 * accepts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.Nyasm
{
    public class NyasmSupportIcFile
    {
        private const string magicString = "#NYASM support list";

        public List<ToolFunction> SupportFunction { get; set; }

        public IcSupportSituation[] SupportSituation { get; set; }

        /// <summary>
        /// Returns false when the marker does not match or the format version is above 1. With
        /// record version 0, no function count is read, so SupportFunction ends up empty.
        /// </summary>
        public bool Load(BinaryReader reader)
        {
            byte[] magicStringBytes = new byte[19];
            reader.Read(magicStringBytes, 0, magicStringBytes.Length);

            if (System.Text.Encoding.ASCII.GetString(magicStringBytes) != magicString)
                return false;
            byte pad = reader.ReadByte();
            ushort version = reader.ReadUInt16();

            // 不認識的版本不讀。 
            if (version > 1)
                return false;

            ushort recordVersion = reader.ReadUInt16();

            int supportSituationOffset = reader.ReadInt32();
            int supportSituationCount = reader.ReadInt32();

            int supportFunctionCount = 0;
            if (recordVersion >= 1)
            {
                supportFunctionCount = reader.ReadInt32();
            }

            // The offset is measured from the start of the stream, so the file must begin at
            // position 0 of it.
            reader.BaseStream.Seek(supportSituationOffset, SeekOrigin.Begin);

            List<IcSupportSituation> situation = new List<IcSupportSituation>();

            for (int i = 0; i < supportSituationCount; i++)
            {
                var s = new IcSupportSituation();
                string maskName = reader.ReadString();
                byte supportType = reader.ReadByte();

                s.SupportType = (IcSupportType)supportType;

                MaskRomId id;

                // Mask names that do not parse as a MaskRomId are skipped, so SupportSituation can
                // be shorter than the stored count.
                if (Enum.TryParse(maskName, out id))
                {
                    s.MaskId = id;
                    situation.Add(s);
                }
            }

            SupportSituation = situation.ToArray();

            SupportFunction = new List<ToolFunction>();
            for (int i = 0; i < supportFunctionCount; i++)
            {
                SupportFunction.Add((ToolFunction)reader.ReadInt32());
            }

            return true;
        }

        public void Write(BinaryWriter writer)
        {
            // A null SupportFunction is written as zero functions, but SupportSituation must be
            // set.
            var supportFunction = SupportFunction ?? new List<ToolFunction>();

            int now = 0;

            var buf = Encoding.ASCII.GetBytes(magicString);
            writer.Write(buf);
            now += buf.Length;

            writer.Write((byte)0);
            now += 1;

            writer.Write((ushort)1); // version==1
            now += 2;

            writer.Write((ushort)1); // record version==1
            now += 2;

            // A zero placeholder is written for the offset here and patched once the header length
            // is known.
            long seeking = writer.BaseStream.Position;
            writer.Write((uint)0);
            now += 4;

            writer.Write((uint)SupportSituation.Length);
            now += 4;

            writer.Write((uint)supportFunction.Count);
            now += 4;

            // After the header, now is 19+1+2+2+4+4+4 = 36, so 36 is written over the placeholder
            // and the records start right after the header.
            writer.Seek((int)seeking, SeekOrigin.Begin);
            writer.Write((uint)now);

            writer.Seek(0, SeekOrigin.End);

            foreach (var s in SupportSituation)
            {
                // The enum name is written as a length-prefixed string, which is the form Load
                // reads back with ReadString and Enum.TryParse.
                writer.Write(s.MaskId.ToString());
                writer.Write((byte)s.SupportType);
            }

            foreach (var s in supportFunction)
            {
                writer.Write((Int32)s);
            }
        }
    }
}
