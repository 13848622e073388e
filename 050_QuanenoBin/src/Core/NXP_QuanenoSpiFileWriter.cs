/*
 * SPI writer for NXP. Bin data starts at 1024, after the 1024-byte option block. Types 1, 2, 3 and
 * 6 are voice and 4 is MIDI. Voice sections get no header, and tone data is appended at the end.
 */
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    // 20150807
    internal class NXP_QuanenoSpiFileWriter : Abstract_QuanenoSpiFileWriter
    {
        #region --- Constructor ---
        public NXP_QuanenoSpiFileWriter(Stream outStream, NXPSPIBinFile binFile) : base(outStream, binFile)
        {
            
        }

        public NXP_QuanenoSpiFileWriter(string fileName, NXPSPIBinFile binFile) : base(fileName, binFile)
        {
            
        } 
        #endregion


        protected override uint BinFileStartAddress
        {
            get { return 1024; }
        }

        protected override byte[] SectionVoicreSectionType
        {
            get { return new byte[] { 1, 2, 3, 6 }; }
        }

        protected override byte[] SectionMidiSectionType
        {
            get { return new byte[] {4}; }
        }

        protected override void WriterOptionSetting(BinaryWriter binaryWriter, SPIBaseBinFile binFile)
        {
            // Only an NXPSpiBinFileInfo carries options; for any other info nothing is written.
            // The block goes at offset 0, and the position is then restored.
            var spiBinFileInfo = binFile.BinFileInfo as NXPSpiBinFileInfo;
            if (spiBinFileInfo != null)
            {
                var oriPosition = binaryWriter.BaseStream.Position;
                binaryWriter.BaseStream.Position = 0;
                binaryWriter.Write(spiBinFileInfo.Option.GenerateDatas());
                binaryWriter.BaseStream.Position = oriPosition;
            }
        }

        protected override void WriterTone(BinaryWriter binaryWriter, byte[] data)
        {
            var originalPosition = binaryWriter.BaseStream.Position;
            // Stores the current file length at header offset 6 as the tone's offset, then appends
            // the tone there. For example, a 5000-byte file gets 5000 written and the tone from
            // byte 5000 onward.
            binaryWriter.BaseStream.Position = (long)BinFileStartAddress + 6;
            binaryWriter.Write((uint)Length);
            Position = Length;
            binaryWriter.Write(data);
            binaryWriter.BaseStream.Position = originalPosition;
        }

        protected override void WriterSectionHeaderInformation(BinaryWriter binaryWriter, SpiVoiceSection section)
        {

        }
    }
}
