/*
 * Adapts the NY8A051K description for a related body. The LVR field grows to eight bits and takes
 * its voltages from NY8A051GLvrList. Pin options gain drive current, sink current and input type.
 * The ELXT capacitance register's first positional argument changes from 1 to 12.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8A051L_BodyConstants : NY8A051K_BodyConstants
    {
        /// <summary>
        /// Keeps NY8A051K's start (address 5, bit 0) but uses length 8 instead of 7. The voltage
        /// list comes from the NY8A051G table rather than the NY8A051K one.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18,
                new NY8A051GLvrList().GetLvrVoltageList(ver, osc, instruction), address: 5, startBit: 0, length: 8);
        }
        public override OptionItem[] PinOptions
        {
            get
            {
                return OptionsAddSynthesis(base.PinOptions, new[]
                {
                    OptionItem.DriveCurrent,
                    OptionItem.SinkCurrent,
                    OptionItem.PinInputType,
                });
            }
        }

        /// <summary>
        /// Returns the same entries in the same order as the inherited list. The overridden
        /// ELXTLoadCapacitance would be picked up through the virtual property even without
        /// restating the list.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister
        {
            get
            {
                return new[]
                {
                    VoltageInputLowLevel,
                    VoltageInputHighLevel,
                    LvrSetting,
                    IROutputPin,
                    PWM2OutputPin,
                    PWM3OutputPin,
                    ELXTLoadCapacitance,

                };
            }
        }

        /// <summary>
        /// Keeps NY8A051K's eight code-to-capacitance pairs, from 0 for Disabled up to 7 for 125
        /// pF. Only the first positional argument changes, from 1 to 12.
        /// </summary>
        protected override Tuple<OptionItem, BaseRegister> ELXTLoadCapacitance
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.ElxtLoadCapacitance, new Register<Capacitance>(Capacitance.PF125, new Dictionary<int, Capacitance>
                {
                    {0, Capacitance.Disabled},
                    {1, Capacitance.PF60},
                    {2, Capacitance.PF70},
                    {3, Capacitance.PF80},
                    {4, Capacitance.PF90},
                    {5, Capacitance.PF100},
                    {6, Capacitance.PF110},
                    {7, Capacitance.PF125},
                }, 12, 4, 3));
            }
        }
    }
}
