/*
 * Reads NXP bin files by filling in the hooks of MicronsByteBinFileReader. It reports the
 * oscillator frequency from the stored OscillatorClock option. It parses the info chunk into a
 * QuanenoRiffNXPBinFileInfo and passes it to the matching NXPViewBinFile, then records used ROM
 * and tool name as options. It also supplies the NXP option and pin option register maps. The
 * config-block, QSpeech and QCode hooks have empty bodies, so those chunks change nothing for this
 * reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NXPBinFileReader : MicronsByteBinFileReader
    {
        internal NXPBinFileReader(string fileName)
            : base(fileName)
        {
        }

        internal NXPBinFileReader(Stream stream, bool releaseStream)
            : base(stream, releaseStream)
        {
        }

        /// <summary>
        /// With no OscillatorClock option the result is 32000000; with one, only
        /// OscillatorClockType.M24 gives 24000000 and every other stored type falls back to
        /// 32000000.
        /// </summary>
        protected override double Frequency
        {
            get
            {
                if (!BaseViewBinFile.Option.ContainsKey(OptionItem.OscillatorClock))
                    return 32000000d;

                OscillatorClockType type = ((Option<OscillatorClockType>)BaseViewBinFile.Option[OptionItem.OscillatorClock]).Value;
                return (type == OscillatorClockType.M24) ? 24000000d : 32000000d;
            }
        }

        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
        }

        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // The parsed info reaches the view only when BinFiles finds an NXPViewBinFile for
            // BinFile; if the lookup fails, the info is built and then discarded.
            var info = new QuanenoRiffNXPBinFileInfo(BinaryReader, infoChunk);
            NXPViewBinFile nypsViewBinFile;
            if (BinFiles.TryGetBinFile(BinFile, out nypsViewBinFile))
            {
                nypsViewBinFile.Convert(info);
            }
        }

        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        protected override IBinFile GetBinFile
        {
            get { return new NXPViewBinFile(this); }
        }

        protected override void SpecialOptionSetting()
        {
            // Both lines cast BinFile to INyasmBinFile, so a BinFile that does not implement it
            // throws InvalidCastException here; UsedRom is widened to long and passed twice to
            // Add<long>.
            BaseViewBinFile.Option.Add<long>(OptionItem.UsedRom, (long)((INyasmBinFile)BinFile).NyasmBinFileInfo.UsedRom, (long)((INyasmBinFile)BinFile).NyasmBinFileInfo.UsedRom);
            BaseViewBinFile.Option.Add(OptionItem.ToolName, ((INyasmBinFile)BinFile).NyasmBinFileInfo.ToolName);
        }

        protected override BaseOptionRegister OptionRegister { get { return new Map.Map_NXP_OptionRegister(); } }

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister { get { return new Map.Map_NXP_PinsOptionRegister(); } }
    }
}
