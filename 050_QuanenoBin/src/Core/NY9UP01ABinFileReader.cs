/*
 * Reads NY9UP01A bin files through MicronsWordBinFileReader, creating an NY9UP01AViewBinFile as
 * the bin file and converting the Nyasm info and config block chunks into it. Both conversions
 * look up the view bin file by type and do nothing when that lookup returns null. QCode and
 * QSpeech chunks are ignored by the empty overrides. NY9US01ABinFileReader derives from this
 * reader and builds on its SpecialOptionSetting.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class NY9UP01ABinFileReader : MicronsWordBinFileReader
    {
        public NY9UP01ABinFileReader(string fileName) : base(fileName) {}

        public NY9UP01ABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) {}

        protected override double Frequency
        {
            get { return 7812.5; }
        }

        protected override IBinFile GetBinFile
        {
            get { return new NY9UP01AViewBinFile(this); }
        }

        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            GetObject<NY9UP01AViewBinFile>(BinFile)?.Convert
            (
                new QuanenoRiffNY9UP01ABinFileInfo(BinaryReader, infoChunk)
            );
        }

        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // Reuses the NY9UB config block decoder, keyed by the Id of the mask ROM body for this
            // chip.
            GetObject<NY9UP01AViewBinFile>(BinFile)?.Convert
            (
                new QuanenoRiffNY9UBConfigBlockInfo
                (
                    BinaryReader,
                    infoChunk,
                    MaskRomManager.GetBody(BinFileInfo.Chip).Id
                )
            );
        }

        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk) {}

        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk) {}

        /// <summary>
        /// NYASMOptionSetting runs first and the three defaults are added after it; NY9US01A calls
        /// this method before adding its own options.
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            NYASMOptionSetting();

            BaseViewBinFile.Option.Add(OptionItem.Voltage, VoltageType.V30);
            BaseViewBinFile.Option.Add(OptionItem.WDT, SwitchType.Enabled, 1);
            BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT);
        }

        /// <summary>
        /// Each access returns a fresh register map.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_NY9UP01A_OptionRegister();

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY9UP01A_PinsOptionRegister();
    }
}
