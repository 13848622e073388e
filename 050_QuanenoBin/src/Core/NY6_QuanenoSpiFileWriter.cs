/*
 * SPI writer for NY6: the layout starts at offset 0, types 1–3 are voice, no type counts as MIDI,
 * and the tone and option hooks write nothing.
 */
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY6_QuanenoSpiFileWriter : Abstract_QuanenoSpiFileWriter
    {
        // 20150807
        #region --- Constructor ---
        public NY6_QuanenoSpiFileWriter(Stream outStream, NY6SPIBinFile binFile) : base(outStream, binFile)
        {

        }

        public NY6_QuanenoSpiFileWriter(string fileName, NY6SPIBinFile binFile) : base(fileName, binFile)
        {
            
        } 
        #endregion


        protected override uint BinFileStartAddress
        {
            get { return 0; }
        }

        protected override byte[] SectionVoicreSectionType
        {
            get { return new byte[] { 1,2, 3 }; }
        }

        protected override byte[] SectionMidiSectionType
        {
            // With no MIDI types, a sentence made of a single type 4 step gets a step entry that
            // carries only its type and end bit.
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
            // Two zero bytes precede each voice section's data, so its StartAddress points 2 bytes
            // before that data.
            binaryWriter.Write(new byte[] { 0, 0 });
        }
    }
}
