/*
 * Describes the NY8BE62D body on top of NY8BM72A_BodyConstants by editing the inherited option
 * lists, swapping in its own LVR voltage table and redefining the pin registers for PWM1 to PWM3,
 * PWM5, INT0 and VREFH. GetSpecialRegister gathers these pairs with HighIRCFrequency, INT1,
 * StartUpTime, ExternalClock1 and IR output, which come from the base classes. Every property
 * builds fresh register objects on each read. NY8BM62D_BodyConstants derives from this class and
 * overrides several of these virtual properties.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    class NY8BE62D_BodyConstants : NY8BM72A_BodyConstants
    {
        public override OptionItem[] Options
        {
            get
            {
                // The removal runs on the base list first, and the additions go onto its result.
                // PinInherit, which NY8BM72A adds, is taken out again here, while the inherited
                // SpecialOptionSetting still looks for a PinInherit option in the bin file.
                return OptionsAddSynthesis(OptionsRemoveSynthesis(base.Options, new[] { OptionItem.PinInherit, OptionItem.IrTxCurrent, }), new[] { OptionItem.EEPROMWriteMode });
            }
        }

        public override OptionItem[] PinOptions
        {
            get
            {
                return OptionsRemoveSynthesis(base.PinOptions, new[] { OptionItem.ConstantSink, OptionItem.PullHighResistor });
            }
        }

        /// <summary>
        /// On every call the voltage table is looked up in NY8BE62DLvrList by version, oscillator
        /// and instruction clock, with V18 passed as the first Register argument.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction) => new Register<VoltageType>(VoltageType.V18, new NY8BE62DLvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 8);

        protected override Tuple<OptionItem, BaseRegister> PWM1OutputPin
        {
            get
            {
                // The table has four keys but only three pins: keys 0 and 1 both give PB3, key 2
                // gives PB4 and key 3 gives PB1.
                return Tuple.Create(OptionItem.PwmOutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PB1, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB3},
                    {1,PinType.PB3},
                    {2,PinType.PB4},
                    {3,PinType.PB1}
                }, new IntRegister(4, 4, 1), new IntRegister(3, 13, 1)));
            }
        }

        protected override Tuple<OptionItem, BaseRegister> PWM2OutputPin
        {
            get
            {
                return Tuple.Create(OptionItem.Pwm2OutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PA4, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB2},
                    {1,PinType.PB2},
                    {2,PinType.PB5},
                    {3,PinType.PA4}
                }, new IntRegister(4, 5, 1), new IntRegister(3, 13, 1)));
            }
        }
        
        protected override Tuple<OptionItem, BaseRegister> PWM3OutputPin
        {
            get
            {
                return Tuple.Create(OptionItem.Pwm3OutputPin, (BaseRegister)new Register<PinType>(PinType.PA2, new Dictionary<int, PinType>()
                {
                {0,PinType.PA7},
                {1,PinType.PA2}
                }, 4, 6, 1));
            }
        }

        protected override Tuple<OptionItem, BaseRegister> INT0InputPin
        {
            get
            {
                // Keys 0 to 2 all give PB0, and only key 3 gives PB5. Its IntRegister(3, 13, 1)
                // part is the same one that PWM1 and PWM2 use here.
                return Tuple.Create(OptionItem.IntInputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PB5, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB0},
                    {1,PinType.PB0},
                    {2,PinType.PB0},
                    {3,PinType.PB5},
                }, new IntRegister(4, 8, 1), new IntRegister(3, 13, 1)));
            }
        }
        /// <summary>
        /// Declared virtual rather than override, so it starts a new slot, which NY8BM62D then
        /// overrides.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> PWM5OutputPin
        {
            get
            {
                return Tuple.Create(OptionItem.Pwm5OutputPin, (BaseRegister)new Register<PinType>(PinType.PB2, new Dictionary<int, PinType>()
                {
                    {0,PinType.GND},
                    {1,PinType.PB2},
                }, 3, 13, 1));
            }
        }

        protected virtual Tuple<OptionItem, BaseRegister> VREFHInputPin
        {
            get
            {
                return Tuple.Create(OptionItem.VREFHInputPin, (BaseRegister)new Register<PinType>(PinType.PA0, new Dictionary<int, PinType>()
                {
                    {0,PinType.PB1},
                    {1,PinType.PA0},
                }, 4, 3, 1));
            }
        }

        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister
        {
            get
            {
                // Compared with NY8BM72A's list, IRCurrent is absent, and PWM5 and VREFH input are
                // added.
                return new Tuple<OptionItem, BaseRegister>[] { HighIRCFrequency,
                                                   PWM1OutputPin,
                                                   PWM2OutputPin,
                                                   PWM3OutputPin,
                                                   PWM5OutputPin,
                                                   INT0InputPin,
                                                   INT1InputPin,
                                                   StartUpTime,
                                                   ExternalClock1InputPin,
                                                   IROutputPin,
                                                   VREFHInputPin,
                                                  };
            }
        }
    }
}
