/*
 * Turns the RIFF chunks of an NY8E chip's bin file into chip-level and per-pin options on an
 * NY8EViewBinFile, building on the shared MicronsByteBinFileReader reading path. The overrides
 * decide what each chunk type contributes: config-block and NYASM chunks are wrapped in NY8E info
 * objects and passed to the view file's Convert, while QSpeech and QCode chunks add nothing.
 * SpecialOptionSetting then derives pin I/O modes, the external reset switch, interrupt numbers
 * and chip defaults from the options already read. Register layouts for decoding come from the two
 * Map classes, with a new instance built on each property access.
 */
using System;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Bin.Core;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Configure.Core;

namespace Quaneno.Bin.Core
{
    class NY8EBinFileReader : MicronsByteBinFileReader
    {
        internal NY8EBinFileReader(string fileName) : base(fileName)
        {
        }

        internal NY8EBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream)
        {
        }

        protected override void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk)
        {
            // Reads the block through the BinaryReader property and tags it with the mask ROM id
            // looked up from BinFileInfo.Chip; the null-conditional call skips conversion when
            // GetObject yields null.
            GetObject<NY8EViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY8EConfigBlockInfo(BinaryReader, infoChunk, MaskRomManager.GetBody(BinFileInfo.Chip).Id));
        }

        protected override double Frequency => 7812.5;

        protected override void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            GetObject<NY8EViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY8EBinFileInfo(BinaryReader, infoChunk));
        }

        /// <summary>
        /// Empty overrides replace the base handling, so QSpeech and QCode chunks put no options on
        /// an NY8E file.
        /// </summary>
        protected override void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        protected override void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        /// <summary>
        /// Builds a new view file each time it is read, bound to this reader.
        /// </summary>
        protected override IBinFile GetBinFile => new NY8EViewBinFile(this);

        protected override void SpecialOptionSetting()
        {
            // Runs first so the options it adds are in place before the pin and chip checks below
            // read them.
            this.NYASMOptionSetting();
            foreach (var definitionPin in this.Pins)
            {
                // Matches view pins by the text of their PinType option against Port and Feet
                // joined, so a Port of PA and Feet of 4 select the pin whose text is "PA4".
                foreach (var pin in this.BaseViewBinFile.Pins.Where(pin => pin.Value.GetOption<PinType>(OptionItem.PinType).Text ==
                                                                           $"{definitionPin.Port}{definitionPin.Feet}"))
                {
                    if (pin.Value is Pin currentPin)
                    {
                        // Each entry pairs pin functions with the options that only make sense for
                        // them.
                        List<Tuple<List<MicronPinFunction>, List<OptionItem>>> removeOptionList = new List<Tuple<List<MicronPinFunction>, List<OptionItem>>>();
                        removeOptionList.Add(new Tuple<List<MicronPinFunction>, List<OptionItem>>(new List<MicronPinFunction>() { MicronPinFunction.OSCI, MicronPinFunction.OSCO }, new List<OptionItem>() { OptionItem.External_OscillatorClock }));
                        removeOptionList.Add(new Tuple<List<MicronPinFunction>, List<OptionItem>>(new List<MicronPinFunction>() { MicronPinFunction.RESET }, new List<OptionItem>() { OptionItem.Reset }));
                        removeOptionList.Add(new Tuple<List<MicronPinFunction>, List<OptionItem>>(new List<MicronPinFunction>() { MicronPinFunction.PA4, MicronPinFunction.INT0, MicronPinFunction.INT1, MicronPinFunction.INT2, MicronPinFunction.INT3, MicronPinFunction.INT4, MicronPinFunction.INT5, MicronPinFunction.INT6, }, new List<OptionItem>() { OptionItem.INT }));
                        foreach (Tuple<List<MicronPinFunction>, List<OptionItem>> current in removeOptionList)
                        {
                            // An option is dropped only when the pin supports none of the listed
                            // functions, so a pin supporting just INT2 still keeps INT.
                            if (current.Item1.All(function => !definitionPin.Supports(function)))
                            {
                                foreach (var remove in current.Item2)
                                {
                                    currentPin.Option.Remove(remove);
                                }
                            }
                        }
                        Dictionary<OptionItem, PinIoModeType> modeList = new Dictionary<OptionItem, PinIoModeType>();
                        modeList.Add(OptionItem.External_OscillatorClock, PinIoModeType.Osc);
                        modeList.Add(OptionItem.Reset, PinIoModeType.Reset);
                        // Osc is listed before Reset and the loop stops at the first enabled
                        // switch, so a pin with both enabled gets Osc.
                        foreach (var current in modeList)
                        {
                            if (PinOptionCompare<SwitchType>(currentPin, current.Key, SwitchType.Enabled))
                            {
                                currentPin.Option.Add(OptionItem.PinIOMode, current.Value, 0);
                                break;
                            }
                        }
                        // A pin with neither switch enabled falls back to InOut, which guarantees
                        // PinIOMode exists for the checks below.
                        if (!currentPin.Option.ContainsKey(OptionItem.PinIOMode))
                        {
                            currentPin.Option.Add(OptionItem.PinIOMode, PinIoModeType.InOut, 3);
                        }
                        if (PinOptionCompare(currentPin, OptionItem.PinIOMode, PinIoModeType.Reset))
                        {
                            // Any pin in Reset mode turns on the chip-level ExternalReset switch.
                            this.BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Enabled, 1);
                        }
                        if (!PinOptionCompare(currentPin, OptionItem.PinIOMode, PinIoModeType.InOut))
                        {
                            // Interrupts are kept only on InOut pins, so Osc and Reset pins lose
                            // INT here before the INT_Number step.
                            currentPin.Option.Remove(OptionItem.INT);
                        }
                        if (PinOptionCompare<SwitchType>(currentPin, OptionItem.INT, SwitchType.Enabled))
                        {
                            // PA4 is added first, so a pin supporting it gets -1 ahead of any INTn
                            // number; otherwise the first supported INTn gives its own index, such
                            // as 2 for INT2.
                            Dictionary<MicronPinFunction, int> intModeList = new Dictionary<MicronPinFunction, int>();
                            intModeList.Add(MicronPinFunction.PA4, -1);
                            intModeList.Add(MicronPinFunction.INT0, 0);
                            intModeList.Add(MicronPinFunction.INT1, 1);
                            intModeList.Add(MicronPinFunction.INT2, 2);
                            intModeList.Add(MicronPinFunction.INT3, 3);
                            intModeList.Add(MicronPinFunction.INT4, 4);
                            intModeList.Add(MicronPinFunction.INT5, 5);
                            intModeList.Add(MicronPinFunction.INT6, 6);
                            foreach (var current in intModeList)
                            {
                                if (definitionPin.Supports(current.Key))
                                {
                                    currentPin.Option.Add(OptionItem.INT_Number, current.Value, current.Value);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Chip defaults are filled only after every pin is processed: ExternalReset is
            // Disabled when no pin set it, and Oscillator is INT when nothing earlier added it.
            if (!this.BaseViewBinFile.Option.ContainsKey(OptionItem.ExternalReset))
            {
                this.BaseViewBinFile.Option.Add(OptionItem.ExternalReset, SwitchType.Disabled, 0);
            }
            if (!this.BaseViewBinFile.Option.ContainsKey(OptionItem.Oscillator))
            {
                this.BaseViewBinFile.Option.Add(OptionItem.Oscillator, OscillatorType.INT, 1);
            }
        }

        /// <summary>
        /// Both register maps are built anew on each access; their layouts live in the Map
        /// namespace.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map.Map_NY8E_OptionRegister();

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map.Map_NY8E_PinsOptionRegister();
    }
}
