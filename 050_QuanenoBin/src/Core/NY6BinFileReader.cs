/*
 * Reads NY6 word-based bin files, converting config block, NYASM and QCode chunks into an
 * NY6ViewBinFile, while QSpeech chunks are ignored. SpecialOptionSetting runs the package test and
 * reset probing, then adds fixed oscillator, clock, watchdog and reset defaults. Reset is enabled
 * when any pin's I/O mode is Reset. Options that a given series doesn't offer are then removed.
 */
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// NY6
	/// </summary>
	internal class NY6BinFileReader : MicronsWordBinFileReader
    {
        #region - Construction -
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="fileName"></param>
        internal NY6BinFileReader(string fileName) : base(fileName) { }
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="releaseStream"></param>
        internal NY6BinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }
        #endregion
        #region - IBinFileReader -
        #region - Properties -
        #region - Information -
        /// <summary>
        /// 頻率
        /// </summary>
        protected override double Frequency => 7812.5;
        #endregion
        #endregion
        #region - Setting -
        #region - ConfigBlockSeting -
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // The info object also gets the mask ROM body id looked up for the chip.
            GetObject<NY6ViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY6ConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }
        #endregion
        #region - VersionDevelopment -
        /// <summary>
        /// 開發資訊設定
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="infoChunk"></param>
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            (GetObject<NY6ViewBinFile>(BinFile) as MicronsViewBinFile)?.Convert(new QuanenoRiffNY6BinFileInfo(BinaryReader, infoChunk));
        }
        #endregion
        #region - SerialNumber -
        /// <summary>
        /// QSpeech chunks produce no options for this chip.
        /// </summary>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk) { }
        #endregion
        #region - QCode -
        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // The QCode info is read through the reader's BinaryReader property.
            GetObject<NY6ViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY6QCodeInformation(BinaryReader, infoChunk));
        }
        #endregion
        /// <summary>
        /// GetBinFile
        /// </summary>
        protected override IBinFile GetBinFile => new NY6ViewBinFile(this);
        /// <summary>
        /// 特殊功能設定
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // The result of this lookup is discarded.
            var _ = GetObject<MicronsViewBinFile>(BinFile);
            var version = GetToolVersion();
            PackageTest(version);
            // Reset probing uses index 0 and a four-byte table, and no chip probing runs here.
            ChipResetProbing(0, new byte[] { 0X00, 0X02, 0X00, 0X00 });
            NYASMOptionSetting();
            // The oscillator is always INT and the clock is always M2 for this family.
            BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT, 0L, null);
            BaseViewBinFile.Option.Add(OptionItem.WDT, SwitchType.Enabled, 1L, null);

            BaseViewBinFile.Option.Add(OptionItem.OscillatorClock, OscillatorClockType.M2, 1L, null);
            // External reset starts as Disabled, and the loop below adds an Enabled entry once per
            // pin in Reset I/O mode.
            BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled, 0L, null);
            foreach (var item in BaseViewBinFile.Pins)
                if (item.Value.GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Reset)
                    BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1L, null);
            // VDDSource is removed for both NY65 and NY65A.
            if (new ChipSeries[] { ChipSeries.NY65, ChipSeries.NY65A }.Any(series => series == BaseViewBinFile.Chip.ChipSeries))
                foreach (var item in new OptionItem[] { OptionItem.VDDSource })
                    if (BaseViewBinFile.Option.ContainsKey(item))
                        BaseViewBinFile.Option.Remove(item);
            // This All over a single-element array is true for every series except NY65A, so only
            // NY65A keeps LVDSelection.
            if (new ChipSeries[] { ChipSeries.NY65A }.All(series => !(series == BaseViewBinFile.Chip.ChipSeries)))
                foreach (var item in new OptionItem[] { OptionItem.LVDSelection })
                    if (BaseViewBinFile.Option.ContainsKey(item))
                        BaseViewBinFile.Option.Remove(item);
        }
        #endregion        
        #endregion
        /// <summary>
        /// OptionRegister
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map.Map_NY6_OptionRegister();
        /// <summary>
        /// PinsOptionRegister
        /// </summary>
        protected override System.Collections.Generic.Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map.Map_NY6_PinsOptionRegister();
	}
}
