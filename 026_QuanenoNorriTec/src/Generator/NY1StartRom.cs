/*
 * Builds a 256-byte start table in which each two-byte entry points at the first step of one
 * sentence, using a map of sentence keys to step indexes passed in at construction.
 * GetSentenceOffsets lays out the slot order from the pin option settings and fills empty slots
 * with -1. GetBinaryCode turns each slot into two bytes and pads the rest with 0xFF. The map is
 * only read here, so it must already hold the offsets for the current project when GetBinaryCode
 * is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Generator
{
    public class NY1StartRom : AbstractStartRom
    {
        /// <summary>
        /// Fixed output size: the table is padded with 0xFF up to this many bytes, and nothing is
        /// trimmed if the entries already exceed it.
        /// </summary>
        private const int startRomLength = 256;
        /// <summary>
        /// Together with tableRomBytes this turns a step index into an entry value: (512 + index *
        /// 8) / 8, which equals 64 + index.
        /// </summary>
        private const int startRomAddress = 512;
        private const int tableRomBytes = 8;

        readonly NY1OptionInfo ny1Options;
        private Dictionary<OkyPages, int> okyPages = new Dictionary<OkyPages, int>();
        private readonly Dictionary<string, int> sentenceOffset = new Dictionary<string, int>();

        public NY1StartRom(Dictionary<OkyPages, int> okyPages, Dictionary<string, int> sentenceOffset, NY1OptionInfo ny1Options)
        {
            this.okyPages = okyPages;
            this.sentenceOffset = sentenceOffset;
            this.ny1Options = ny1Options;
        }

        public override bool GetBinaryCode(out List<byte> data, NY1ProjectFile projectFile)
        {
            data = new List<byte>();
            // Without options the slot layout cannot be chosen, so an empty list and false are
            // returned.
            if (ny1Options == null) return false;

            // offset address address to get the sentence
            var offsets = this.GetSentenceOffsets();
            foreach (var offset in offsets)
            {
                if (offset != -1)
                {
                    // Example: a sentence that starts at step 3 gives (512 + 24) / 8 = 67, that is
                    // 0x0043.
                    byte[] offsetBytes = BitConverter.GetBytes(Int16.Parse(((startRomAddress + offset * tableRomBytes) / 8).ToString()));
                    // GetBytes on a UInt16 yields two bytes, so this loop visits index 1 and then
                    // index 0. On a little-endian machine this writes the high byte first, so 67
                    // becomes 0x00, 0x43.
                    for (int i = BitConverter.GetBytes((UInt16)6744).Length - 1; i > -1; i--) data.Add(offsetBytes[i]);
                }
                else
                {
                    // A slot with no sentence (-1) is written as 0xFFFF.
                    data.Add(0xFF);
                    data.Add(0xFF);
                }
            }
            // Records the unpadded entry size in the inherited length field before padding.
            length = data.Count;
            for (int i = 0; i < startRomLength - length; i++) data.Add(0xFF);
            return true;
        }

        /// <summary>
        /// Normal mode builds at least 32 OKY slots followed by at least 32 OKY2 slots. Otherwise
        /// it builds four blocks of at least 16 slots: OKY page 0, OKY page 1, OKY2 page 0 and OKY2
        /// page 1. When those features are on, slots 29-31 (and also 13-15 in the paged layout) are
        /// overwritten with the IO1, IO2 and power-on-play sentences, replacing the OKY entries at
        /// those indexes.
        /// </summary>
        private IEnumerable<int> GetSentenceOffsets()
        {
            var offsets = new List<int>();
            if (ny1Options.Io5.IsNormalMode)
            {
                offsets.AddRange(GetOKYPage0Offset("OKY_Page0"));
                offsets.AddRange(GetOKYPage0Offset("OKY2_Page0"));
                // IO1 as input/ normal mode
                if (ny1Options.Io3.IsInput) offsets[29] = GetOtherOffset("IO1_Page0");
                // IO2 as input/ normal mode
                if (ny1Options.Io4.IsInput) offsets[30] = GetOtherOffset("IO2_Page0");
                // PowerOn Play
                if (ny1Options.EnPowerOnPlay && ny1Options.EnPowerOnForOky1 == false) offsets[31] = GetOtherOffset("POP_Page0");
            }
            else
            {
                offsets.AddRange(GetOKYPage0Offset("OKY_Page0"));
                offsets.AddRange(GetOKYPage0Offset("OKY_Page1"));
                // IO1 as input/ normal mode
                if (ny1Options.Io3.IsInput) offsets[13] = GetOtherOffset("IO1_Page0");
                // IO2 as input/ normal mode
                if (ny1Options.Io4.IsInput) offsets[14] = GetOtherOffset("IO2_Page0");
                // PowerOn Play
                if (ny1Options.EnPowerOnPlay && ny1Options.EnPowerOnForOky1 == false) offsets[15] = GetOtherOffset("POP_Page0");

                offsets.AddRange(GetOKYPage0Offset("OKY2_Page0"));
                offsets.AddRange(GetOKYPage0Offset("OKY2_Page1"));
                // IO1 as input/ normal mode
                if (ny1Options.Io3.IsInput) offsets[29] = GetOtherOffset("IO1_Page1");
                // IO2 as input/ normal mode
                if (ny1Options.Io4.IsInput) offsets[30] = GetOtherOffset("IO2_Page1");
                // PowerOn Play
                if (ny1Options.EnPowerOnPlay && ny1Options.EnPowerOnForOky1 == false) offsets[31] = GetOtherOffset("POP_Page1");
            }
            return offsets;
        }

        /// <summary>
        /// Returns the offset of the first key that starts with the given prefix, or -1 when no key
        /// does. For example, IO1_Page0 matches a key such as IO1_Page0_1.
        /// </summary>
        private int GetOtherOffset(string targetName)
        {
            foreach (var key in sentenceOffset.Keys)
            {
                if (key.StartsWith(targetName)) return sentenceOffset[key];
            }
            return -1;
        }

        /// <summary>
        /// Collects every stored offset whose key starts with the group name, then pads with -1 to
        /// 32 entries in normal mode or 16 otherwise. A group with more matches is returned longer
        /// and pushes the later blocks along. The underscore in OKY_ keeps OKY2 keys from matching.
        /// </summary>
        private IEnumerable<int> GetOKYPage0Offset(string targetName)
        {
            var offsets = new List<int>();
            foreach (string key in sentenceOffset.Keys) if (key.StartsWith(targetName)) offsets.Add(sentenceOffset[key]);
            if (ny1Options.Io5.IsNormalMode)
                for (int i = offsets.Count; i < 32; i++) offsets.Add(-1);
            else
                for (int i = offsets.Count; i < 16; i++) offsets.Add(-1);
            return offsets;
        }
    }
}
