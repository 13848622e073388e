/*
 * Describes the NY8BM72A body on top of NY8B062A_BodyConstants. It edits the inherited option
 * lists, supplies its own LVR table and the pin, interrupt, start-up time, external clock and IR
 * output registers, and post-processes a loaded bin file. GetSpecialRegister reads the virtual pin
 * properties at call time, so overrides in subclasses change the registers it returns.
 * SpecialOptionSetting runs the base setting first. Then, when the bin file's PinInherit switch is
 * Enabled, it clears every option except PinType from the PB4 and PB5 pins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    class NY8BM72A_BodyConstants : NY8B062A_BodyConstants
    {
        public override OptionItem[] Options
        {
            get
            {
                // ElxtLoadCapacitance is removed from the base list before
                // InputVoltageSchmittTrigger and PinInherit are added. PinInherit is the switch
                // that SpecialOptionSetting reads.
                return OptionsAddSynthesis(OptionsRemoveSynthesis(base.Options, new[] { OptionItem.ElxtLoadCapacitance }), new[] { OptionItem.InputVoltageSchmittTrigger, OptionItem.PinInherit });
            }
        }

        public override OptionItem[] PinOptions
        {
            get
            {
                return OptionsAddSynthesis(base.PinOptions, new[] { OptionItem.UltraSink });
            }
        }

        protected override Tuple<OptionItem, BaseRegister> PWM1OutputPin
        {
            get
            {
                // Four keys map to three pins, since keys 0 and 2 both give PB3. The second part,
                // IntRegister(12, 11, 1), is shared with PWM2OutputPin.
                return Tuple.Create(OptionItem.PwmOutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PB4, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB3},
                    {1,PinType.PB4},
                    {2,PinType.PB3},
                    {3,PinType.PC1}
                }, new IntRegister(4, 4, 1), new IntRegister(12, 11, 1)));
            }
        }

        protected override Tuple<OptionItem, BaseRegister> PWM2OutputPin
        {
            get
            {
                // Keys 2, 3, 6 and 7 all give PB6, keys 0 and 4 give PB2, key 1 gives PB5 and key
                // 5 gives PC0.
                return Tuple.Create(OptionItem.Pwm2OutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PB6, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB2},
                    {1,PinType.PB5},
                    {2,PinType.PB6},
                    {3,PinType.PB6},
                    {4,PinType.PB2},
                    {5,PinType.PC0},
                    {6,PinType.PB6},
                    {7,PinType.PB6},
                }, new IntRegister(4, 5, 2), new IntRegister(12, 11, 1)));
            }
        }
        
        protected virtual Tuple<OptionItem, BaseRegister> PWM3OutputPin
        {
            get
            {
                return Tuple.Create(OptionItem.Pwm3OutputPin, (BaseRegister)new Register<PinType>(PinType.PA2, new Dictionary<int, PinType>()
                {
                {0,PinType.PA7},
                {1,PinType.PA2}
                }, 4, 7, 1));
            }
        }

        /// <summary>
        /// Virtual, so NY8BE62D can replace this two-entry Register with a four-key MultiRegister,
        /// and NY8BM62D can go back to a Register.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> INT0InputPin
        {
            get
            {
                return Tuple.Create(OptionItem.IntInputPin, (BaseRegister)new Register<PinType>(PinType.PB0, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB0},
                    {1,PinType.PA4},
                }, 4, 8, 1));
            }
        }

        protected Tuple<OptionItem, BaseRegister> INT1InputPin
        {
            get
            {
                return Tuple.Create(OptionItem.Int1InputPin, (BaseRegister)new Register<PinType>(PinType.PA3, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB1},
                    {1,PinType.PA3},
                }, 4, 9, 1));
            }
        }

        /// <summary>
        /// Not virtual, so subclasses inherit this table as it is.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> StartUpTime
        {
            get
            {
                // Keys 0 to 3 all give SU300, so only keys 4 to 7 select distinct times.
                return Tuple.Create(OptionItem.StartUpTime, (BaseRegister)new MultiRegister<TimeType>(TimeType.SM18, new Dictionary<int, TimeType>()
                {
                    {0,TimeType.SU300},
                    {1,TimeType.SU300},
                    {2,TimeType.SU300},
                    {3,TimeType.SU300},
                    {4,TimeType.SM288},
                    {5,TimeType.SM72},
                    {6,TimeType.SM4_5},
                    {7,TimeType.SM18},
                }, new IntRegister(6, 2, 2), new IntRegister(7, 6, 1)));
            }
        }

        protected Tuple<OptionItem, BaseRegister> ExternalClock1InputPin
        {
            get
            {
                return Tuple.Create(OptionItem.ExternalClock1InputPin, (BaseRegister)new Register<PinType>(PinType.PA2, new Dictionary<int, PinType>()
                {
                    {0,PinType.PA1},
                    {1,PinType.PA2},
                }, 7, 0, 1));
            }
        }

        protected virtual Tuple<OptionItem, BaseRegister> IROutputPin
        {
            get
            {
                return Tuple.Create(OptionItem.IROutputPin, (BaseRegister)new Register<PinType>(PinType.PB1, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB1},
                    {1,PinType.PA3}
                }, 12, 5, 1));
            }
        }

        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister 
        {
            get
            {
                return new Tuple<OptionItem, BaseRegister>[] { HighIRCFrequency,
                                                   IRCurrent,
                                                   PWM1OutputPin,
                                                   PWM2OutputPin,
                                                   PWM3OutputPin,
                                                   INT0InputPin,
                                                   INT1InputPin,
                                                   IROutputPin,
                                                   StartUpTime,
                                                   ExternalClock1InputPin,
                                                  };
            }
        }

        /// <summary>
        /// Builds the LVR register from NY8BM72ALvrList for the given version, oscillator and
        /// instruction clock. NY8BE62D and NY8BM62D override it with their own lists.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction) => new Register<VoltageType>(VoltageType.V18, new NY8BM72ALvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 8);

        /// <summary>
        /// Relies on base.SpecialOptionSetting running first, then edits the Option collection of
        /// each Pin object that GetPins yields.
        /// </summary>
        public override void SpecialOptionSetting(IBinFile binFile)
        {
            base.SpecialOptionSetting(binFile);

            if (binFile.TryGetOption(OptionItem.PinInherit, out Option<SwitchType> inheritOption))
            {
                // Only an enabled PinInherit triggers the strip; any other value, or a missing
                // PinInherit option, leaves the pins unchanged.
                if (inheritOption.Value == SwitchType.Enabled)
                {
                    // Every pin is visited. The inner loop over PB4 and PB5 only tests whether the
                    // pin's key is one of them, so other pins pass through untouched.
                    foreach (var kvPair in binFile.GetPins<KeyValuePair<PinType, IOption>>()) {
                        foreach (var targetPortB in new [] { PinType.PB4, PinType.PB5 }) {
                            if (kvPair.Key == targetPortB) {
                                // Values that are not Pin objects become null here and are
                                // skipped.
                                var pin = kvPair.Value as Pin;
                                if (pin != null) {
                                    // The keys are copied into a list first, so the removals below
                                    // do not modify the collection while it is being enumerated.
                                    var itemList = pin.Option.Select(option => option.Key).ToList();
                                    // Taking PinType out of this list is what keeps it: for
                                    // example, a PB5 pin holding PinType and PullHighResistor ends
                                    // with PinType alone.
                                    itemList.Remove(OptionItem.PinType);
                                    foreach (var item in itemList) {
                                        pin.Option.Remove(item);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
