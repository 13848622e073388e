/*
 * Reads NY9UP08A bin files through MicronsWordBinFileReader, converting Nyasm info and config
 * blocks into an NY9UP08AViewBinFile and then adding default options. SpecialOptionSetting also
 * walks the definition Pins and matches each one to the view's pins by PinType text. It enables
 * PinWakeUp where the definition lacks wake-up support and drops IrTxCurrent where IR TX current
 * setting is unsupported. NY9UP02ABinFileReader derives from this class but replaces
 * SpecialOptionSetting.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Configure.Core;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class NY9UP08ABinFileReader : MicronsWordBinFileReader
    {
        public NY9UP08ABinFileReader(string fileName) : base(fileName) { }

        public NY9UP08ABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) {}

        protected override double Frequency
        {
            get { return 7812.5; }
        }

        protected override IBinFile GetBinFile
        {
            get { return new NY9UP08AViewBinFile(this); }
        }

        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            GetObject<NY9UP08AViewBinFile>(BinFile)?.Convert
            (
                new QuanenoRiffNY9UP08ABinFileInfo(BinaryReader, infoChunk)
            );
        }

        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk) {}

        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk) {}

        /// <summary>
        /// Uses the NY9UB config block decoder with the chip's mask ROM body Id.
        /// </summary>
        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            GetObject<NY9UP08AViewBinFile>(BinFile)?.Convert
            (
                new QuanenoRiffNY9UBConfigBlockInfo
                (
                    BinaryReader,
                    infoChunk,
                    MaskRomManager.GetBody(BinFileInfo.Chip).Id
                )
            );
        }

        protected override void SpecialOptionSetting()
        {
            NYASMOptionSetting();

            BaseViewBinFile.Option.Add(OptionItem.Voltage, VoltageType.V30);
            BaseViewBinFile.Option.Add(OptionItem.WDT, SwitchType.Enabled, 1);
            BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT);
            BaseViewBinFile.Option.Add(OptionItem.OscillatorClock, OscillatorClockType.M2);

            // A definition pin matches every view pin whose PinType text equals its Port followed
            // by Feet, so a definition with no matching view pin changes nothing.
            foreach (MicronPin definitionPin in Pins)
            {
                foreach (var item in BaseViewBinFile.Pins.Where
                         (
                             pin => pin.Value.GetOption<PinType>(OptionItem.PinType).Text == $"{definitionPin.Port}{definitionPin.Feet}"
                         ))
                {
                    // pin is null when the entry is not a Pin, and both adjustments below are then
                    // skipped.
                    Pin pin = item.Value as Pin;

                    // 默认不支持的都添加 WakeUp
                    Dictionary<MicronPinFunction, OptionItem> WakeUpItems = new Dictionary<MicronPinFunction, OptionItem>
                    {
                        {
                            MicronPinFunction.PinWakeUp, OptionItem.PinWakeUp
                        }
                    };

                    foreach (var wakeUp in WakeUpItems)
                    {
                        // PinWakeUp is added as Enabled only if the definition does not support
                        // the wake-up function and the pin has no PinWakeUp option yet, so an
                        // existing setting is never overwritten.
                        if (pin != null && !definitionPin.Supports(wakeUp.Key) && !pin.Option.ContainsKey(wakeUp.Value))
                        {
                            pin.Option.Add(OptionItem.PinWakeUp, SwitchType.Enabled, 1);
                        }
                    }

                    // Pins whose definition cannot set IR TX current lose any IrTxCurrent option
                    // they carry.
                    if (!definitionPin.Supports(MicronPinFunction.IrTxCurrentSetting))
                    {
                        pin?.Option.Remove(OptionItem.IrTxCurrent);
                    }
                }
            }
        }

        protected override BaseOptionRegister OptionRegister => new Map_NY9UP08A_OptionRegister();

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY9UP08A_PinsOptionRegister();
    }
}
