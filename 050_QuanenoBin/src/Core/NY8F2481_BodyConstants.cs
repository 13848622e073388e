/*
 * Chip settings on top of NY8BM84A that add the OPA pin option and the VHRC frequency option, use
 * a 7-bit LVR field fed by NY8F2481LvrList, and redefine the four CCP output pins. The
 * special-register list adds UART and IIC pin entries and leaves out external clock 0. CCP P1A and
 * P1B decode word 20 bits 10 and 14 together, while P1C and P1D depend on bit 14 alone.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8F2481_BodyConstants : NY8BM84A_BodyConstants
    {
        /// <summary>
        /// otpId is unused; the field is seven bits wide instead of eight, still at word 6 bit 6,
        /// with voltages chosen by ver, osc and instruction.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8F2481LvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 7);
        }

        public override OptionItem[] PinOptions => OptionsAddSynthesis(base.PinOptions, new[]
        {
            OptionItem.OPA,
        });

        /// <summary>
        /// Twenty entries; only the four CCP getters are defined in this class, and the rest come
        /// from the parent.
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
                    ExternalClock1InputPin,
                    UARTRXInputPin, UARTTXOutputPin,
                    IICSDAPin, IICSCLPin,
                    CCPP1APin, CCPP1BPin, CCPP1CPin, CCPP1DPin,
                    ComparatorInputPin,
                };
            }
        }

        /// <summary>
        /// Keys 0 and 1 both give PA7, so the key's value-1 bit only matters once the other bit is
        /// set: 2 gives PB2 and 3 gives PC4.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> CCPP1APin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.CCP_P1A_Pin, new MultiRegister<PinType>(PinType.PB2, new Dictionary<int, PinType>
                {
                    {0, PinType.PA7},
                    {1, PinType.PA7},
                    {2, PinType.PB2},
                    {3, PinType.PC4},
                }, new[]
                {
                    new IntRegister(20, 10, 1),
                    new IntRegister(20, 14, 1),
                }));
            }
        }

        /// <summary>
        /// Same two fields as P1A: keys 0 and 1 give PA6, 2 gives PA5, and 3 gives PA1.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> CCPP1BPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.CCP_P1B_Pin, new MultiRegister<PinType>(PinType.PA5, new Dictionary<int, PinType>
                {
                    {0, PinType.PA6},
                    {1, PinType.PA6},
                    {2, PinType.PA5},
                    {3, PinType.PA1},
                }, new[]
                {
                    new IntRegister(20, 10, 1),
                    new IntRegister(20, 14, 1),
                }));
            }
        }

        /// <summary>
        /// Word 20 bit 14 set gives PA2, clear gives PA5.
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
        /// Word 20 bit 14 set gives PA3, clear gives PA4.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> CCPP1DPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.CCP_P1D_Pin, new Register<PinType>(PinType.PA3, new Dictionary<int, PinType>
                {
                    {0, PinType.PA4},
                    {1, PinType.PA3},
                }, 20, 14, 1));
            }
        }

        /// <summary>
        /// Adds the VHRC frequency option to the parent's list.
        /// </summary>
        public override OptionItem[] Options
        {
            get
            {
                return OptionsAddSynthesis(base.Options, new[]
                {
                    OptionItem.VHRCFrequency,
                });
            }
        }
    }
}
