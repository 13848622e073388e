/*
 * Immutable record of one placed user-defined section: its type byte, index, address, ROM size and
 * erase space, and whether it needs alignment. It checks whether the placement suits a given erase
 * size and builds a short label from the type and index.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    public class SpiUserDefinedInformation
    {
        internal SpiUserDefinedInformation(byte sectionType, int index, long address, long romSize, long eraseSpace, bool alignment)
        {
            SectionType             = sectionType;
            Index                   = index;
            Address                 = address;
            RomSize                 = romSize;
            EraseSpace              = eraseSpace;
            Alignment               = alignment;
        }

        public byte                 SectionType { get; }

        public int                  Index       { get; }

        public long                 Address     { get; }

        public long                 RomSize     { get; }

        public long                 EraseSpace  { get; }

        public bool                 Alignment   { get; }

        /// <summary>
        /// Sections without alignment always pass. Otherwise the address must be a multiple of
        /// eraseSize, and the erase space must be one too unless this is the last section. For
        /// example, with eraseSize 4096, address 8192 and erase space 6000, the check passes only
        /// for the last section.
        /// </summary>
        public bool                 EraseVerify(int eraseSize, bool lastSection)
        {
            return !Alignment || ((Address % eraseSize) == 0 && (lastSection || ((EraseSpace % eraseSize) == 0)));
        }

        /// <summary>
        /// UDS Label is Section Type and Index with "{sectionType}{Index}".
        /// ex. R001
        /// </summary>
        public string               Label
        {
            get
            {
                // The type-to-prefix map is rebuilt on every read of Label.
                var                 section = new Dictionary<byte, string>()
                {
                    {
                        (byte)UDSType.Reserved, "R"
                    },
                    {
                        (byte)UDSType.CyberonVoiceRecognition, "CVR"
                    },
                    {
                        (byte)UDSType.Record, "Record"
                    },
                    {
                        (byte)UDSType.VoiceTag, "Voice Tag"
                    },
                    {
                        (byte)UDSType.LEDStrip, "LED"
                    },
                    {
                        (byte)UDSType.Storage, "Storage"
                    },
                    {
                        (byte)UDSType.XIP, "A"
                    },
                    {
                        (byte)UDSType.MidiXip, "M"
                    },
                    {
                        (byte)UDSType.Voice, "V"
                    }
                };

                // D3 pads the index to at least three digits: VoiceTag with index 7 gives "Voice
                // Tag007", and an unmapped type with index 12 gives "Unknown012".
                return !section.ContainsKey(SectionType) ? string.Format($"Unknown{Index:D3}") : string.Format($"{section[SectionType]}{Index:D3}");
            }
        }
    }
}
