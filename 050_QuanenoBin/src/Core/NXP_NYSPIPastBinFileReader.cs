/*
 * Implements the NXP variant of the SPI reader. Its sentence table starts at 0x400; nibbles 1, 2,
 * 3 and 6 mark voice sections and nibble 4 marks MIDI. A voice section reads its size and play
 * speed from a header at its start and copies that many bytes. A MIDI section is copied in 10-byte
 * records, up to and including one whose fifth byte is 7. Options are built from the raw image by
 * NXPSPIOption.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NXP_NYSPIPastBinFileReader : Abstract_NYSPIPastBinFileReader
    {
        /// <summary>
        /// 初始化  必須使用
        /// </summary>
        /// <param name="fileName"></param>
        internal NXP_NYSPIPastBinFileReader(string fileName)
            : base(File.OpenRead(fileName))
        {

        }

        internal NXP_NYSPIPastBinFileReader(Stream inStream)
            : base(inStream)
        {

        }

        protected override uint BinFileStartAddress
        {
            get { return 0x400; }
        }

        protected override byte[] SectionVoiceSectionType
        {
            get { return new byte[] { 1, 2, 3, 6 }; }
        }

        protected override byte[] SectionMidiSectionType
        {
            get { return new byte[] { 4 }; }
        }

        /// <summary>
        /// The base class never calls this, and NXP voice sections set Factor directly.
        /// </summary>
        protected override VoiceEncodingFactor GetFactorTpye(byte value)
        {
            return VoiceEncodingFactor.Unknown;
        }

        /// <summary>
        /// The nibble chooses the algorithm, while every NXP voice section gets the same factor.
        /// </summary>
        protected override SpiVoiceSection GenerateVoiceSection(uint startAddress, byte factorValue)
        {
            return new NXPSpiVoiceSection
            {
                StartAddress = startAddress,
                Algorithm = GetAlgorithmType(factorValue),
                Factor = VoiceEncodingFactor.NXP_BV1
            };
        }

        protected override SpiMidiSection GenerateMidiSection(uint startAddress)
        {
            return new SpiMidiSection { StartAddress = startAddress};
        }

        protected VoiceEncodingAlgorithm GetAlgorithmType(byte value)
        { 
            switch(value)
            {
                case 1:
                    return VoiceEncodingAlgorithm.MSADPCM;
                case 2:
                    return VoiceEncodingAlgorithm.IMAADPCM;
                case 3:
                    return VoiceEncodingAlgorithm.YAMAHAADPCM;
                default:
                    // Nibble 6 falls here, along with any other value.
                    return VoiceEncodingAlgorithm.BV1;
            }

        }

        protected override void AdjustmentRomSIze()
        {
            var nowAddress = BinaryReader.BaseStream.Position;
            foreach (var section in VoiceSections)
            {
                // The Int32 at offset 4 is the section's total size counted from its start; it
                // must not run past the end of the stream.
                BinaryReader.BaseStream.Position = section.StartAddress + 0x4;
                var romSize = BinaryReader.ReadInt32();
                if (romSize < 0 || romSize > BinaryReader.BaseStream.Length - section.StartAddress)
                {
                    throw new FormatException("not a Quaneno spi bin file format.");
                }
                section.RomSize = romSize;
                // The UInt16 at offset 0x16 is the play speed.
                BinaryReader.BaseStream.Position = section.StartAddress + 0x16;
                section.PlaySpeed = BinaryReader.ReadUInt16();


                BinaryReader.BaseStream.Position = section.StartAddress;
                var buffer = new byte[section.RomSize];
                BinaryReader.Read(buffer, 0, buffer.Length);
                section.Data.AddRange(buffer);
            }

            foreach (var section in MidiSections)
            {
                BinaryReader.BaseStream.Position = section.StartAddress;
                byte[] check;
                // An empty read at the end of the stream throws, so a missing terminator record
                // fails the load.
                do
                {
                    check = new byte[10];
                    if (BinaryReader.Read(check, 0, check.Length) == 0)
                    {
                        throw new FormatException("not a Quaneno spi bin file format.");
                    }
                    section.Data.AddRange(check);
                } while (check[0x4] != 7);
                // RomSize counts whole records, so three records give 30.
                section.RomSize = section.Data.Count;
            }
            BinaryReader.BaseStream.Position = nowAddress;
        }

        protected override void AnalysisOption(byte[] datas)
        {
            var basViewBinFile = BinFile as BaseViewBinFile;
            if(basViewBinFile != null)
            {
                basViewBinFile.Option = new NXPSPIOption().GetOption(datas);
            }
        }
    }
}
