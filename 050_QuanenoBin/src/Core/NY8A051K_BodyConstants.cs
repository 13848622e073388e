/*
 * Describes one chip body's configuration options and register bit fields by extending the
 * NY8A051H description. Options adds the PWM2/PWM3 pin choices and the ELXT load-capacitance and
 * backup options to the inherited list. GetSpecialRegister pairs each option item with the
 * register field that holds its value, and the property getters build these pairs fresh on every
 * access. SpecialOptionSetting runs the inherited setting pass first, then hands the Elxt/Ext
 * option pairs to ExternalOscillatorOptionChange.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY8A051K_BodyConstants : NY8A051H_BodyConstants
    {
        public override OptionItem[] Options
        {
            get
            {
                return OptionsAddSynthesis(base.Options, new[]
                {
                    OptionItem.Pwm2OutputPin,
                    OptionItem.Pwm3OutputPin,
                    OptionItem.ElxtLoadCapacitance,
                    OptionItem.ElxtBackupControl,
                });
            }
        }

        /// <summary>
        /// The LVR field starts at bit 0 of address 5 and is seven bits long. Its voltages come
        /// from NY8A051KLvrList, chosen by configuration version, oscillator and instruction clock.
        /// NY8A051L widens the field to eight bits.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18,
                new NY8A051KLvrList().GetLvrVoltageList(ver, osc, instruction), address: 5, startBit: 0, length: 7);
        }

        /// <summary>
        /// Lists the inherited input-level and LVR entries together with this class's pin and
        /// capacitance entries. IROutputPin and ELXTLoadCapacitance are virtual, so a subclass
        /// override changes what this list returns.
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

        public override bool ChangeInputHighVoltageDisplay
        {
            get { return true; }
        }

        /// <summary>
        /// Bit 0 of address 12 picks the PWM2 pin: 0 gives PB1 and 1 gives PB4. IROutputPin reads
        /// the same bit.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> PWM2OutputPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm2OutputPin, new Register<PinType>(PinType.PB4, new Dictionary<int, PinType>
                {
                    {0, PinType.PB1},
                    {1, PinType.PB4},
                }, address: 12, startBit: 0, length: 1));
            }
        }

        /// <summary>
        /// Uses the same single bit as PWM2OutputPin (address 12, bit 0), but here 0 maps to GND
        /// and 1 maps to PB1.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> IROutputPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.IROutputPin, new Register<PinType>(PinType.PB1, new Dictionary<int, PinType>
                {
                    {0, PinType.GND},
                    {1, PinType.PB1},
                }, address: 12, startBit: 0, length: 1));
            }
        }

        /// <summary>
        /// Bit 1 of address 12: 0 selects PB0 and 1 selects PB5.
        /// </summary>
        protected Tuple<OptionItem, BaseRegister> PWM3OutputPin
        {
            get
            {
                return Tuple.Create<OptionItem, BaseRegister>(OptionItem.Pwm3OutputPin, new Register<PinType>(PinType.PB5, new Dictionary<int, PinType>
                {
                    {0, PinType.PB0},
                    {1, PinType.PB5},
                }, address: 12, startBit: 1, length: 1));
            }
        }

        /// <summary>
        /// Eight codes, 0 to 7, map to Disabled and then 60 up to 125 pF, which a 3-bit field
        /// covers. The trailing 1, 4, 3 are passed positionally where other registers name address,
        /// startBit and length. NY8A051L replaces the 1 with 12.
        /// </summary>
        protected virtual Tuple<OptionItem, BaseRegister> ELXTLoadCapacitance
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
                }, 1, 4, 3));
            }
        }

        /// <summary>
        /// The inherited setting pass runs first. Each tuple then pairs an Elxt option with its Ext
        /// counterpart (backup control, load capacitance) for ExternalOscillatorOptionChange.
        /// </summary>
        public override void SpecialOptionSetting(IBinFile binFile)
        {
            base.SpecialOptionSetting(binFile);

            ExternalOscillatorOptionChange(binFile, new[]{
                    Tuple.Create(OptionItem.ElxtBackupControl, OptionItem.ExtBackupControl),
                    Tuple.Create(OptionItem.ElxtLoadCapacitance, OptionItem.ExtLoadCapacitance),
            });
        }
    }
}
