/*
 * Chip settings on top of NY8BM84A that add the VHRC frequency option and redefine pin-routing
 * fields for interrupt input, PWM1 to PWM5 output, external clock 0 and the four CCP outputs.
 * Several fields decode more than one bit range, and some bits are shared: word 19 bit 13 feeds
 * INT0, PWM1 and PWM2, word 20 bit 12 feeds INT0, PWM2 and PWM4, and word 20 bit 14 feeds all four
 * CCP pins, so changing one shared bit can move several pins at once.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8F2241_BodyConstants : NY8BM84A_BodyConstants
    {
        /// <summary>
        /// Seventeen entries; VREFH, INT1, INT2, IR output, external clock 1 and comparator input
        /// come from the parent. Each read rebuilds the array and calls every getter.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister
        {
            get
            {
                return new[]
                {
                    VREFHInputPin,
                    INT0InputPin, INT1InputPin, INT2InputPin,
                    IROutputPin, PWM1OutputPin, PWM2OutputPin, PWM3OutputPin, PWM4OutputPin, PWM5OutputPin,
                    ExternalClock0InputPin, ExternalClock1InputPin,
                    CCPP1APin, CCPP1BPin, CCPP1CPin, CCPP1DPin,
                    ComparatorInputPin,
                };
            }
        }

        /// <summary>
        /// Three one-bit fields at word 4 bit 8, word 19 bit 13 and word 20 bit 12 give keys 0 to
        /// 7, and every one of them is listed.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> INT0InputPin
        {
            get
            {
                // Only key 7 reaches PB0; keys 1, 3 and 5 give PA4, keys 0 and 4 give PB4, and
                // keys 2 and 6 give PB5.
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.IntInputPin, new MultiRegister<PinType>(PinType.PB4, new Dictionary<int, PinType>
                {
                    {0, PinType.PB4},
                    {1, PinType.PA4},
                    {2, PinType.PB5},
                    {3, PinType.PA4},
                    {4, PinType.PB4},
                    {5, PinType.PA4},
                    {6, PinType.PB5},
                    {7, PinType.PB0},
                }, new[]
                {
                    new IntRegister(4, 8, 1),
                    new IntRegister(19, 13, 1),
                    new IntRegister(20, 12, 1),
                }));
            }
        }

        /// <summary>
        /// A 2-bit field at word 20 bit 0 plus word 19 bit 13 make keys 0 to 7.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> PWM1OutputPin
        {
            get
            {
                // Keys 1 to 3 and 5 to 7 pair off to PB1, PA3 and PA5 either way; only keys 0 and
                // 4 differ, giving PB5 and PB4, so the key's value-4 bit counts only when the
                // other bits are zero.
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.PwmOutputPin, new MultiRegister<PinType>(PinType.PB4, new Dictionary<int, PinType>
                {
                    {0, PinType.PB5},
                    {1, PinType.PB1},
                    {2, PinType.PA3},
                    {3, PinType.PA5},
                    {4, PinType.PB4},
                    {5, PinType.PB1},
                    {6, PinType.PA3},
                    {7, PinType.PA5},
                }, new[]
                {
                    new IntRegister(20, 0, 2),
                    new IntRegister(19, 13, 1),
                }));
            }
        }

        /// <summary>
        /// Four bits in all: a 2-bit field at word 20 bit 2 plus single bits at word 19 bit 13 and
        /// word 20 bit 12.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> PWM2OutputPin
        {
            get
            {
                // Keys 2, 6, 10 and 14 are not listed; keys 3, 7, 11 and 15 all give PA7, keys 1
                // and 5 give PB3, and keys 9 and 13 give PA4.
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm2OutputPin, new MultiRegister<PinType>(PinType.PB4, new Dictionary<int, PinType>
                {
                    {0, PinType.PB4},
                    {1, PinType.PB3},
                    {3, PinType.PA7},
                    {4, PinType.PB5},
                    {5, PinType.PB3},
                    {7, PinType.PA7},
                    {8, PinType.PB4},
                    {9, PinType.PA4},
                    {11, PinType.PA7},
                    {12, PinType.PB5},
                    {13, PinType.PA4},
                    {15, PinType.PA7},
                }, new[]
                {
                    new IntRegister(20, 2, 2),
                    new IntRegister(19, 13, 1),
                    new IntRegister(20, 12, 1),
                }));
            }
        }

        /// <summary>
        /// Single 2-bit field at word 20 bit 4: 0 is PA6, 1 is PA2, 3 is PB0, and raw 2 has no
        /// entry.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> PWM3OutputPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm3OutputPin, new Register<PinType>(PinType.PA6, new Dictionary<int, PinType>
                {
                    {0, PinType.PA6},
                    {1, PinType.PA2},
                    {3, PinType.PB0},
                }, 20, 4, 2));
            }
        }

        /// <summary>
        /// Combines a 2-bit field at word 20 bit 6 with word 20 bit 12; only keys 1, 2, 5 and 6 are
        /// listed, and 2 and 6 both give PA1.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> PWM4OutputPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm4OutputPin, new MultiRegister<PinType>(PinType.PC3, new Dictionary<int, PinType>
                {
                    {1, PinType.PA4},
                    {2, PinType.PA1},
                    {5, PinType.PB3},
                    {6, PinType.PA1},
                }, new[]
                {
                    new IntRegister(20, 6, 2),
                    new IntRegister(20, 12, 1),
                }));
            }
        }

        /// <summary>
        /// A 2-bit field at word 20 bit 8 plus word 20 bit 13; listed keys 0 and 4 give PB2, and
        /// keys 3 and 7 give PA0.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> PWM5OutputPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm5OutputPin, new MultiRegister<PinType>(PinType.PB2, new Dictionary<int, PinType>
                {
                    {0, PinType.PB2},
                    {3, PinType.PA0},
                    {4, PinType.PB2},
                    {7, PinType.PA0},
                }, new[]
                {
                    new IntRegister(20, 8, 2),
                    new IntRegister(20, 13, 1),
                }));
            }
        }

        /// <summary>
        /// Declared here and not virtual: word 19 bit 15 chooses PA4 when set and PA3 when clear.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> ExternalClock0InputPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.ExternalClockInputPin, new Register<PinType>(PinType.PA2, new Dictionary<int, PinType>
                {
                    {0, PinType.PA3},
                    {1, PinType.PA4},
                }, 19, 15, 1));
            }
        }

        /// <summary>
        /// Word 20 bit 14 set gives PB2, clear gives PA7; the same bit drives the P1B, P1C and P1D
        /// entries.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> CCPP1APin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.CCP_P1A_Pin, new Register<PinType>(PinType.PB2, new Dictionary<int, PinType>
                {
                    {0, PinType.PA7},
                    {1, PinType.PB2},
                }, 20, 14, 1));
            }
        }

        /// <summary>
        /// Same bit: set gives PA5, clear gives PA6.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> CCPP1BPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.CCP_P1B_Pin, new Register<PinType>(PinType.PA5, new Dictionary<int, PinType>
                {
                    {0, PinType.PA6},
                    {1, PinType.PA5},
                }, 20, 14, 1));
            }
        }

        /// <summary>
        /// Same bit: set gives PA2, clear gives PA5.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> CCPP1CPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.CCP_P1C_Pin, new Register<PinType>(PinType.PA2, new Dictionary<int, PinType>
                {
                    {0, PinType.PA5},
                    {1, PinType.PA2},
                }, 20, 14, 1));
            }
        }

        /// <summary>
        /// Word 20 bit 14 joins word 19 bit 14; keys 0 to 2 all stay on PA4, and only key 3, with
        /// both bits set, moves P1D to PA3.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> CCPP1DPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.CCP_P1D_Pin, new MultiRegister<PinType>(PinType.PA3, new Dictionary<int, PinType>
                {
                    {0, PinType.PA4},
                    {1, PinType.PA4},
                    {2, PinType.PA4},
                    {3, PinType.PA3},
                }, new[]
                {
                    new IntRegister(20, 14, 1),
                    new IntRegister(19, 14, 1),
                }));
            }
        }

        /// <summary>
        /// NY8F1241 removes this VHRC frequency option again.
        /// </summary>
        public override OptionItem[] Options =>
            OptionsAddSynthesis(base.Options, new[]
            {
                OptionItem.VHRCFrequency,
            });
    }
}
