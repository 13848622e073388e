/*
 * Adapts a binary image read by the Quaneno.Bin library into the program's bin-file model for NY8
 * mask-ROM bodies. Construction does all the reading in a fixed order. It resolves the body and
 * program ROM size from the chip's OTP part description and picks a recommended IC. Next it loads
 * the mask configuration from the tail of the program ROM, and only if that succeeds does it
 * decode the instruction words. Failures inside those steps are recorded in ErrorCode or leave
 * state unset rather than thrown. Convert and SetConfig then carry the decoded instructions and
 * settings over to a target body.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using TrimOffset = Quaneno.Bin.Core.Options.TrimOffset;


namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Wraps one Quaneno.Bin.Core.IBinFile and answers the IBinFile members from it. Most lookups
    /// return to the wrapped file's chip OTP part description through MaskRomManager rather than
    /// using a stored body.
    /// </summary>
    internal class QuanenoBinFile : IBinFile
    {
        /// <summary>
        /// The library file read by every later step, including the SetInstructionSize getter, so
        /// Initialization assigns it before anything else.
        /// </summary>
        private Quaneno.Bin.Core.IBinFile _binFile;
        /// <summary>
        /// Filled by ReadConfig and read by SetConfig. It stays null when ReadConfig is not reached
        /// or fails before the body lookup, and SetConfig then returns without copying anything.
        /// </summary>
        private IMicronMaskRom _maskConfig;
        /// <summary>
        /// (MaskRomId)(-1) marks that no displayable replacement body was found; SetConfig treats a
        /// target with that id as nothing to copy into.
        /// </summary>
        private MaskRomId _recommendedIc;
        private ushort _instructionSize;

        /// <summary>
        /// Body selection is off for this file type and no body ordering is supplied.
        /// </summary>
        public override bool SelectBody { get { return false; } }
        public override IComparer<string> BodyComparer { get { return null; } }

        public override bool HasConfig { get; protected set; } = true;
        public override bool IsQuaneno { get; } = true;

        /// <summary>
        /// Failures inside ReadConfig and Instructions are caught and recorded, so callers should
        /// check ErrorCode and OriginalInstructions after construction.
        /// </summary>
        internal QuanenoBinFile(string fileName, Quaneno.Bin.Core.IBinFile binFile)
        {
            Initialization(fileName, binFile);
        }

        public override bool TryGetOption<T>(OptionItem optionItem, out Bin.Core.Option<T> value)
        {
            // Only PagingMode is searched pin by pin; every other option is answered by the
            // wrapped file.
            if (new OptionItem[] { OptionItem.PagingMode }.Any(item => item == optionItem))
            {
                // A null pin list is treated as empty, which makes the method return false with a
                // null value.
                var pins = _binFile.GetPins<KeyValuePair<PinType, Bin.Core.IOption>>() ?? new List<KeyValuePair<PinType, Bin.Core.IOption>>();
                bool result = false;
                value = null;
                foreach (var item in pins)
                {
                    // Each call overwrites value and result, so a loop that ends without returning
                    // leaves the last pin's outcome. A single pin giving NoOption ends with true
                    // and that NoOption value, while NoOption followed by a pin without the option
                    // ends with false.
                    result = item.Value.TryGetOption<T>(optionItem, out value);
                    if (result)
                    {
                        if (value is Bin.Core.Option<SwitchType> bk)
                        {
                            // A switch set to NoOption is passed over so that a later pin with a
                            // real setting wins.
                            if (bk.Value == SwitchType.NoOption) continue;
                            return true;
                        }
                        return true;
                    }
                }
                return result;
            }
            else
            {
                return _binFile.TryGetOption<T>(optionItem, out value);
            }
        }

        private void Initialization(string fileName, Quaneno.Bin.Core.IBinFile binFile)
        {
            // Set before the size lookup because SetInstructionSize may overwrite it with
            // InstructionSizeError.
            ErrorCode = BinBufferErrorCode.ReadSuccess;
            _binFile = binFile;
            IcBody = _binFile.Chip.OtpPN.GetDescription();
            _instructionSize = SetInstructionSize;
            // The first choice is the body matching the chip's own part description.
            _recommendedIc = MaskRomManager.GetBody(IcBody).Id;

            // Candidates are bodies displayed as mask ROMs that also appear in this chip's change
            // list, kept in BodyList order.
            var bodys = BodyConstantService.BodyList(this).Where(BodyConstantService.GetMaskRomDisplay).Where(item => BinFileUtility.NY8ChangeBodyList(_binFile.Chip.OtpPN).Contains(item)).ToArray();
            // If the chip's own body is not a candidate, the first candidate is used instead, or
            // -1 when there are none.
            if (!bodys.Contains(_recommendedIc))
            {
                _recommendedIc = bodys.Length == 0 ? (MaskRomId)(-1) : bodys[0];
            }
            // A zero size means the body was not found or has no program ROM, and ErrorCode
            // already holds InstructionSizeError. FileName, FolderFileName and FileSize are then
            // left unset, since ReadConfig records them.
            if (InstructionSize == 0) return;
            // Instructions are decoded only after a configuration loads; a false result leaves
            // OriginalInstructions unset without changing ErrorCode.
            if (!ReadConfig(fileName)) return;
            Instructions(fileName);
        }

        /// <summary>
        /// Settable after construction. RecommendedIc keeps the choice made from the initial value,
        /// but GenerateConvertWarningMessage reads the current one.
        /// </summary>
        public override string IcBody { get; set; }
        public override MaskRomId RecommendedIc => _recommendedIc;

        /// <summary>
        /// Returns the value cached during Initialization, so the lookup and its error flagging run
        /// only once.
        /// </summary>
        internal sealed override ushort InstructionSize => _instructionSize;


        /// <summary>
        /// A getter with a side effect: besides the size in words it may set ErrorCode.
        /// </summary>
        private ushort SetInstructionSize
        {
            get
            {
                var id = MaskRomManager.GetBody(_binFile.Chip.OtpPN.GetDescription());
                // The first entry whose id matches the chip's body decides the result, even if
                // later entries share the id.
                foreach (var item in BodyConstantService.Bodys)
                {
                    if (item.MaskRomId == id.Id)
                    {
                        // A matching entry with size 0 still flags an error, and the 0 returned
                        // makes Initialization stop early.
                        if (item.ProgramRomSizeInWord == 0)
                            ErrorCode = BinBufferErrorCode.InstructionSizeError;
                        return item.ProgramRomSizeInWord;
                    }
                }
                // No entry matched the body, so the error is flagged and size 0 is reported.
                ErrorCode = BinBufferErrorCode.InstructionSizeError;
                return 0;
            }
        }

        public override FamilyType Family
        {
            get
            {
                // Recomputed from the chip's part description on each read, not cached.
                return BodyConstantService.GetMaskRomFamilyType(MaskRomManager.GetBody(_binFile.Chip.OtpPN.GetDescription()).Id);
            }
        }

        public override string Client { get { return _binFile.Client; } }

        protected sealed override void Instructions(string fileName)
        {
            try
            {
                var list = new List<ushort>();
                var sour = _binFile.GetRawData(RawDataType.ProgramRom).Buffer;
                // ProgramRomEnd is used as the count of 16-bit words to decode; a missing option
                // ends up in the catch below.
                var max = _binFile.GetOption<long>(OptionItem.ProgramRomEnd).Value;
                for (ushort i = 0; i < max; i++)
                {
                    // Each word is two bytes, low byte first, stored complemented. Bytes 0x34 then
                    // 0x12 give 0x1234, and 0xFFFF - 0x1234 = 0xEDCB. A buffer shorter than 2 ×
                    // max bytes throws and is caught.
                    list.Add((ushort)(0xffff - ((sour[i * 2 + 1] << 8) | sour[i * 2])));
                }
                // Assigned only after every word is read, so a failure part way leaves
                // OriginalInstructions as it was.
                OriginalInstructions = new Instructions(list, Family, MaskRomManager.GetBody(_binFile.Chip.OtpPN.GetDescription()).Id);
            }
            catch
            {
                // Any failure, from a missing option to a short buffer, is recorded here instead
                // of thrown.
                ErrorCode = BinBufferErrorCode.InstructionsError;
            }
        }

        protected sealed override bool ReadConfig(string fileName)
        {
            try
            {
                // Path, name and size are recorded first, so they stay set even when the
                // configuration load later returns false.
                FolderFileName = fileName;
                FileName = System.IO.Path.GetFileName(fileName);
                FileSize = (uint)new System.IO.FileInfo(fileName).Length;
                // The configuration comes from the last 32 bytes of the program ROM buffer. A
                // buffer under 32 bytes gives a negative index, and the method returns false.
                byte[] _buffer = new byte[32];
                var sour = _binFile.GetRawData(RawDataType.ProgramRom).Buffer;
                for (long i = sour.Length - 32; i < sour.Length; i++)
                {
                    _buffer[i - (sour.Length - 32)] = sour[i];
                }
                // If the body is not an IMicronMaskRom, the cast throws and the catch turns that
                // into false.
                _maskConfig = (IMicronMaskRom)MaskRomManager.GetBody(_binFile.Chip.OtpPN.GetDescription());
                NY8ConfigBlockConvertConfig ny8ConvertConfig = null;
                // When the file stores an NY8ConfigBlockConvertConfig, it drives the load
                // directly.
                if (_binFile.TryGetOption(OptionItem.WordLengthBigEndian, out Bin.Core.Option<IConfigData> op)) //存在兼容舊版NY Converter 儲存範例
                    ny8ConvertConfig = op.Value as NY8ConfigBlockConvertConfig;
                if (ny8ConvertConfig != null)
                {
                    // _maskConfig is passed by ref, so LoadFrom may replace the instance rather
                    // than fill it.
                    ConfigBlockConverter.LoadFrom(_buffer, ref _maskConfig, 0, ny8ConvertConfig);
                }
                else
                {
                    //NY8AXXXD.X ICP 寫入方式 不知道原始寫in config 數值
                    if (_binFile.TryGetOption(OptionItem.OscillatorClockType, out Bin.Core.Option<OscillatorClockType> oscillatorClockType))
                    {
                        // Revision 3 is assumed unless the file carries a ConfigurationRevisionID
                        // option.
                        int revisionID = 3;
                        if (_binFile.TryGetOption(OptionItem.ConfigurationRevisionID, out Bin.Core.Option<int> revision))
                        {
                            revisionID = revision.Value;
                        }
                        // The oscillator option goes through OscillatorClockTypeConverter, which
                        // falls back to x08000H for unmapped values.
                        ConfigBlockConverter.LoadFrom(_buffer, ref _maskConfig, 0, new NY8ConfigBlockConvertConfig()
                        {
                            ExternalOscillatorClock = OscillatorClockTypeConverter.Convert(oscillatorClockType.Value),
                            ConfigVersion = revisionID
                        });
                    }
                    else
                    {
                        // With neither stored converter settings nor an oscillator option the
                        // block cannot be decoded, so Initialization skips the instructions.
                        return false;
                    }
                }
                // Trim is applied only when the file holds a Quaneno_PCode application chunk and a
                // TrimOffset option; this step needs _maskConfig to be an NY8MaskRom.
                if (BinFileManager.IsContainApplicationChunk(_binFile, Quaneno.Tools.ToolId.Quaneno_PCode) && _binFile.TryGetOption(OptionItem.TrimOffset, out Bin.Core.Option<TrimOffset> trimOffset))
                {
                    (_maskConfig as NY8MaskRom).TrimSetting = TrimOffsetConverter.Convert(trimOffset.Value);
                }
                return true;
            }
            catch
            {
                // Any exception during the load is reported as false, with ErrorCode left
                // unchanged.
                return false;

            }
        }

        /// <summary>
        /// Every original instruction is copied one to one into its Quaneno instruction list. The
        /// result is false only when there are no instructions at all.
        /// </summary>
        internal override Tuple<bool, List<MessageInformation>> Convert(ConvertConfig config)
        {
            var count = 0;
            // Earlier converted lists are cleared before copying, so each call starts the
            // per-instruction lists afresh.
            OriginalInstructions.ClearQuanenoInstruction(true);
            OriginalInstructions.TargetIcBody = config.TargetIcBody;
            foreach (var item in OriginalInstructions)
            {

                item.QuanenoInstructions.Add(item.IrType, item.Register, item.Constant, item.Bit, true, false);
                count++;
            }

            // Warnings for the target are produced even when nothing was copied.
            return Tuple.Create(count != 0, GenerateConvertWarningMessage(config.TargetIcBody));
        }

        /// <summary>
        /// Returns an empty list when no rule matches. Each rule pairs the source body, resolved
        /// from the current IcBody, with the requested target body.
        /// </summary>
        public override List<MessageInformation> GenerateConvertWarningMessage(MaskRomId targetIcBody)
        {
            var list = new List<MessageInformation>();
            // NY8AE51D to NY8AE51F raises W0013 with the source name, the target name and the text
            // "EEPROM".
            if (new MaskRomId[] { MaskRomId.NY8AE51D }.Any(body => body == MaskRomManager.GetBody(IcBody).Id) &&
                new MaskRomId[] { MaskRomId.NY8AE51F }.Any(body => body == targetIcBody))
            { list.Add(new MessageInformation(MessageType.Warning, Quaneno.BelnoRen.Core.ErrorCode.W0013, IcBody.Replace(), targetIcBody.GetDescription().Replace(), "EEPROM")); }
            // NY8B061D or NY8B062D2 moving to any of four E or F bodies raises W000C with the
            // target name.
            if (new MaskRomId[] { MaskRomId.NY8B061D, MaskRomId.NY8B062D2 }.Any(body => body == MaskRomManager.GetBody(IcBody).Id) &&
                new MaskRomId[] { MaskRomId.NY8B061E, MaskRomId.NY8B062E, MaskRomId.NY8B062E2, MaskRomId.NY8B062F2 }.Any(body => body == targetIcBody))
            { list.Add(new MessageInformation(MessageType.Warning, Quaneno.BelnoRen.Core.ErrorCode.W000C, targetIcBody.GetDescription().Replace())); }
            // NY8BM61D_AN to NY8BM62D_AN warns only if the program uses certain registers, so this
            // rule reads OriginalInstructions.
            if (new MaskRomId[] { MaskRomId.NY8BM61D_AN }.Any(body => body == MaskRomManager.GetBody(IcBody).Id) &&
                new MaskRomId[] { MaskRomId.NY8BM62D_AN }.Any(body => body == targetIcBody))
            {
                // Matches any instruction other than SFUN whose register operand is 0x10 or 0x13;
                // one such instruction is enough for W0016.
                if (OriginalInstructions.Any(instruction => instruction.IrType != IrType.SFUN && new[] { 0x10, 0x13 }.Any(register => register == instruction.Register)))
                    list.Add(new MessageInformation(MessageType.Warning, Quaneno.BelnoRen.Core.ErrorCode.W0016, targetIcBody.GetDescription().Replace()));
            }
            return list;
        }

        /// <summary>
        /// Copies this file's option and pin settings into maskRom; both sides must be NY8 mask
        /// ROMs.
        /// </summary>
        public override void SetConfig(IMaskRom maskRom)
        {
            var thisConfig = _maskConfig as NY8MaskRom;
            var saveConfig = maskRom as NY8MaskRom;
            // Nothing is copied unless both configs are NY8MaskRom and the target has a real id.
            // The value -1 is the same sentinel used for RecommendedIc.
            if (thisConfig == null || saveConfig == null || maskRom.Id == (MaskRomId)(-1)) return;
            // Maps the target body id to its definition, rebuilt on each call. Some ids share a
            // class: NY8A051 and NY8A051A, NY8B062E and NY8B062E2, while NY8B062F2 uses
            // NY8B062F1_Definition.
            var definitions = new Dictionary<MaskRomId, IQuaneno_Body_Definition>()
            {
                {MaskRomId.NY8A050D2,new NY8A050D_Definition() },
                {MaskRomId.NY8A050E,new NY8A050E_Definition() },
                {MaskRomId.NY8A050E1,new NY8A050E1_Definition() },

                {MaskRomId.NY8A051 ,new NY8A051A_Definition() },
                {MaskRomId.NY8A051A,new NY8A051A_Definition() },
                {MaskRomId.NY8A056,new NY8A056A_Definition() },

                {MaskRomId.NY8A051B,new NY8A051B_Definition() },
                {MaskRomId.NY8A051C,new NY8A051C_Definition() },
                {MaskRomId.NY8A051D,new NY8A051D_Definition() },
                {MaskRomId.NY8A051E,new NY8A051E_Definition() },
                {MaskRomId.NY8A051F,new NY8A051F_Definition() },
                {MaskRomId.NY8A051G,new NY8A051G_Definition() },
                {MaskRomId.NY8A051H,new NY8A051H_Definition() },
                {MaskRomId.NY8A051H1,new NY8A051H1_Definition() },
                {MaskRomId.NY8A051J,new NY8A051J_Definition() },
                {MaskRomId.NY8A051K,new NY8A051K_Definition() },
                {MaskRomId.NY8A051L,new NY8A051L_Definition() },
                { MaskRomId.NY8A052E,new NY8A052E_Definition() },

                {MaskRomId.NY8A053B,new NY8A053B_Definition() },
                {MaskRomId.NY8A053D,new NY8A053D_Definition() },
                {MaskRomId.NY8A053E,new NY8A053E_Definition() },
               
                {MaskRomId.NY8A054A,new NY8A054A_Definition() },
                {MaskRomId.NY8A054D,new NY8A054D_Definition() },
                {MaskRomId.NY8A054E,new NY8A054E_Definition() },
                {MaskRomId.NY8A054E1,new NY8A054E1_Definition() },

                {MaskRomId.NY8AE51D,new NY8AE51D_Definition() },             
                {MaskRomId.NY8AE51F,new NY8AE51F_Definition() },

                {MaskRomId.NY8B061D,new NY8B061D_Definition() },
                {MaskRomId.NY8B061E,new NY8B061E_Definition() },

                {MaskRomId.NY8B062A,new NY8B062A_Definition() },
                {MaskRomId.NY8B062B,new NY8B062B_Definition() },
                {MaskRomId.NY8B062D2,new NY8B062D_Definition() },
                {MaskRomId.NY8B062E,new NY8B062E_Definition() },
                {MaskRomId.NY8B062E2,new NY8B062E_Definition() },
                {MaskRomId.NY8B062F2,new NY8B062F1_Definition() },

                {MaskRomId.NY8BM61D_AN,new NY8BM61D_Definition() },
                {MaskRomId.NY8BM62D_AN,new NY8BM62D_Definition() },
            };
            // Body-level options are applied before pins. A target without a definition skips this
            // step but still gets the generic pin copy below.
            if (definitions.ContainsKey(maskRom.Id))
                definitions[maskRom.Id].OptionSetting(thisConfig, saveConfig);
            // Each source pin is matched to target pins with the same Feet and Port. Unmatched
            // target pins keep their settings, and several matches all receive the same values.
            foreach (NY8MicronPin thisPin in thisConfig.Pins.ToList().Cast<NY8MicronPin>().ToList())
            {
                var toPins = saveConfig.Pins.ToList().Cast<NY8MicronPin>().Where(savePath => savePath.Feet == thisPin.Feet && savePath.Port == thisPin.Port);
                foreach (var toPin in toPins)
                {
                    toPin.Type = thisPin.Type;
                    toPin.IrTx = thisPin.IrTx;
                    toPin.AnalogInput = thisPin.AnalogInput;
                    toPin.LargeSink = thisPin.LargeSink;
                    toPin.ConstantSink = thisPin.ConstantSink;
                    toPin.PwmOutput = thisPin.PwmOutput;
                    toPin.BuzzerOutput = thisPin.BuzzerOutput;
                    toPin.LargeDrive = thisPin.LargeDrive;
                    toPin.SmallSink = thisPin.SmallSink;
                    toPin.OutputCurrent = thisPin.OutputCurrent;
                    toPin.InputTypeRegisterControl = thisPin.InputTypeRegisterControl;
                    toPin.ExtClkInput = thisPin.ExtClkInput;
                    toPin.ExVHRef = thisPin.ExVHRef;
                    toPin.ExtIntInput = thisPin.ExtIntInput;
                    // The definition hook runs after the fourteen generic fields, so it can
                    // override any of them for this body.
                    if (definitions.ContainsKey(maskRom.Id))
                        definitions[maskRom.Id].PinOptionSetting(thisConfig, saveConfig, thisPin, toPin);
                }
            }
        }

        /// <summary>
        /// NY8 OTP 與 NY8 MaskRom 外部震盪器對應表
        /// </summary>
        private static class OscillatorClockTypeConverter
        {
            /// <summary>
            /// Six oscillator types map one to one onto IRC frequencies.
            /// </summary>
            private static readonly Dictionary<OscillatorClockType, IrcFreq> COLLECTION = new Dictionary<OscillatorClockType, IrcFreq>
            {
                { OscillatorClockType.x06000H, IrcFreq._24576 },
                { OscillatorClockType.x08000H, IrcFreq._32768 },
                { OscillatorClockType.x10000H, IrcFreq._65536 },
                { OscillatorClockType.x12000H, IrcFreq._73728 },
                { OscillatorClockType.x16000H, IrcFreq._90112 },
                { OscillatorClockType.x20000H, IrcFreq._131072 },
            };

            private static OscillatorClockType DEFAULT_VALUE { get { return OscillatorClockType.x08000H; } }

            /// <summary>
            /// An unmapped type is swapped for the default key, so it yields IrcFreq._32768 instead
            /// of throwing.
            /// </summary>
            internal static IrcFreq Convert(OscillatorClockType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

            /// <summary>
            /// The reverse lookup returns the key holding that frequency; frequencies outside the
            /// table give the default x08000H.
            /// </summary>
            internal static OscillatorClockType Convert(IrcFreq value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value) return item.Key;
                    }
                }
                return DEFAULT_VALUE;
            }
        }

        /// <summary>
        /// Maps each trim step of the Bin options enum onto the same-named Quaneno.Core value. The
        /// table has 41 entries, from 100 percent negative through None to 100 percent positive in
        /// 5 percent steps.
        /// </summary>
        private static class TrimOffsetConverter
        {
            private static readonly Dictionary<TrimOffset, Quaneno.Core.TrimOffset> COLLECTION = new Dictionary<TrimOffset, Quaneno.Core.TrimOffset>
            {
                { TrimOffset.NegativePercent100, Quaneno.Core.TrimOffset.NegativePercent100 },
                { TrimOffset.NegativePercent95, Quaneno.Core.TrimOffset.NegativePercent95 },
                { TrimOffset.NegativePercent90, Quaneno.Core.TrimOffset.NegativePercent90 },
                { TrimOffset.NegativePercent85, Quaneno.Core.TrimOffset.NegativePercent85 },
                { TrimOffset.NegativePercent80, Quaneno.Core.TrimOffset.NegativePercent80 },
                { TrimOffset.NegativePercent75, Quaneno.Core.TrimOffset.NegativePercent75 },
                { TrimOffset.NegativePercent70, Quaneno.Core.TrimOffset.NegativePercent70 },
                { TrimOffset.NegativePercent65, Quaneno.Core.TrimOffset.NegativePercent65 },
                { TrimOffset.NegativePercent60, Quaneno.Core.TrimOffset.NegativePercent60 },
                { TrimOffset.NegativePercent55, Quaneno.Core.TrimOffset.NegativePercent55 },
                { TrimOffset.NegativePercent50, Quaneno.Core.TrimOffset.NegativePercent50 },
                { TrimOffset.NegativePercent45, Quaneno.Core.TrimOffset.NegativePercent45 },
                { TrimOffset.NegativePercent40, Quaneno.Core.TrimOffset.NegativePercent40 },
                { TrimOffset.NegativePercent35, Quaneno.Core.TrimOffset.NegativePercent35 },
                { TrimOffset.NegativePercent30, Quaneno.Core.TrimOffset.NegativePercent30 },
                { TrimOffset.NegativePercent25, Quaneno.Core.TrimOffset.NegativePercent25 },
                { TrimOffset.NegativePercent20, Quaneno.Core.TrimOffset.NegativePercent20 },
                { TrimOffset.NegativePercent15, Quaneno.Core.TrimOffset.NegativePercent15 },
                { TrimOffset.NegativePercent10, Quaneno.Core.TrimOffset.NegativePercent10 },
                { TrimOffset.NegativePercent5, Quaneno.Core.TrimOffset.NegativePercent5 },
    
                { TrimOffset.None, Quaneno.Core.TrimOffset.None },
    
                { TrimOffset.PositivePercent5, Quaneno.Core.TrimOffset.PositivePercent5 },
                { TrimOffset.PositivePercent10, Quaneno.Core.TrimOffset.PositivePercent10 },
                { TrimOffset.PositivePercent15, Quaneno.Core.TrimOffset.PositivePercent15 },
                { TrimOffset.PositivePercent20, Quaneno.Core.TrimOffset.PositivePercent20 },
                { TrimOffset.PositivePercent25, Quaneno.Core.TrimOffset.PositivePercent25 },
                { TrimOffset.PositivePercent30, Quaneno.Core.TrimOffset.PositivePercent30 },
                { TrimOffset.PositivePercent35, Quaneno.Core.TrimOffset.PositivePercent35 },
                { TrimOffset.PositivePercent40, Quaneno.Core.TrimOffset.PositivePercent40 },
                { TrimOffset.PositivePercent45, Quaneno.Core.TrimOffset.PositivePercent45 },
                { TrimOffset.PositivePercent50, Quaneno.Core.TrimOffset.PositivePercent50 },
                { TrimOffset.PositivePercent55, Quaneno.Core.TrimOffset.PositivePercent55 },
                { TrimOffset.PositivePercent60, Quaneno.Core.TrimOffset.PositivePercent60 },
                { TrimOffset.PositivePercent65, Quaneno.Core.TrimOffset.PositivePercent65 },
                { TrimOffset.PositivePercent70, Quaneno.Core.TrimOffset.PositivePercent70 },
                { TrimOffset.PositivePercent75, Quaneno.Core.TrimOffset.PositivePercent75 },
                { TrimOffset.PositivePercent80, Quaneno.Core.TrimOffset.PositivePercent80 },
                { TrimOffset.PositivePercent85, Quaneno.Core.TrimOffset.PositivePercent85 },
                { TrimOffset.PositivePercent90, Quaneno.Core.TrimOffset.PositivePercent90 },
                { TrimOffset.PositivePercent95, Quaneno.Core.TrimOffset.PositivePercent95 },
                { TrimOffset.PositivePercent100, Quaneno.Core.TrimOffset.PositivePercent100 },
            };

            private static TrimOffset DEFAULT_VALUE { get { return TrimOffset.None; } }

            /// <summary>
            /// Values missing from the table fall back to None rather than throwing.
            /// </summary>
            internal static Quaneno.Core.TrimOffset Convert(TrimOffset value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

            /// <summary>
            /// Because the table is one to one, at most one key matches; values absent from it give
            /// None.
            /// </summary>
            internal static TrimOffset Convert(Quaneno.Core.TrimOffset value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value) return item.Key;
                    }
                }
                return DEFAULT_VALUE;
            }
        }
    }
}
