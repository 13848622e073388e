/*
 * SPI writer for NY7 bin files (VALRATRA family): the layout starts at offset 0, types 1–3 are
 * voice, there is no MIDI, and the tone and option hooks are empty.
 */
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    // 20161011
    internal class VALRATRA_QuanenoSpiFileWriter : Abstract_QuanenoSpiFileWriter
    {
        // 20150807
        #region --- Constructor ---
        public VALRATRA_QuanenoSpiFileWriter(Stream outStream, NY7SPIBinFile binFile) : base(outStream, binFile)
        {

        }

        public VALRATRA_QuanenoSpiFileWriter(string fileName, NY7SPIBinFile binFile) : base(fileName, binFile)
        {
            
        } 
        #endregion


        protected override uint BinFileStartAddress
        {
            get { return 0; }
        }

        protected override byte[] SectionVoicreSectionType
        {
            get { return new byte[] { 1, 2, 3 }; }
        }

        protected override byte[] SectionMidiSectionType
        {
            get { return new byte[] { }; }
        }

        protected override void WriterOptionSetting(BinaryWriter binaryWriter, SPIBaseBinFile binFile)
        {

        }

        protected override void WriterTone(BinaryWriter binaryWriter, byte[] data)
        {
            
        }

        protected override void WriterSectionHeaderInformation(BinaryWriter binaryWriter, SpiVoiceSection section)
        {
            // One byte precedes each voice section's data: 0 when PlaySpeed is exactly 7812, and 1
            // for any other speed. StartAddress points at this byte.
            binaryWriter.Write((byte)(section.PlaySpeed == 7812 ? 0 : 1));
        }
    }
}
