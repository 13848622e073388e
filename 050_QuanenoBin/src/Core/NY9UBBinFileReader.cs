/*
 * Reads NY9UB bin files on top of MicronsWordBinFileReader by supplying the chip-specific pieces:
 * the view bin file that GetBinFile creates, the info and config-block objects converted into it,
 * fixed default options and the option register maps. The Nyasm and config-block hooks fetch the
 * view bin file as NY9UBViewBinFile and skip the conversion when that lookup yields null. The
 * QSpeech and QCode hooks are left empty, so those chunks add nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class NY9UBBinFileReader : MicronsWordBinFileReader
    {
        internal NY9UBBinFileReader(string fileName) : base(fileName) { }

        internal NY9UBBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        protected override double Frequency
        {
            get { return 7812.5; }
        }

        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            GetObject<NY9UBViewBinFile>(BinFile)?.Convert
            (
                new QuanenoRiffNY9UBBinFileInfo(BinaryReader, infoChunk)
            );
        }

        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // The config block is decoded with the Id of the mask ROM body looked up for the
            // file's chip.
            GetObject<NY9UBViewBinFile>(BinFile)?.Convert
            (
                new QuanenoRiffNY9UBConfigBlockInfo
                (
                    BinaryReader, 
                    infoChunk, 
                    MaskRomManager.GetBody(BinFileInfo.Chip).Id
                )
            );
        }

        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }

        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }

        protected override IBinFile GetBinFile
        {
            get { return new NY9UBViewBinFile(this); }
        }

        /// <summary>
        /// Runs NYASMOptionSetting before adding the fixed voltage, WDT and oscillator defaults to
        /// the view bin file's options.
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            NYASMOptionSetting();

            BaseViewBinFile.Option.Add(OptionItem.Voltage, VoltageType.V30);
            BaseViewBinFile.Option.Add(OptionItem.WDT, SwitchType.Enabled, 1);
            BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT);
        }

        /// <summary>
        /// Both register maps are new instances on every property access.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_NY9UB_OptionRegister();

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY9UB_PinsOptionRegister();
    }
}
