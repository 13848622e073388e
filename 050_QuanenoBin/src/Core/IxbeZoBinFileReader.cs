/*
 * Reads one chip family's word-based bin file by overriding the hooks of MicronsWordBinFileReader,
 * with a fixed frequency of 7812.5. Each chunk handler turns a RIFF info chunk into an info object
 * and converts it into the view bin file, but only when GetObject yields an IxbeZoViewBinFile.
 * SpecialOptionSetting then reshapes the options already loaded. It drops pins that no definition
 * pin matches, adjusts PWM options per pin, fills in oscillator, watchdog and reset defaults, and
 * records scale table information taken from WordEvData. It rejects a file whose two sound quality
 * options disagree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	/// <summary>
	/// NY5P單晶片 OTP、單晶片 Mask ROM
	/// </summary>
	internal class IxbeZoBinFileReader : MicronsWordBinFileReader
    {
        #region - Construction -
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="fileName"></param>
        internal IxbeZoBinFileReader(string fileName) : base(fileName) { }
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="releaseStream"></param>
        internal IxbeZoBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }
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
        #region - SerialNumber -
        /// <summary>
        /// Unlike the other handlers here, this one may read more of the chunk before converting it
        /// into QSpeech info for the chip series.
        /// </summary>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            // A chunk flagged as the end chunk is not read further.
            if (!infoChunk.EndChunk)
                ReadChunk(infoChunk);
            GetObject<IxbeZoViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY4QSpeechInfo(BinaryReader, infoChunk, BinFileInfo.ChipSeries));
        }
        #endregion
        #region - ConfigulationBlock -
        /// <summary>
        /// The info object also gets the mask ROM body id looked up for the chip.
        /// </summary>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            GetObject<IxbeZoViewBinFile>(BinFile)?.Convert(new QuanenoRiffIxbeZoConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }
        #endregion
        #region - QCode -
        /// <summary>
        /// The QCode info is built from the reader's own BinaryReader property and the given chunk.
        /// </summary>
        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            GetObject<IxbeZoViewBinFile>(BinFile)?.Convert(new QuanenoRiffIxbeZoQCodeInformation(BinaryReader, infoChunk));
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
            (GetObject<IxbeZoViewBinFile>(BinFile) as MicronsViewBinFile)?.Convert(new QuanenoRiffIxbeZoBinFileInfo(BinaryReader, infoChunk));
        }
        #endregion
        /// <summary>
        /// GetBinFile
        /// </summary>
        protected override IBinFile GetBinFile => new IxbeZoViewBinFile(this);
        /// <summary>
        /// SpecialOptionSetting
        /// </summary>
		protected override void SpecialOptionSetting()
		{
			//获取版本
			var version = GetToolVersion();

			// The package test uses the tool version read above and runs before the NYASM version
			// settings are applied.
			PackageTest(version);

			//版本操作设定
			NYASMOptionSetting();

            // Pin keys are gathered into this list first and removed from BaseViewBinFile.Pins in
            // a second loop.
            List<PinType> minusType = new List<PinType>();

            // A pin is matched by its PinType text, which is the port followed by the pin number
            // (feet); a pin whose text equals no definition pin's text is dropped.
            foreach (var pin in BinFile.GetPins<KeyValuePair<PinType, IOption>>().Where(pin => Pins.All(definitionPin => pin.Value.GetOption<PinType>(OptionItem.PinType).Text != $"{definitionPin.Port}{definitionPin.Feet}")))
				minusType.Add(pin.Key);
			foreach (var type in minusType)
				BaseViewBinFile.Pins.Remove(type);

			// Each defined pin without PWM0 support loses its PWM option. A PWM-capable pin with
			// no PWM_Number option gets one with the value -1.
			foreach (MicronPin definitionPin in Pins)
				foreach (KeyValuePair<PinType, IOption> pin in BinFile.GetPins<KeyValuePair<PinType, IOption>>().Where(pin => pin.Value.GetOption<PinType>(OptionItem.PinType).Text == $"{definitionPin.Port}{definitionPin.Feet}"))
					if (pin.Value is Pin targetPin)
						if (!definitionPin.Supports(MicronPinFunction.PWM0))
						{
							if (targetPin.Option.ContainsKey(OptionItem.PWM))
								targetPin.Option.Remove(OptionItem.PWM);
						}
						else if (!targetPin.Option.ContainsKey(OptionItem.PWM_Number))
							targetPin.Option.Add(OptionItem.PWM_Number, (sbyte)-1, -1L, null);

			//表示Bin档属性无有「震石」选择项的选项(为旧版本bin档).设定预设值INT.
			if (!BaseViewBinFile.Option.ContainsKey(OptionItem.Oscillator))
				BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT, 1L, null);

			// The IR frequency and carry options are kept only if at least one defined pin
			// supports IR.
			if (Pins.All(pin => !pin.Supports(MicronPinFunction.IR)))
				foreach (var item in new OptionItem[] { OptionItem.IrFrequency, OptionItem.IrCarry })
					if (BaseViewBinFile.Option.ContainsKey(item))
						BaseViewBinFile.Option.Remove(item);

			// These defaults are added after the pin pass, so the external reset entry starts as
			// Disabled.
			BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT, 0L, null);
			BaseViewBinFile.Option.Add(OptionItem.WDT, SwitchType.Enabled, 1L, null);
			BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled, 0L, null);

			// The external reset entry is then added again as Enabled once per pin whose I/O mode
			// is Reset.
			foreach (var item in BaseViewBinFile.Pins)
				if (item.Value.GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Reset)
					BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1L, null);

            // The flag becomes true if any word from index 1024 up to 2559 is not 1023.
            bool mul = false;
            for (int i = 1024; i < 2560; i++)
                if (this.WordEvData[i] != 1023)
                {
                    mul = true;
                    // One differing word is enough, so the scan stops at the first one.
                    break;
                }
            // The tuple holds Enabled when the whole range is 1023 and Disabled otherwise, plus
            // start 1024 and length 1536 (2560 − 1024), matching the scanned range. Example: if
            // every word in the range is 1023, the tuple is (Enabled, 1024, 1536).
            this.BaseViewBinFile.Option.Add<Tuple<SwitchType, int, int>>(OptionItem.ScaleTableInformation, Tuple.Create<SwitchType, int, int>(mul ? SwitchType.Disabled : SwitchType.Enabled, 1024, 1536), 0L, null);
            // The check applies only when both options exist; if either is missing, nothing is
            // thrown.
            if (BinFile.TryGetOption(OptionItem.QSpeech_PWMSoundQuality, out Option<QualityType> qspeech_soundquality) &&
                BinFile.TryGetOption(OptionItem.PWMSoundQuality, out Option<QualityType> soundquality) &&
                qspeech_soundquality.Value != soundquality.Value)
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            // This calls the overload that takes an option item, not the chunk handler above, and
            // runs only after every earlier check has passed.
            QSpeechOptionSetting(OptionItem.QSpeech_FlashDynamic);
        }
        #endregion
        #endregion
        /// <summary>
        /// Each read of this expression-bodied property builds a new register map.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map.Map_IxbeZo_OptionRegister();
        protected override System.Collections.Generic.Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map.Map_IxbeZo_PinsOptionRegister();
    }
}
