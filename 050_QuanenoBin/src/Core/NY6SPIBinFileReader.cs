/*
 * Reads the NY6 variant of a chunked SPI image: an "xspi" chunk is read unless flagged as the end
 * chunk, then converted into an SPIViewBinFile in BinFile through the NY6 info parser.
 * SpecialOptionSetting adds the base options first, frame rate and time base when action sections
 * exist, and always alignment and maximum MIDI ROM size.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    internal class NY6SPIBinFileReader : AbstractSPIBinFileReader
    {
        #region Constructor

        public NY6SPIBinFileReader(string fileName)
            : base(fileName)
        {

        }

        public NY6SPIBinFileReader(Stream stream, bool releaseStream)
            : base(stream, releaseStream)
        {

        }

        #endregion

        #region Override methods

        protected override double Frequency => 0;

        protected override void InitializationInformation()
        {
            // With no "xspi" chunk BinFile stays unset, and SpecialOptionSetting adds no NY6
            // options.
            if (Chunks.TryGetChunk("xspi", out var spiChunk))
            {
                if (!spiChunk.EndChunk) ReadChunk(spiChunk);

                BinFile = new SPIViewBinFile(this);

                this.GetObject<SPIViewBinFile>(BinFile)?.Convert(
                    new QuanenoRiffSPINY6BinFileInfo(
                        BinaryReader, spiChunk,
                        this.BinFileInfo.ChipSeries));
            }
        }

        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            // Alignment gets 1 as its second argument unless it is Off, and the MIDI ROM size is
            // passed with the "{0} Mb" pattern.
            if (BinFile is SPIViewBinFile spiViewBinFile)
            {
                // Timebase
                if (spiViewBinFile.ActionSections?.Count > 0)
                {
                    // Only offered when action sections exist; the null-conditional count treats a
                    // null list as none.
                    spiViewBinFile.Option.Add(OptionItem.FrameRate,
                        new Option<byte>(
                            spiViewBinFile.SPIBinFIleInfo.FrameRate,
                            spiViewBinFile.SPIBinFIleInfo.FrameRate));
                    spiViewBinFile.Option.Add(OptionItem.FrameTimeBase,
                        new Option<int>(
                            spiViewBinFile.SPIBinFIleInfo.TimeBase,
                            spiViewBinFile.SPIBinFIleInfo.TimeBase));
                }
                
                    
                // Option for Alignment
                spiViewBinFile.Option.Add(OptionItem.Alignment,
                    new Option<SwitchType>(
                        spiViewBinFile.SPIBinFIleInfo.Alignment,
                        spiViewBinFile.SPIBinFIleInfo.Alignment ==
                        SwitchType.Off
                            ? 0
                            : 1));
                

                // Option for the max midi program ROM size (MByte)
                spiViewBinFile.Option.Add(
                    OptionItem.HighestBitOfMidiProgramRomAccessAddr,
                    new Option<ushort>(
                        spiViewBinFile.SPIBinFIleInfo.MaxRomSize,
                        spiViewBinFile.SPIBinFIleInfo.MaxRomSize, null,
                        format: "{0} Mb"));
            }
        }
        #endregion
    }
}
