/*
 * Supplies the pieces for converting an NY5 program to an IxbeZo target body. A validator runs a
 * fixed list of rules into a message collector. A command rewriter bumps the first argument of
 * mute_on and mute_off. A factory turns the source options into a list of ASM option changes,
 * removals and additions. A pin remapper pairs source pins with target body pins. A symbol
 * resolver looks up pin and port symbols. The remapper's Mappings and lookups stay empty, and
 * return pins unchanged, until LoadFrom has run.
 */
using Quaneno.Core;
namespace Quaneno.QCode.Compiler.NY45.QcConverter.ToIxbeZo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.NY45.IOPinMappings;
    using Quaneno.QCode.Compiler.NY45.QcConverter.Validators;
    using Quaneno.QCode.Compiler.NY45.Services;
    using Quaneno.QCode.Compiler.QcConverter;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Syntax.Transform;
    using Quaneno.Util;

    /// <summary>
    /// Runs the pre-conversion checks for a given target body.
    /// </summary>
    internal class NY5ToIxbeZoConvertValidator
    {
        private Quaneno.Core.IMaskRom targetBody;
        private IEnumerable<IQcConvertValidateRule> rules;

        public NY5ToIxbeZoConvertValidator(Quaneno.Core.IMaskRom targetBody)
        {
            this.targetBody = targetBody;
            // The rules run in this list order, so their messages reach the collector in this
            // order too.
            this.rules = new List<IQcConvertValidateRule>(new IQcConvertValidateRule[] 
            {
                new OptionValidateRule(),
                new NotSupportedValidateRule(),
                new SymbolValidateRule(),
                new PlayVWithSpeedValidateRule(),
            });
        }

        /// <summary>
        /// 驗證轉換前的模式檔是否有足夠資訊可以進行轉換
        /// </summary>
        public void Validate(IQcConvertMessageCollector ec, IServiceProvider provider)
        {
            // Every rule runs against the same collector. A rule reports problems as messages
            // rather than stopping the loop.
            foreach(var rule in rules)
            {
                rule.Validate(ec, targetBody, provider);
            }
        }
    }

    /// <summary>
    /// Rewrites single command arguments during conversion, looking up a handler by command id.
    /// </summary>
    internal class NY5ToIxbeZoModifyCmdArgSetting : IModifyCmdArgSetting
    {
        /// <summary>
        /// Returns true only when a handler exists and gives a non-empty replacement. For mute_on
        /// with index 0 and first argument "10", replace becomes "11" and the result is true. For
        /// index 1 the handler returns null, so replace is null and the result is false.
        /// </summary>
        public bool CheckModify(string id, int index, IEnumerable<string> args, out string replace)
        {
            // The third argument, true, makes the match case-insensitive, so "MUTE_ON" also finds
            // the handler.
            var handler = handlers.FirstOrDefault(h => string.Compare(h.Id, id, true) == 0);

            if(handler == null)
            {
                replace = string.Empty;
                return false;
            }

            replace = handler.Check(index, args);
            return !string.IsNullOrEmpty(replace);
        }

        /// <summary>
        /// Shared by all instances and filled once by the static constructor before first use.
        /// </summary>
        private static List<Handler> handlers;

        static NY5ToIxbeZoModifyCmdArgSetting()
        {
            handlers = new List<Handler>();

            handlers.Add(new Handler()
            {
                Id = "mute_on",
                Check = checkMuteOnOff
            });

            handlers.Add(new Handler()
            {
                Id = "mute_off",
                Check = checkMuteOnOff
            });
        }

        private class Handler
        {
            public string Id {get;set;}
            public Func<int, IEnumerable<string>, string> Check;
        }

        /// <summary>
        /// Only the first argument is rewritten: its parsed integer plus one, e.g. "99" becomes
        /// "100". ElementAt throws ArgumentOutOfRangeException when args is empty.
        /// </summary>
        private static string checkMuteOnOff(int index, IEnumerable<string> args)
        {
            if(index != 0)
            {
                return null;
            }

            int timerValue = Quaneno.Core.StringUtils.ParseInteger(args.ElementAt(index), 1024);

            return (timerValue + 1).ToString();
        }
    }

    internal static class NY5ToIxbeZoOptionSettingSimpleFactory
    {
        /// <summary>
        /// Collects option edits for the ASM section, including the target name, removals of
        /// options the target lacks, the clock, reset mode, key scan, power-on and byte load
        /// settings. Several choices read the program options, IO info and MDB service from the
        /// provider. The setting is returned unapplied.
        /// </summary>
        public static SimpleOptionTransformSetting Create(Quaneno.Core.IMaskRom targetBody, IServiceProvider provider)
        {
            var s = new SimpleOptionTransformSetting();

            // The target body id text becomes the new TARGET value.
            var body = targetBody.Id.ToString();

            //一般狀況修改名稱就可以
            s.ChangeExistOption(OptionId.TARGET.QcText(), body, SectionId.ASM);
            s.RemoveExistOption(OptionId.SLIC.QcText(), SectionId.ASM); //暫時拿掉
            s.RemoveExistOption("Action", SectionId.ASM); //暫時拿掉
            s.RemoveExistOption("QIO", SectionId.ASM);
            s.RemoveExistOption("Melody", SectionId.ASM);

            s.AddNewOption(OptionId.HELPCODE.QcText(), "Enable", SectionId.ASM);

            //處理OTP Setting
            var options = provider.GetService<IOptionService>();
            var io = provider.GetService<INY45IoInfo>();
            //處理不支援的OTP
            var otp = provider.GetService<IMdbService>();
            // Dropped unconditionally, whatever its source value.
            s.RemoveExistOption(OptionId.INTERRUPT_CHECK_METHOD.QcText(), SectionId.ASM);

            //時脈
            var clock = options.Clock;
            // With an MDB present the clock is forced to 2MHz, whatever the configured value.
            if(otp.HasMdb)
            {
                clock = SystemClock.CLOCK_2MHZ;
            }

            // Stays empty when the clock is neither 1MHz nor 2MHz.
            string strClock = string.Empty;

            if(clock == SystemClock.CLOCK_1MHZ)
            {
                strClock = "1MHz";
            }
            else if(clock == SystemClock.CLOCK_2MHZ)
            {
                strClock = "2MHz";
            }

            // OSC is written only when the effective clock differs from the configured one, which
            // here happens only through the MDB override. Example: configured 1MHz with an MDB
            // gives OSC "2MHz", changed if already set and added if not.
            if(options.Clock != clock)
            {
                if(options.IsOptionSet(OptionId.OSC))
                {
                    s.ChangeExistOption(OptionId.OSC.QcText(), strClock, SectionId.ASM);
                }
                else
                {
                    s.AddNewOption(OptionId.OSC.QcText(), strClock, SectionId.ASM);
                }
            }
            


            var mrom = Quaneno.Core.OtpManager.GetBody(targetBody.Id.ToString());

            // When the body is found with a known chip family, the bank load, ROM security and
            // analog trim options are removed.
            if (mrom != null && mrom.Family != Quaneno.Core.ChipFamily.UNKNOWN)
            {
                s.RemoveExistOption(OptionId.BANK_LOAD.QcText(), SectionId.ASM);
                s.RemoveExistOption(OptionId.ROM_SECURITY.QcText(), SectionId.ASM);
                s.RemoveExistOption(OptionId.ANALOG_TRIM.QcText(), SectionId.ASM);
            }


            //處理重置情況
            if(options.IsOptionSet(OptionId.RESET_MODE))
            {
                var v = (ResetMode)options.GetValue(OptionId.RESET_MODE);

                // 100K is used when the IO info reports the pull-high resistor as UNKNOWN.
                var prResistor = Quaneno.Core.PullHighR._100K; //預設;

                if(io.PullHighResistor != Quaneno.Core.PullHighR.UNKNOWN)
                {
                    prResistor = io.PullHighResistor;
                }

                switch (v)
                {
                    case ResetMode.DirectResetLowForPFunction:
                        // Any resistor other than 100K selects the 20K variant of the reset mode.
                        if(prResistor == Quaneno.Core.PullHighR._100K)
                        {
                            s.ChangeExistOption(OptionId.RESET_MODE.QcText(), ResetMode.DirectResetLowPFunctionPullHigh100K.QcText(), SectionId.ASM);
                        }
                        else
                        {
                            s.ChangeExistOption(OptionId.RESET_MODE.QcText(), ResetMode.DirectResetLowPFunctionPullHigh20K.QcText(), SectionId.ASM);
                        }
                       
                        break;
                    case ResetMode.PinReset:

                        // This case writes the mode text through GetDescription rather than
                        // QcText.
                        s.ChangeExistOption(OptionId.RESET_MODE.QcText(), ResetMode.PinReset.GetDescription(), SectionId.ASM);
                        break;
                    // Other reset modes are left as they are.
                    default:
                        break;
                }

                // With no reset pin configured, the pin reserved for RESET in the IO info is
                // added. First throws InvalidOperationException when no such pin is reserved.
                if(!options.IsOptionSet(OptionId.RESET_PIN))
                {
                    var resetPin = io.ReservedPins.First(kvp => kvp.Item1 == NY45SpecialUsage.RESET).Item2;
                    s.AddNewOption(OptionId.RESET_PIN.QcText(), resetPin.ToString(), SectionId.ASM);
                }
            }

            // Each helper returns early when its source option is not set.
            handleFd(options, s);
            handleDebounce(options, s);
            handlePot(options, s);

            // Any matrix pin adds a fixed 512us drive scan condition.
            if(io.MatrixPins.Any())
            {
                s.AddNewOption(OptionId.DRV_SCAN_COND.QcText(), "512us", SectionId.ASM);
            }

            // Added only when CPU_MT is unset and the effective clock is 1MHz, so never when an
            // MDB is present.
            if(!options.IsOptionSet(OptionId.CPU_MT) && clock == SystemClock.CLOCK_1MHZ)
            {
                s.AddNewOption(OptionId.CPU_MT.QcText(), "0.512ms", SectionId.ASM);
            }
            

            s.RemoveExistOption(OptionId.RAMA.QcText(), SectionId.ASM);
            s.RemoveExistOption(OptionId.RAMT.QcText(), SectionId.ASM);
       
            if(options.IsOptionSet(OptionId.BYTE_LOAD_SIZE))
            {
                var oldValue = (int)options.GetValue(OptionId.BYTE_LOAD_SIZE);
                var newValue = -1;

                // Each byte load size maps to a cycle frequency that halves as the size doubles:
                // 16 gives 244Hz, 32 gives 122Hz and 64 gives 61Hz.
                switch (oldValue)
                {
                    case 16:
                        newValue = 244;
                        break;
                    case 32:
                        newValue = 122;
                        break;
                    case 64:
                        newValue = 61;
                        break;
                    default:
                        break;
                }

                // Any other size keeps -1, and the original BYTE_LOAD_SIZE option stays in place.
                if(newValue != -1)
                {
                    s.RemoveExistOption(OptionId.BYTE_LOAD_SIZE.QcText(), SectionId.ASM);
                    s.AddNewOption(OptionId.BYTE_LOAD_CYCLE.QcText(), string.Format("{0}Hz", newValue), SectionId.ASM);
                }
            }

            return s;
        }

        /// <summary>
        /// 處理 FD 選項
        /// </summary>
        private static void handleFd(IOptionService options, SimpleOptionTransformSetting setting)
        {
            if(!options.IsOptionSet(OptionId.FD))
            {
                return;
            }

            var fd = (Fd)options.GetValue(OptionId.FD);

            // Only 1X and 4X are rewritten. Their text has "3/4" replaced by "1/4" and is written
            // back even if nothing was replaced. Other Fd values are left alone.
            switch (fd)
            {
                case Fd._1X:
                case Fd._4X:

                    var value = fd.QcText().Replace("3/4", "1/4");
                    setting.ChangeExistOption(OptionId.FD.QcText(), value, SectionId.ASM);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Moves the debounce value onto both key scan options as milliseconds, e.g. a debounce of
        /// 20 gives "20ms", then drops REPEAT_COUNT.
        /// </summary>
        private static void handleDebounce(IOptionService options, SimpleOptionTransformSetting setting)
        {
            if(!options.IsOptionSet(OptionId.REPEAT_COUNT))
            {
                return;
            }

            var value = string.Format("{0}ms", options.Debounce);
            setting.AddNewOption(OptionId.KS_STROBE_OUTPUT.QcText(), value, SectionId.ASM);
            setting.AddNewOption(OptionId.KS_CLOCK_SCAN.QcText(), value, SectionId.ASM);
            setting.RemoveExistOption(OptionId.REPEAT_COUNT.QcText(), SectionId.ASM);
        }

        /// <summary>
        /// Replaces the power-on pin check with two options that share one Enable or Disable value,
        /// taken from PowerOnTrigger.
        /// </summary>
        private static void handlePot(IOptionService options, SimpleOptionTransformSetting setting)
        {
            if(!options.IsOptionSet(OptionId.PWRON_PIN_CHECK))
            {
                return;
            }

            var value = options.PowerOnTrigger ? "Enable" : "Disable";
            setting.AddNewOption(OptionId.POWERON_TRIGGER.QcText(), value, SectionId.ASM);
            setting.AddNewOption(OptionId.POWERON_WAKE_CONST.QcText(), value, SectionId.ASM);
            setting.RemoveExistOption(OptionId.PWRON_PIN_CHECK.QcText(), SectionId.ASM);
        }
    }

    /// <summary>
    /// Pairs source pins with target body pins, giving IR TX and reset pins the target's pins with
    /// those functions.
    /// </summary>
    internal class NY5ToIxbeZoPinRemapping : IPinRemappingService
    {
        private Dictionary<PinName,PinName> mapping = new Dictionary<PinName, PinName>();
        private Quaneno.Core.IMicronMaskRom targetBody;

        /// <summary>
        /// Also exposed through the explicit interface property below.
        /// </summary>
        public List<PinName> NotUsedPinAfterConvert = new List<PinName>();

        /// <summary>
        /// Builds new tuples from the dictionary on each enumeration, so it reflects later changes
        /// to the mapping.
        /// </summary>
        public IEnumerable<Tuple<PinName,PinName>> Mappings
        {
            get {return mapping.Select(o => new Tuple<PinName, PinName>(o.Key, o.Value));}
        }

        public NY5ToIxbeZoPinRemapping(Quaneno.Core.IMaskRom targetBody)
        {
            this.targetBody = targetBody as Quaneno.Core.IMicronMaskRom;
        }

       IEnumerable<PinName> IPinRemappingService.NotUsedPinAfterConvert
        {
            get
            {
                return NotUsedPinAfterConvert;
            }
        }

        /// <summary>
        /// Fills the mapping from the source IO info. On too few target pins it reports
        /// QCODE_NO_ENOUGH_PINS with the available count and leaves the mapping unchanged.
        /// </summary>
        public void LoadFrom(INY45IoInfo io, IErrorCollect ec)
        {
            // Only the first source pin with each special usage is treated specially.
            var irTxPin = io.Pins.FirstOrDefault(o => o.Usage == NY45SpecialUsage.IR_TX);
            var resetPin = io.Pins.FirstOrDefault(o => o.Usage == NY45SpecialUsage.RESET);

            // Lazy query: the filters below and every Count and ElementAt re-run it over the
            // target's pins.
            var bodyPins = targetBody.Pins.Select(o => PinName.Get(o.Port, o.Feet));

            if (irTxPin != null)
            {
                // Takes the target's IR TX pin out of the pool for general pins. If the target has
                // none, the comparison with null removes nothing.
                bodyPins = bodyPins.Where(o => o != getIrTxPin(targetBody));
            }

            if(resetPin != null)
            {
                bodyPins = bodyPins.Where(o => o != getResetPin(targetBody));
            }

            //檢查模式檔的pin數量是否有足夠處理
            if(bodyPins.Count() < io.Pins.Count())
            {
                ec.Add(Quaneno.QCode.Syntax.Location.NO_LOCATION, QCodeErrorId.QCODE_NO_ENOUGH_PINS, bodyPins.Count(), "");
                return;
            }

            var mountCounter = 0;
            var bodyPinIndex = 0;

            // An IR TX or reset source pin goes to the target's matching pin when it has one.
            // Other pins are paired by position: the n-th source pin gets the n-th remaining target pin.
            while (mountCounter < io.Pins.Count())
            {
                var sourcePin = io.Pins.ElementAt(mountCounter);
                var originalPin = sourcePin.Name;
                // When the target has no pin with the matching function, the lookup gives null and
                // the source pin falls through to positional pairing.
                var specialPin = sourcePin == irTxPin ? getIrTxPin(targetBody) : (sourcePin == resetPin ? getResetPin(targetBody) : null);

                if (specialPin != null)
                {
                    mapping[originalPin] = specialPin;
                    // Special pins do not advance bodyPinIndex, so they use up no pooled pin.
                    // Continuing the example, the IR TX source pin gets the target IR TX pin. The
                    // other two source pins get the first two pooled pins, and the third pooled
                    // pin stays unmapped.
                    ++mountCounter;
                    continue;
                }

                var on = bodyPins.ElementAt(bodyPinIndex);
                var newPin = PinName.Get(on.Port, on.Feet);
                
                // A repeated source pin name overwrites the earlier entry.
                mapping[originalPin] = newPin;
                
                ++mountCounter;
                ++bodyPinIndex;
            }
        }

        public PinName GetRemappingPin(PinName originalPin)
        {
            // A pin with no mapping is returned unchanged.
            if(mapping.ContainsKey(originalPin))
            {
                return mapping[originalPin];
            }

            return originalPin;
        }

        public bool IsPinNeedRemapping(PinName pin)
        {
            // True for any mapped pin, even one mapped to itself.
            return mapping.ContainsKey(pin);
        }

        private PinName getIrTxPin(Quaneno.Core.IMicronMaskRom body)
        {
            // OfType skips pins that are not MicronPin. The first pin supporting the function
            // wins, and null comes back when none does.
            var result = body.Pins.OfType<Quaneno.Core.MicronPin>().FirstOrDefault(o => o.Supports(Quaneno.Core.MicronPinFunction.RemoteControlTx));

            if(result == null)
            {
                return null;
            }

            return PinName.Get(result.Port, result.Feet);
        }

        private PinName getResetPin(Quaneno.Core.IMicronMaskRom body)
        {
            var result = body.Pins.OfType<Quaneno.Core.MicronPin>()
                .FirstOrDefault(o => o.Supports(Quaneno.Core.MicronPinFunction.Reset));

            if(result == null)
            {
                return null;
            }

            return PinName.Get(result.Port, result.Feet);
        }
    }

    /// <summary>
    /// Resolves names through the symbol service, succeeding only when the symbol exists and has
    /// the requested kind.
    /// </summary>
    internal class NY5ToIxbeZoSymbolResolver : ISymbolResolver
    {
        private ISymbolService service;

        public NY5ToIxbeZoSymbolResolver(ISymbolService service)
        {
            this.service = service;
        }

        public bool CheckPin(string name, out PinName pin)
        {
            // Null is left in place on either failure path.
            pin = null;

            if(!service.Contains(name))
            {
                return false;
            }

            var symbol = service.GetSymbol(name);

            if(symbol.Type != SymbolType.PIN)
            {
                return false;
            }

            pin = symbol.PinValue;
            return true;
        }

        public bool CheckPort(string name, out Quaneno.Core.MicronPort port)
        {
            // UNDEFINED is left in place on either failure path.
            port = Quaneno.Core.MicronPort.UNDEFINED;

            if(!service.Contains(name))
            {
                return false;
            }

            var symbol = service.GetSymbol(name);

            if(symbol.Type != SymbolType.PORT)
            {
                return false;
            }

            port = symbol.PortValue;
            return true;
        }
    }


}
