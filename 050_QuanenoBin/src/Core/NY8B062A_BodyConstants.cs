/*
 * Chip settings that build on NY8B062B, add the high-IRC frequency divider option and redefine how
 * the oscillator clock is decoded from the configuration words.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    internal class NY8B062A_BodyConstants : NY8B062B_BodyConstants
    {
        public override OptionItem[] Options => OptionsAddSynthesis(base.Options, new []
        {
            OptionItem.HighIRCFrequencyDivider
        });

        /// <summary>
        /// The key is built from a 2-bit field at word 0 bit 12 and a 1-bit field at word 9 bit 6,
        /// three bits in all, so the four-digit binary keys below never exceed 0b0111.
        /// </summary>
        protected override System.Tuple<OptionItem, BaseRegister> HighIRCFrequency
        {
            get
            {
                // Keys 0b0011 and 0b0111 both give M32, and 0b0001 and 0b0101 both give M16, so
                // the key's value-4 bit only matters for 0b0000 (M14_4) versus 0b0100 (M13_6) and
                // 0b0010 (M19_2) versus 0b0110 (M20_8).
                return System.Tuple.Create<OptionItem, BaseRegister>(OptionItem.OscillatorClock, new MultiRegister<OscillatorClockType>(OscillatorClockType.M32, new Dictionary<int, OscillatorClockType>
                {
                    {0b0000, OscillatorClockType.M14_4},
                    {0b0100, OscillatorClockType.M13_6},
                    {0b0010, OscillatorClockType.M19_2},
                    {0b0110, OscillatorClockType.M20_8},
                    {0b0011, OscillatorClockType.M32},
                    {0b0111, OscillatorClockType.M32},
                    {0b0001, OscillatorClockType.M16},
                    {0b0101, OscillatorClockType.M16},
                }, new[]
                {
                    new IntRegister(0, 12, 2),
                    new IntRegister(9, 6, 1),
                }));
            }
        }

        /// <summary>
        /// Same four entries as the parent list; by virtual dispatch HighIRCFrequency resolves to
        /// this class's override.
        /// </summary>
        public override System.Tuple<OptionItem, BaseRegister>[] GetSpecialRegister =>
            new[] { HighIRCFrequency, IRCurrent, PWM1OutputPin, PWM2OutputPin };
    }
}
