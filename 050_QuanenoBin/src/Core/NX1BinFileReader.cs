/*
 * Reads NX1 chip files on top of the microns byte reader, supplying the NX1 view, the NX1 register
 * maps and the NX1 converters for config, NYASM and QCode chunk info.
 */
namespace Quaneno.Bin.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Configure.Core;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;
    using Quaneno.Tools;

    internal class NX1BinFileReader : MicronsByteBinFileReader
    {
        internal NX1BinFileReader(string fileName) : base(fileName) { }
        internal NX1BinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        /// <summary>
        /// The clock defaults to 7812.5; only a CpuFsel option of M24 gives 5859.4, and a file
        /// without CpuFsel keeps the default.
        /// </summary>
        protected override double Frequency
        {
            get
            {
                if(!this.BaseViewBinFile.Option.ContainsKey(OptionItem.CpuFsel))
                {
                    return 7812.5;
                }
                OscillatorClockType osc = this.OptionValue<OscillatorClockType>(OptionItem.CpuFsel);
                if(osc != OscillatorClockType.M24)
                {
                    return 7812.5;
                }
                return 5859.4;
            }
        }
        /// <summary>
        /// Each converter reads from this reader's BinaryReader using infoChunk; when BinFile
        /// yields no NX1 view, the conversion is skipped.
        /// </summary>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
            => this.GetObject<NX1ViewBinFile>(this.BinFile)?.Convert(new QuanenoRiffNX1ConfigBlockInfo(this.BinaryReader, infoChunk, MaskRomManager.GetBody(this.BinFileInfo.Chip).Id));
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            MicronsViewBinFile nxView = this.GetObject<NX1ViewBinFile>(this.BinFile);
            nxView?.Convert(new QuanenoRiffNX1BinFileInfo(this.BinaryReader, infoChunk));
        }
        /// <summary>
        /// QSpeech info is not read for NX1.
        /// </summary>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }
        protected override void SpecialOptionSetting() => this.NYASMOptionSetting();
        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
            => this.GetObject<NX1ViewBinFile>(this.BinFile)?.Convert(new QuanenoRiffNX1QCodeInformation(this.BinaryReader, infoChunk));
        protected override IBinFile GetBinFile => new NX1ViewBinFile(this);
        /// <summary>
        /// A new register map is built on each access.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map.Map_NX1_OptionRegister();
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map.Map_NX1_PinsOptionRegister();
    }
}
