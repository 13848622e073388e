using Quaneno.Core;
using Quaneno.Util;
using System.IO;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Reader for VALRATRA images. It uses the "xspi" chunk with the VALRATRA info layout and adds only
    /// alignment and maximum MIDI ROM size.
    /// </summary>
    internal class NY7SPIBinFileReader : AbstractSPIBinFileReader
    {
        #region Constructor

        public NY7SPIBinFileReader(string fileName)
                    : base(fileName)
        {

        }

        public NY7SPIBinFileReader(Stream stream, bool releaseStream)
            : base(stream, releaseStream)
        {

        }

        #endregion

        #region Override methods

        protected override double Frequency => 0;

        /// <summary>
        /// Without an "xspi" chunk, BinFile stays unset and no VALRATRA options are added.
        /// </summary>
        protected override void InitializationInformation()
        {
            if (Chunks.TryGetChunk("xspi", out var spiChunk))
            {
                if (!spiChunk.EndChunk) ReadChunk(spiChunk);

                BinFile = new SPIViewBinFile(this);

                this.GetObject<SPIViewBinFile>(BinFile)?.Convert(
                    new QuanenoRiffSPINY7BinFileInfo(
                        BinaryReader, spiChunk,
                        this.BinFileInfo.ChipSeries));
            }
        }

        /// <summary>
        /// Base options come first. Unlike NX1 and NY6, Alignment Off is given state 1 here and On
        /// is given 0.
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            if (BinFile is SPIViewBinFile spiViewBinFile)
            {
                // Option for Alignment
                spiViewBinFile.Option.Add(OptionItem.Alignment,
                    new Option<SwitchType>(
                        spiViewBinFile.SPIBinFIleInfo.Alignment,
                        spiViewBinFile.SPIBinFIleInfo.Alignment ==
                        SwitchType.Off
                            ? 1
                            : 0));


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
