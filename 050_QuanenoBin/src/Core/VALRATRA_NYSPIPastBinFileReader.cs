/*
 * Implements the VALRATRA variant. The sentence table is at offset 0, nibbles 1 to 3 map to three
 * VALRATRA factors, and there are no MIDI types. Each voice section starts with a speed byte, and
 * its data is then scanned until the factor's terminator. For factor 1 the terminator is a 0xFF
 * byte; for factor 2 it is a 12-bit sample equal to 0xFFF; for factor 3 it is a 25-byte block
 * whose last byte is 0x80.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class VALRATRA_NYSPIPastBinFileReader : Abstract_NYSPIPastBinFileReader
    {
        /// <summary>
        /// 初始化  必須使用
        /// </summary>
        /// <param name="fileName"></param>
        internal VALRATRA_NYSPIPastBinFileReader(string fileName)
            : base(File.OpenRead(fileName))
        {

        }

        internal VALRATRA_NYSPIPastBinFileReader(Stream inStream)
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

        protected override VoiceEncodingFactor GetFactorTpye(byte value)
        {
            switch (value)
            {
                case 1:
                    return VoiceEncodingFactor.Quaneno_VALRATRA_1;
                case 2:
                    return VoiceEncodingFactor.Quaneno_VALRATRA_2;
                case 3:
                    return VoiceEncodingFactor.Quaneno_VALRATRA_3;
            }
            return VoiceEncodingFactor.Quaneno_VALRATRA_1;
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

        protected override void AdjustmentRomSIze()
        {
            var nowAddress = BinaryReader.BaseStream.Position;

            // Replaced for each section by the terminator that matches that section's factor.
            var endCode = new List<byte>();
            foreach (var section in VoiceSections)
            {
                var data = new List<byte>();
                BinaryReader.BaseStream.Position = section.StartAddress;

                //play speed
                section.PlaySpeed = BinaryReader.ReadByte() == 0 ? 7812 : 15625;

                byte[] pcm12TestCode = null;
                switch (section.Factor)
                {
                    case VoiceEncodingFactor.Quaneno_VALRATRA_1:
                        endCode = new[] { (byte)255 }.AsEnumerable().ToList();
                        break;
                    case VoiceEncodingFactor.Quaneno_VALRATRA_2:
                        endCode = new[] { (byte)15, (byte)255 }.AsEnumerable().ToList();
                        break;
                    case VoiceEncodingFactor.Quaneno_VALRATRA_3:
                        endCode = new[] { (byte)128 }.AsEnumerable().ToList();
                        // Factor 3 keeps one extra byte before its 25-byte blocks.
                        data.Add(BinaryReader.ReadByte());
                        break;
                }

                var even = false;
                pcm12TestCode = new byte[2];
                // Inside the switch, continue restarts this loop to read more data. break only
                // leaves the switch, reaching the outer break that ends the scan.
                while (true)
                {
                    switch (section.Factor)
                    {
                        case VoiceEncodingFactor.Quaneno_VALRATRA_1:
                            {
                                data.Add(BinaryReader.ReadByte());
                                if (data.Count < endCode.Count)
                                {
                                    continue;
                                }
                                if (endCode.Where((endByte, index) => endByte != data[data.Count - endCode.Count + index]).Any())
                                {
                                    continue;
                                }
                            }
                            break;
                        case VoiceEncodingFactor.Quaneno_VALRATRA_2:
                            {
                                // Two 12-bit samples are packed into three bytes, read alternately
                                // as two bytes and then one. For bytes AB CD EF, the first pass
                                // gives 0xA and 0xBC (sample 0xABC), and the second gives 0xD and
                                // 0xEF (sample 0xDEF).
                                if (!even)//奇數
                                {
                                    data.AddRange(BinaryReader.ReadBytes(2));
                                    pcm12TestCode[0] = (byte)((data[data.Count - 2] >> 4) & 15);
                                    pcm12TestCode[1] = (byte)(((data[data.Count - 2] << 4) & 240) | ((data[data.Count - 1] >> 4) & 15));
                                    even = true;
                                }
                                else//偶數
                                {
                                    data.Add(BinaryReader.ReadByte());
                                    pcm12TestCode[0] = (byte)(data[data.Count - 2] & 15);
                                    pcm12TestCode[1] = data[data.Count - 1];
                                    even = false;
                                }
                                // pcm12TestCode always holds two bytes, enough for the two-byte
                                // terminator, so this check never restarts the loop.
                                if (pcm12TestCode.Length < endCode.Count)
                                {
                                    continue;
                                }
                                if (endCode.Where((endByte, index) => endByte != pcm12TestCode[pcm12TestCode.Length - endCode.Count + index]).Any())
                                {
                                    continue;
                                }
                            }
                            break;
                        case VoiceEncodingFactor.Quaneno_VALRATRA_3:
                            {
                                // Each step reads a 24-byte block and then one more byte, which is
                                // the byte tested against 128.
                                data.AddRange(BinaryReader.ReadBytes(24));
                                data.Add(BinaryReader.ReadByte());
                                if (data.Count < endCode.Count)
                                {
                                    continue;
                                }
                                if (endCode.Where((endByte, index) => endByte != data[data.Count - endCode.Count + index]).Any())
                                {
                                    continue;
                                }
                            }
                            break;
                    }
                    break;
                }

                // Measured from the section start, so it includes the speed byte that Data leaves
                // out.
                section.RomSize = BinaryReader.BaseStream.Position - section.StartAddress;
                section.Data.AddRange(data);
            }

            BinaryReader.BaseStream.Position = nowAddress;
        }
    }
}
