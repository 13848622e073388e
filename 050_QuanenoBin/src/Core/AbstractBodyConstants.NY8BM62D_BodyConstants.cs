/*
 * Describes the NY8BM62D body on top of NY8BE62D_BodyConstants. Unlike its parents, it returns
 * complete option and pin option lists of its own instead of editing the base lists, so changes in
 * the parent lists do not reach it. It replaces the LVR table, redefines most pin registers, adds
 * PWM4 and INT2 routing and a wider high IRC frequency register. GetSpecialRegister gathers these
 * with the inherited PWM1, INT1, external clock, IR and VREFH pairs, and SpecialOptionSetting from
 * NY8BM72A applies unchanged.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    class NY8BM62D_BodyConstants : NY8BE62D_BodyConstants
    {
        public override OptionItem[] Options
        {
            // The list is fixed and does not read base.Options, so neither PinInherit nor
            // EEPROMWriteMode from the parent classes appears here.
            get => new[]
            {
                OptionItem.Voltage,
                OptionItem.HighOscillatorFrequency,
                OptionItem.LowOscillatorFrequency,
                OptionItem.InstructionClock,
                OptionItem.WDT,
                OptionItem.VoltageInputHighLevel,
                OptionItem.VoltageInputLowLevel,
                OptionItem.WDTEvent,
                OptionItem.Timer0Source,
                OptionItem.WDTTimeBase,
                OptionItem.NoiseFilter,
                OptionItem.LvrSetting,
                OptionItem.StartupClock,
                OptionItem.ExternalClockToInstClock,
                OptionItem.ReadOutputData,
                OptionItem.ElxtBackupControl,
                OptionItem.StartUpTime,
                OptionItem.InputVoltageSchmittTrigger,
                OptionItem.LowDropoutRegulator,
                OptionItem.CheckBit,
            };
        }

        public override OptionItem[] PinOptions
        {
            // Like Options, this is a complete list that ignores base.PinOptions.
            get => new[]
            {
                OptionItem.InstructionClock,
                OptionItem.Reset,
                OptionItem.ComparatorInput,
                OptionItem.LargeSink,
                OptionItem.SmallSink,
            };
        }
        /// <summary>
        /// It has the same shape as the parent's LVR register, but the voltage table comes from
        /// NY8BM62DLvrList, built on each call from version, oscillator and instruction clock.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction) => new Register<VoltageType>(VoltageType.V18, new NY8BM62DLvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 8);

        protected override Tuple<OptionItem, BaseRegister> PWM2OutputPin
        {
            get
            {
                // It differs from the NY8BE62D table only at key 1, which gives PA4 instead of
                // PB2, so keys 1 and 3 both select PA4.
                return Tuple.Create(OptionItem.Pwm2OutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PA4, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB2},
                    {1,PinType.PA4},
                    {2,PinType.PB5},
                    {3,PinType.PA4}
                }, new IntRegister(4, 5, 1), new IntRegister(3, 13, 1)));
            }
        }

        protected override Tuple<OptionItem, BaseRegister> PWM3OutputPin
        {
            get
            {
                // Three of the four keys give PA2, and only key 2 gives PA7, where NY8BE62D uses a
                // two-entry Register instead.
                return Tuple.Create(OptionItem.Pwm3OutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PA2, new Dictionary<int, PinType>()
                {
                    {0,PinType.PA2},
                    {1,PinType.PA2},
                    {2,PinType.PA7},
                    {3,PinType.PA2}
                }, new IntRegister(4, 6, 1), new IntRegister(3, 13, 1)));
            }
        }

        protected virtual Tuple<OptionItem, BaseRegister> PWM4OutputPin
        {
            get
            {
                // The table has eleven entries. Keys 5 and 8 to 11 have none, and keys 12 to 15
                // all give PB3. Of its three IntRegister parts, IntRegister(4, 4, 1) is also used
                // by the inherited PWM1OutputPin, and IntRegister(3, 13, 1) by PWM2, PWM3 and PWM5
                // here.
                return Tuple.Create(OptionItem.Pwm4OutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PB3, new Dictionary<int, PinType>()
                {
                    {0,PinType.PA3},
                    {1,PinType.GND},
                    {2,PinType.PA7},
                    {3,PinType.PA7},
                    {4,PinType.PA3},
                    {6,PinType.PA7},
                    {7,PinType.PA7},
                    {12,PinType.PB3},
                    {13,PinType.PB3},
                    {14,PinType.PB3},
                    {15,PinType.PB3},
                }, new IntRegister(4, 4, 1), new IntRegister(4, 6, 2), new IntRegister(3, 13, 1)));
            }
        }

        protected override Tuple<OptionItem, BaseRegister> PWM5OutputPin
        {
            get
            {
                // Only key 3 gives PB2, and keys 0 to 2 all give GND.
                return Tuple.Create(OptionItem.Pwm5OutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PB2, new Dictionary<int, PinType>()
                {
                    {0,PinType.GND},
                    {1,PinType.GND},
                    {2,PinType.GND},
                    {3,PinType.PB2},
                }, new IntRegister(4, 7, 1), new IntRegister(3, 13, 1)));
            }
        }

        protected override Tuple<OptionItem, BaseRegister> INT0InputPin
        {
            get
            {
                // It goes back to a single two-entry Register with the same 4, 8, 1 arguments that
                // form the first part of the NY8BE62D MultiRegister.
                return Tuple.Create(OptionItem.IntInputPin, (BaseRegister)new Register<PinType>(PinType.PB0, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB0},
                    {1,PinType.PB5},
                }, 4, 8, 1));
            }
        }

        /// <summary>
        /// Not virtual, so subclasses cannot replace it, and it is listed only in this class's
        /// GetSpecialRegister.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> INT2InputPin
        {
            get
            {
                return Tuple.Create(OptionItem.Int2InputPin, (BaseRegister)new Register<PinType>(PinType.VDD, new Dictionary<int, PinType>()
                {
                    {0,PinType.GND},
                    {1,PinType.PA5},
                }, 4, 10, 1));
            }
        }

        protected override Tuple<OptionItem, BaseRegister> HighIRCFrequency
        {
            get
            {
                // Six keys are mapped, 0 to 4 and 8, and any other key has no entry.
                return Tuple.Create(OptionItem.OscillatorClock, (BaseRegister)new MultiRegister<OscillatorClockType>(OscillatorClockType.M32, new Dictionary<int, OscillatorClockType>()
                {
                    {0,OscillatorClockType.M16},
                    {1,OscillatorClockType.M8},
                    {2,OscillatorClockType.M4},
                    {3,OscillatorClockType.M2},
                    {4,OscillatorClockType.M1},
                    {8,OscillatorClockType.M20},
                }, new IntRegister(0, 3, 3), new IntRegister(0, 13, 1)));
            }
        }

        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister
        {
            get
            {
                // Compared with NY8BE62D, PWM4 and INT2 are added and StartUpTime is left out.
                return new Tuple<OptionItem, BaseRegister>[] { HighIRCFrequency,
                                                   PWM1OutputPin,
                                                   PWM2OutputPin,
                                                   PWM3OutputPin,
                                                   PWM4OutputPin,
                                                   PWM5OutputPin,
                                                   INT0InputPin,
                                                   INT1InputPin,
                                                   INT2InputPin,
                                                   ExternalClock1InputPin,
                                                   IROutputPin,
                                                   VREFHInputPin,
                                                  };
            }
        }
    }
}
