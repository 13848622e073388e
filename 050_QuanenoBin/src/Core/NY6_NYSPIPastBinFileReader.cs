/*
 * Implements the NY6 variant. The sentence table is at offset 0, nibbles 1 to 3 are voice sections
 * with matching NY6 factors, and there are no MIDI types, so the base code never calls
 * GenerateMidiSection. A section's length is not stored: it is found by decoding packed 10-bit
 * codes after a 2-byte speed word until the factor's end code appears.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class NY6_NYSPIPastBinFileReader : Abstract_NYSPIPastBinFileReader
    {
        /// <summary>
        /// 初始化  必須使用
        /// </summary>
        /// <param name="fileName"></param>
        internal NY6_NYSPIPastBinFileReader(string fileName)
            : base(File.OpenRead(fileName))
        {

        }

        internal NY6_NYSPIPastBinFileReader(Stream inStream)
            : base(inStream)
        {

        }

        protected override uint BinFileStartAddress
        {
            get { return 0x0000; }
        }

        protected override byte[] SectionVoiceSectionType
        {
            get { return new byte[] { 1, 2, 3 }; }
        }

        protected override byte[] SectionMidiSectionType
        {
            get { return new byte[] { }; }
        }

        protected override SpiVoiceSection GenerateVoiceSection(uint startAddress, byte factorValue)
        {
            return new SpiVoiceSection
            {
                StartAddress = startAddress,
                Factor = GetFactorTpye(factorValue)
            };
        }

        protected override SpiMidiSection GenerateMidiSection(uint startAddress)
        {
            return null;
        }

        /// <summary>
        /// Unknown nibbles default to factor 1, although only 1 to 3 reach here from the voice
        /// path.
        /// </summary>
        protected override VoiceEncodingFactor GetFactorTpye(byte value)
        {
            switch (value)
            {
                case 1:
                    return VoiceEncodingFactor.Quaneno_NY6_1;
                case 2:
                    return VoiceEncodingFactor.Quaneno_NY6_2;
                case 3:
                    return VoiceEncodingFactor.Quaneno_NY6_3;
            }
            return VoiceEncodingFactor.Quaneno_NY6_1;
        }

        protected override void AdjustmentRomSIze()
        {
            var nowAddress = BinaryReader.BaseStream.Position;
            foreach (var section in VoiceSections)
            {
                var data = new List<byte>();
                BinaryReader.BaseStream.Position = section.StartAddress;

                //play speed
                section.PlaySpeed = BinaryReader.ReadUInt16() == 0 ? 7812 : 15625;

                //結束碼
                ushort endCode;
                // End codes are 10-bit values, except for NY6_2, where only the low 8 bits of each
                // code are compared against 0x88.
                switch (section.Factor)
                {
                    case VoiceEncodingFactor.Quaneno_NY6_2:
                        endCode = 0x88;
                        break;
                    case VoiceEncodingFactor.Quaneno_NY6_3:
                        endCode = 0x210;
                        break;
                    case VoiceEncodingFactor.Quaneno_NY6_1:
                    default:
                        endCode = 0x200;
                        break;
                }

                // Takes even positions 0 to 14 within one cycle. Eight 10-bit codes use 10 bytes
                // per cycle, plus one leading byte for NY6_2 and NY6_3.
                var bitPointIndex = 0;//bit point index
                ushort testCode;
                do
                {
                    if (bitPointIndex == 0)
                    {
                        if (section.Factor == VoiceEncodingFactor.Quaneno_NY6_2 || section.Factor == VoiceEncodingFactor.Quaneno_NY6_3)
                        {
                            data.Add(BinaryReader.ReadByte());
                        }
                    }

                    data.Add(BinaryReader.ReadByte());
                    // On byte boundaries (positions 0 and 8), the code is the new byte shifted
                    // left 2 plus the top 2 bits of the next byte, so two bytes are read.
                    if ((bitPointIndex & 7) == 0)
                    {
                        testCode = (ushort)(data[data.Count - 1] << ((bitPointIndex & 7) + 2));
                        data.Add(BinaryReader.ReadByte());
                        testCode |= (ushort)((data[data.Count - 1] >> 6) & 3);
                        if (section.Factor == VoiceEncodingFactor.Quaneno_NY6_2)
                        {
                            if ((testCode&0xFF) == endCode)
                            {
                                break;
                            }
                            continue;
                        }
                        if (testCode == endCode)
                        {
                            break;
                        }
                        continue;
                    }

                    // Otherwise, with k = position mod 8, the code joins the low 8-k bits of the
                    // previous byte with the top 2+k bits of the new one. For k = 2, the previous
                    // byte's low 6 bits are shifted left 4, and the new byte's top 4 bits are
                    // added.
                    byte bitMask = 0;
                    for (var i = 0; i < 8 - (bitPointIndex & 7); i++)
                    {
                        bitMask |= (byte)(1 << i);
                    }
                    testCode = (ushort)((data[data.Count - 2] & bitMask) << ((bitPointIndex & 7) + 2));
                    bitMask = 0;
                    for (var i = 0; i < 2 + (bitPointIndex & 7); i++)
                    {
                        bitMask |= (byte)(1 << i);
                    }
                    testCode |= (ushort)((data[data.Count - 1] >> (6 - (bitPointIndex & 7))) & bitMask);
                    if (section.Factor == VoiceEncodingFactor.Quaneno_NY6_2)
                    {
                        if ((testCode & 0xFF) == endCode)
                        {
                            break;
                        }
                        continue;
                    }
                    if (testCode == endCode)//判斷結束碼
                    {
                        break;
                    }
                    continue;
                } while ((bitPointIndex += 2) != 16 || (bitPointIndex = 0)==0);

                // Measured from the section start, so it includes the speed word and ends right
                // after the byte holding the end code's last bits.
                section.RomSize = BinaryReader.BaseStream.Position - section.StartAddress;
                section.Data.AddRange(data);
            }

            BinaryReader.BaseStream.Position = nowAddress;
        }
    }
}
