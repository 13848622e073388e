/*
 * Chip settings on top of NY8B072A that add PWM output-pin, PWM2 output-pin and external load
 * capacitance options plus a small-sink pin option. They also describe four special configuration
 * fields: the high-IRC oscillator clock, the IR transmit current and the PWM1 and PWM2 pin
 * choices. Each field pairs an OptionItem with a register that maps raw bit values to a setting.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    internal class NY8B062B_BodyConstants : NY8B072A_BodyConstants
    {
        public override OptionItem[] Options => OptionsAddSynthesis(base.Options, new[]
        {
            OptionItem.PwmOutputPin,
            OptionItem.Pwm2OutputPin,
            OptionItem.ElxtLoadCapacitance
        });

        public override OptionItem[] PinOptions => OptionsAddSynthesis(base.PinOptions, new[]
        {
            OptionItem.SmallSink,
        });

        /// <summary>
        /// Virtual so NY8B062A can swap in its own decoder; here the key joins a 3-bit field at
        /// word 0 bit 3 and a 2-bit field at word 0 bit 12, five bits in all.
        /// </summary>
        protected virtual System.Tuple<OptionItem, BaseRegister> HighIRCFrequency
        {
            get
            {
                // Keys 0b01000 and 0b11000 differ only in their top bit and give M16 and M32; raw
                // values such as 0b00000 or 0b01101 have no entry in this table.
                return System.Tuple.Create<OptionItem, BaseRegister>(OptionItem.OscillatorClock, new MultiRegister<OscillatorClockType>(OscillatorClockType.M4, new Dictionary<int, OscillatorClockType>
                {
                    {0b01000, OscillatorClockType.M16},
                    {0b01001, OscillatorClockType.M8},
                    {0b01010, OscillatorClockType.M4},
                    {0b01011, OscillatorClockType.M2},
                    {0b01100, OscillatorClockType.M1},
                    {0b01110, OscillatorClockType.M1},
                    {0b11000, OscillatorClockType.M32},
                    {0b11001, OscillatorClockType.M16},
                    {0b11010, OscillatorClockType.M8},
                    {0b11011, OscillatorClockType.M4},
                    {0b11100, OscillatorClockType.M2},
                    {0b11101, OscillatorClockType.M1},
                    {0b11110, OscillatorClockType.M2},
                    {0b11111, OscillatorClockType.M1},
                }, new[]
                {
                    new IntRegister(0, 3, 3),
                    new IntRegister(0, 12, 2),
                }));
            }
        }

        /// <summary>
        /// Each read of this list calls the four getters, and each of them builds new register
        /// objects.
        /// </summary>
        public override System.Tuple<OptionItem, BaseRegister>[] GetSpecialRegister =>
            new[] { HighIRCFrequency, IRCurrent, PWM1OutputPin, PWM2OutputPin };

        /// <summary>
        /// One-bit field at word 12 bit 5: 0 reads as normal IR transmit current, 1 as large.
        /// </summary>
        protected System.Tuple<OptionItem, BaseRegister> IRCurrent
        {
            get
            {
                return System.Tuple.Create<OptionItem, BaseRegister>(OptionItem.IrTxCurrent, new Register<IrCurrentType>(IrCurrentType.Normal, new Dictionary<int, IrCurrentType>
                {
                    {0, IrCurrentType.Normal},
                    {1, IrCurrentType.Large},
                }, 12, 5, 1));
            }
        }

        /// <summary>
        /// Shares word 7 bit 4 with PWM2OutputPin, so one bit moves both outputs together: 1 gives
        /// PB3 and PB2, 0 gives PB4 and PB5.
        /// </summary>
        protected virtual System.Tuple<OptionItem, BaseRegister> PWM1OutputPin
        {
            get
            {
                return System.Tuple.Create<OptionItem, BaseRegister>(OptionItem.PwmOutputPin, new Register<PinType>(PinType.PB3, new Dictionary<int, PinType>
                {
                    {0, PinType.PB4},
                    {1, PinType.PB3},
                }, 7, 4, 1));
            }
        }

        /// <summary>
        /// Virtual so derived chips can remap PWM2; here the single bit at word 7 bit 4 picks PB2
        /// when set and PB5 when clear.
        /// </summary>
        protected virtual System.Tuple<OptionItem, BaseRegister> PWM2OutputPin
        {
            get
            {
                return System.Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm2OutputPin, new Register<PinType>(PinType.PB2, new Dictionary<int, PinType>
                {
                    {0, PinType.PB5},
                    {1, PinType.PB2},
                }, 7, 4, 1));
            }
        }
    }
}
