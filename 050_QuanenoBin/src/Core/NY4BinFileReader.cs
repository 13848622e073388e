/*
 * Reads NY4 bin files. Each RIFF chunk handler (QSpeech, QCode, config block, NYASM) wraps its
 * chunk in an NY4 info parser and converts it into the NY4ViewBinFile that GetBinFile creates.
 * SpecialOptionSetting then finishes the options: it probes the tool version, package and chip,
 * and sets external reset from the pins' IO modes. It adds fixed defaults and drops options the
 * chip's mask ROM does not support. The NY4 option register maps describe how options and pin
 * options are decoded.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    class NY4BinFileReader : MicronsWordBinFileReader
    {
        internal NY4BinFileReader(String fileName)
            : base(fileName)
        {
        }
        internal NY4BinFileReader(Stream stream, Boolean releaseStream)
            : base(stream, releaseStream)
        {
        }
        protected override double Frequency { get { return 7812.5; } }
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            if (!infoChunk.EndChunk)
            {
                // A chunk that is not the end chunk goes through the base ReadChunk before the
                // QSpeech info is parsed from it.
                base.ReadChunk(infoChunk);
            }
            GetObject<NY4ViewBinFile>(BinFile)?.Convert(
                    new QuanenoRiffNY4QSpeechInfo(BinaryReader, infoChunk, BinFileInfo.ChipSeries));
        }
        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            GetObject<NY4ViewBinFile>(BinFile)?.Convert(
                new QuanenoRiffNY4QCodeInformation(BinaryReader, infoChunk, BinFileInfo.ChipSeries));
        }
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            GetObject<NY4ViewBinFile>(BinFile)?.Convert(
                new QuanenoRiffNY4ConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }
        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            GetObject<NY4ViewBinFile>(BinFile)?.Convert(
                new QuanenoRiffNY4BinFileInfo(BinaryReader, infoChunk));
        }
        protected override IBinFile GetBinFile { get { return new NY4ViewBinFile(this); } }
        protected override void SpecialOptionSetting()
        {
            GetObject<NY4ViewBinFile>(BinFile);
            // The tool version is read once and shared by the package test and the chip probing.
            var toolVersion = GetToolVersion();
            PackageTest(toolVersion);
            ChipProbing(toolVersion);
            ChipResetProbing(0x00, new Byte[] { 0x00, 0x03, 0x10, 0x03, 0x20, 0x03, 0x30, 0x03, 0xC0, 0x03, 0x04, 0x02, 0xE6, 0x03 });
            // Only pins whose IO mode is Input are scanned. The first one turns external reset on
            // (raw value 1), unless it is already enabled, and ends the loop.
            foreach (var pin in BaseViewBinFile.Pins.Select(pin => pin.Value as Pin)
            .Where(pin => PinOptionCompare<PinIoModeType>(pin, OptionItem.PinIOMode, PinIoModeType.Input)))
            {
                if (!OptionCompare<SwitchType>(OptionItem.ExternalReset, SwitchType.Enabled))
                {
                    BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1);
                    break;
                }

            }
            // If no input pin enabled external reset and it was not already enabled, it is
            // recorded as Disabled with raw value 0, so the option is set on either path.
            if (!OptionCompare<SwitchType>(OptionItem.ExternalReset, SwitchType.Enabled))
            {
                BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled, 0);
            }
            // VoiceOutput is added before NYASMOptionSetting runs. The WDT, LVR and oscillator
            // defaults are added after it.
            BaseViewBinFile.Option.Add(OptionItem.VoiceOutput, VoiceOutputType.Pwm, 0);
            NYASMOptionSetting();
            BaseViewBinFile.Option.Add(OptionItem.WDT, SwitchType.Enabled, 1);
            BaseViewBinFile.Option.Add(OptionItem.LVR, SwitchType.Enabled, 1);
            BaseViewBinFile.Option.Add(OptionItem.OscillatorClock, OscillatorClockType.M1, 0);
            BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT, 1);
            // The mask ROM body for this chip decides both which QSpeech options are tried and
            // which PCM-level options are kept.
            var mask = MaskRomManager.GetBody(BinFile.Chip.ChipName);
            var try_options = new List<OptionItem>();
            if (!mask.Supports(HardwareFunction.QSPEECH))
            { try_options.Add(OptionItem.QSpeech_PWM); }

            // A mask with fewer than 8 pins also adds the motor-recover and matrix QSpeech
            // options. If the mask is not an IMicronMaskRom or has no pin list, comparing null
            // with 8 is false and nothing is added.
            if ((mask as IMicronMaskRom)?.Pins?.Count < 8)
            {
                try_options.AddRange(new[]
                {
                    OptionItem.QSpeech_MotorRecover2,
                    OptionItem.QSpeech_MotorRecover2InputKey ,
                    OptionItem.QSpeech_MotorRecover2OutputKey ,
                    OptionItem.QSpeech_MotorRecover2Signal,
                    OptionItem.QSpeech_MatrixCombination,
                    OptionItem.QSpeech_MatrixGnd,
                });
            }

            QSpeechOptionSetting(try_options.ToArray());



            // Each entry pairs a hardware function with the options that depend on it. Only
            // PCMLEVEL is listed, guarding LVD, volume control and the 10-bit PWM quality setting.
            List<Tuple<HardwareFunction, OptionItem[]>> hardware_function_verify
               = new List<Tuple<HardwareFunction, OptionItem[]>>();
            hardware_function_verify.Add(Tuple.Create(HardwareFunction.PCMLEVEL, new OptionItem[]
                {
                    OptionItem.LVD,            //电池检知电压设定
                    OptionItem.VolumeControl,  //音量控制设定
                    OptionItem.Bit10PWMQuality,//10bit MCU PWM音质增强设定
                }));
            // For each function the mask lacks, its dependent options are removed from the view.
            // Options already absent are filtered out by ContainsKey.
            foreach (var option in hardware_function_verify.Where(
                option => !mask.Supports(option.Item1)))
            {
                foreach (var value in option.Item2.Where(item => BaseViewBinFile.Option.ContainsKey(item)))
                {
                    BaseViewBinFile.Option.Remove(value);
                }
            }
        }
        /// <summary>
        /// Both register properties build a new map instance on each access.
        /// </summary>
        protected override BaseOptionRegister OptionRegister { get { return new Map_NY4_OptionRegister(); } }
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister { get { return new Map_NY4_PinsOptionRegister(); } }
    }
}
