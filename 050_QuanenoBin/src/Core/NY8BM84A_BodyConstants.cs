/*
 * Describes the NY8BM84A body for the bin reader: which chip and pin options it shows, how its LVR
 * register is built, and special registers that each pair an OptionItem with a register turning a
 * stored value into a clock, pin or switch setting. Every property builds new arrays and registers
 * on each access. SpecialOptionSetting runs after the base hook and strips the comparator-input
 * option from the chip and from one pin pair chosen by the comparator setting.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Virtual members can be overridden by a derived body; the INT1, INT2, external clock, UART,
    /// IIC and comparator registers are not virtual and stay as defined here.
    /// </summary>
    class NY8BM84A_BodyConstants : AbstractBodyConstants
    {
        /// <summary>
        /// Chip-level options for this body; a new array is returned on each access, so a caller
        /// changing it does not affect later reads.
        /// </summary>
        public override OptionItem[] Options { get { return new OptionItem[]{OptionItem.HighOscillatorFrequency,
                                                                            OptionItem.LowOscillatorFrequency,
                                                                            OptionItem.OscillatorClock,
                                                                            OptionItem.InstructionClock,
                                                                            OptionItem.WDT,
                                                                            OptionItem.WDTEvent,
                                                                            OptionItem.Timer0Source,
                                                                            OptionItem.StartUpTime,
                                                                            OptionItem.WDTTimeBase,
                                                                            OptionItem.NoiseFilter,
                                                                            OptionItem.LvrSetting,
                                                                            OptionItem.StartupClock,
                                                                            OptionItem.ExternalClockToInstClock,
                                                                            OptionItem.ReadOutputData,
                                                                            OptionItem.ElxtBackupControl,
                                                                            OptionItem.Voltage,
                                                                            OptionItem.InputVoltageSchmittTrigger,
                                                                            OptionItem.VoltageInputLowLevel,
                                                                            OptionItem.VoltageInputHighLevel,
                                                                            OptionItem.InSystemPrograming,
                                                                            OptionItem.CheckBit
                                                                          };  } }

        /// <summary>
        /// Options shown per pin; InstructionClock also appears in Options, and ComparatorInput
        /// here is the per-pin entry that SpecialOptionSetting trims.
        /// </summary>
        public override OptionItem[] PinOptions { get { return new OptionItem[]{OptionItem.InstructionClock,
                                                                               OptionItem.Reset,
                                                                               OptionItem.ComparatorInput,
                                                                               OptionItem.LargeSink,
                                                                               OptionItem.UltraSink,
                                                                               OptionItem.SuperSink,
                                                                               OptionItem.LargeDrive,
                                                                               OptionItem.UltraDrive
                                                                              }; } }

        /// <summary>
        /// otpId is not used; every call builds a new NY8BM62DLvrList and asks it for the table
        /// matching osc and instruction, so ver 0 or an unlisted clock pair yields that list's
        /// default table. V18 is the register's default value.
        /// </summary>
        public override Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction)
        {
            return new Register<VoltageType>(VoltageType.V18, new NY8BM62DLvrList().GetLvrVoltageList(ver, osc, instruction), 6, 6, 7);
        }

        /// <summary>
        /// Each pair names the option a register fills, and every access rebuilds the entries
        /// because each property below creates new register objects. The last entry adds the
        /// chip-level ComparatorInput option that SpecialOptionSetting later looks up and removes.
        /// </summary>
        public override Tuple<OptionItem, BaseRegister>[] GetSpecialRegister
        {
            get
            {
                return new Tuple<OptionItem, BaseRegister>[] { this.HighIRCFrequency,
                                                               this.VREFHInputPin,
                                                               this.INT0InputPin,
                                                               this.INT1InputPin,
                                                               this.INT2InputPin,
                                                               this.IROutputPin,
                                                               this.PWM1OutputPin,
                                                               this.PWM2OutputPin,
                                                               this.PWM3OutputPin,
                                                               this.PWM4OutputPin,
                                                               this.PWM5OutputPin,
                                                               this.ExternalClock1InputPin,
                                                               this.UARTRXInputPin,
                                                               this.UARTTXOutputPin,
                                                               this.IICSDAPin,
                                                               this.IICSCLPin,
                                                               this.CCPP1APin,
                                                               this.CCPP1BPin,
                                                               this.ComparatorInputPin,
                                                             };
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> HighIRCFrequency
        {
            get
            {
                // Keys 0 to 5 map to falling clocks from M24 to M1; key 6 has no entry, and key 7
                // maps to M2, the same as key 4 and the default.
                return Tuple.Create(OptionItem.OscillatorClock, (BaseRegister)new Register<OscillatorClockType>(OscillatorClockType.M2, new System.Collections.Generic.Dictionary<int, OscillatorClockType> { { 0, OscillatorClockType.M24 }, { 1, OscillatorClockType.M16 }, { 2, OscillatorClockType.M8 }, { 3, OscillatorClockType.M4 }, { 4, OscillatorClockType.M2 }, { 5, OscillatorClockType.M1 }, { 7, OscillatorClockType.M2 } }, 0, 3, 3));
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> VREFHInputPin
        {
            get
            {
                // The default PA0 equals key 1, not key 0.
                return Tuple.Create(OptionItem.VREFHInputPin, (BaseRegister)new Register<PinType>(PinType.PA0, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PB1 }, { 1, PinType.PA0 } }, 4, 3, 1));
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> INT0InputPin
        {
            get
            {
                // The map is read through two IntRegisters; keys 0 and 2 both give PB4, the
                // default, 1 gives PA4 and 3 gives PB0. The second IntRegister has the same
                // arguments as the second one of PWM2 and PWM4.
                return Tuple.Create(OptionItem.IntInputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PB4, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PB4 }, { 1, PinType.PA4 }, { 2, PinType.PB4 }, { 3, PinType.PB0 } }, new IntRegister(4, 8, 1), new IntRegister(20, 12, 1)));
            }
        }

        protected Tuple<OptionItem, BaseRegister> INT1InputPin
        {
            get
            {
                // Same PB1/PA3 map and default as IROutputPin, but built with different arguments.
                return Tuple.Create(OptionItem.Int1InputPin, (BaseRegister)new Register<PinType>(PinType.PB1, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PB1 }, { 1, PinType.PA3 } }, 4, 9, 1));
            }
        }

        protected Tuple<OptionItem, BaseRegister> INT2InputPin
        {
            get
            {
                // The default GND matches key 0; key 1 selects PA5.
                return Tuple.Create(OptionItem.Int2InputPin, (BaseRegister)new Register<PinType>(PinType.GND, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.GND }, { 1, PinType.PA5 } }, 4, 10, 1));
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> IROutputPin
        {
            get
            {
                // The default PB1 equals key 0.
                return Tuple.Create(OptionItem.IROutputPin, (BaseRegister)new Register<PinType>(PinType.PB1, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PB1 }, { 1, PinType.PA3 } }, 12, 5, 1));
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> PWM1OutputPin
        {
            get
            {
                // PWM1 has four choices read through one register, unlike PWM2, PWM4 and PWM5,
                // which use two IntRegisters.
                return Tuple.Create(OptionItem.PwmOutputPin, (BaseRegister)new Register<PinType>(PinType.PB5, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PB5 }, { 1, PinType.PB1 }, { 2, PinType.PA3 }, { 3, PinType.PA5 } }, 20, 0, 2));
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> PWM2OutputPin
        {
            get
            {
                // Keys 4 to 7 repeat keys 0 to 3 except key 5, which gives PA4 instead of PB3; the
                // second IntRegister has the same arguments as INT0's and PWM4's.
                return Tuple.Create(OptionItem.Pwm2OutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PB4, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PB4 }, { 1, PinType.PB3 }, { 2, PinType.PB7 }, { 3, PinType.PA7 }, { 4, PinType.PB4 }, { 5, PinType.PA4 }, { 6, PinType.PB7 }, { 7, PinType.PA7 } }, new IntRegister(20, 2, 2), new IntRegister(20, 12, 1)));
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> PWM3OutputPin
        {
            get
            {
                return Tuple.Create(OptionItem.Pwm3OutputPin, (BaseRegister)new Register<PinType>(PinType.PA6, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PA6 }, { 1, PinType.PA2 }, { 2, PinType.PB6 }, { 3, PinType.PB0 } }, 20, 4, 2));
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> PWM4OutputPin
        {
            get
            {
                // Mirrors PWM2 at keys 1 and 5: key 1 gives PA4 and key 5 gives PB3, where PWM2
                // has PB3 and PA4; the other keys 4 to 7 repeat keys 0 to 3.
                return Tuple.Create(OptionItem.Pwm4OutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PC3, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PC3 }, { 1, PinType.PA4 }, { 2, PinType.PA1 }, { 3, PinType.PC1 }, { 4, PinType.PC3 }, { 5, PinType.PB3 }, { 6, PinType.PA1 }, { 7, PinType.PC1 } }, new IntRegister(20, 6, 2), new IntRegister(20, 12, 1)));
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> PWM5OutputPin
        {
            get
            {
                // Keys 4 to 7 differ from 0 to 3 only at key 6, PC5 instead of PC2, and the second
                // IntRegister uses different arguments from PWM2 and PWM4.
                return Tuple.Create(OptionItem.Pwm5OutputPin, (BaseRegister)new MultiRegister<PinType>(PinType.PB2, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PB2 }, { 1, PinType.PC0 }, { 2, PinType.PC2 }, { 3, PinType.PA0 }, { 4, PinType.PB2 }, { 5, PinType.PC0 }, { 6, PinType.PC5 }, { 7, PinType.PA0 } }, new IntRegister(20, 8, 2), new IntRegister(20, 13, 1)));
            }
        }

        protected Tuple<OptionItem, BaseRegister> ExternalClock1InputPin
        {
            get
            {
                // The default PA2 corresponds to key 1, not key 0.
                return Tuple.Create(OptionItem.ExternalClock1InputPin, (BaseRegister)new Register<PinType>(PinType.PA2, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PA1 }, { 1, PinType.PA2 } }, 7, 0, 1));
            }
        }

        protected Tuple<OptionItem, BaseRegister> UARTRXInputPin
        {
            get
            {
                // Built with the same arguments as UARTTXOutputPin, so one stored value picks both
                // pins: 0 gives RX PB0 and TX PB1, 1 gives RX PB7 and TX PB6, which are also the
                // defaults.
                return Tuple.Create(OptionItem.UART_RX_InputPin, (BaseRegister)new Register<PinType>(PinType.PB7, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PB0 }, { 1, PinType.PB7 } }, 4, 12, 1));
            }
        }

        protected Tuple<OptionItem, BaseRegister> UARTTXOutputPin
        {
            get
            {
                return Tuple.Create(OptionItem.UART_TX_OutputPin, (BaseRegister)new Register<PinType>(PinType.PB6, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PB1 }, { 1, PinType.PB6 } }, 4, 12, 1));
            }
        }

        protected Tuple<OptionItem, BaseRegister> IICSDAPin
        {
            get
            {
                // Same arguments as IICSCLPin: 0 gives SDA PC2 with SCL PC3, 1 gives PB4 with PB5,
                // the defaults.
                return Tuple.Create(OptionItem.IIC_SDA_Pin, (BaseRegister)new Register<PinType>(PinType.PB4, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PC2 }, { 1, PinType.PB4 } }, 4, 13, 1));
            }
        }

        protected Tuple<OptionItem, BaseRegister> IICSCLPin
        {
            get
            {
                return Tuple.Create(OptionItem.IIC_SCL_Pin, (BaseRegister)new Register<PinType>(PinType.PB5, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PC3 }, { 1, PinType.PB5 } }, 4, 13, 1));
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> CCPP1APin
        {
            get
            {
                // Same arguments as CCPP1BPin: 0 gives P1A PB2 with P1B PA5, 1 gives PC4 with PA1;
                // the defaults are the key-0 pins.
                return Tuple.Create(OptionItem.CCP_P1A_Pin, (BaseRegister)new Register<PinType>(PinType.PB2, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PB2 }, { 1, PinType.PC4 } }, 20, 10, 1));
            }
        }

        virtual protected Tuple<OptionItem, BaseRegister> CCPP1BPin
        {
            get
            {
                return Tuple.Create(OptionItem.CCP_P1B_Pin, (BaseRegister)new Register<PinType>(PinType.PA5, new System.Collections.Generic.Dictionary<int, PinType> { { 0, PinType.PA5 }, { 1, PinType.PA1 } }, 20, 10, 1));
            }
        }
        protected Tuple<OptionItem, BaseRegister> ComparatorInputPin
        {
            get
            {
                // Key 0 means Enabled and key 1 Disabled, with Disabled the default; this is the
                // ComparatorInput option that SpecialOptionSetting looks up.
                return Tuple.Create(OptionItem.ComparatorInput, (BaseRegister)new Register<SwitchType>(SwitchType.Disabled, new System.Collections.Generic.Dictionary<int, SwitchType> { { 0, SwitchType.Enabled }, { 1, SwitchType.Disabled } }, 20, 11, 1));
            }
        }

        /// <summary>
        /// Runs the base hook first; then, only when the view holds a chip-level ComparatorInput
        /// option, removes the per-pin option from one pin pair and drops the chip-level option.
        /// </summary>
        override public void SpecialOptionSetting(IBinFile binFile)
        {
            base.SpecialOptionSetting(binFile);

            // A binFile that isn't a BaseViewBinFile makes view null, and the ?? false skips the
            // whole step.
            var view = binFile as BaseViewBinFile;
            Option<SwitchType> option = null;
            if (view?.TryGetOption(OptionItem.ComparatorInput, out option) ?? false)
            {
                // Disabled selects PA0 and PA1; Enabled, or a null option, selects PA4 and PB3.
                // Pins absent from view.Pins, not of type Pin, or without the option are skipped.
                // Removal changes each pin's own option table, not view.Pins, so the lazy query
                // can keep enumerating.
                foreach (var pin in ((option != null && option.Value == SwitchType.Disabled) ? new PinType[] { PinType.PA0, PinType.PA1 } : new PinType[] { PinType.PA4, PinType.PB3 }).Where(item => { return view.Pins.ContainsKey(item); }).Select(item => { return view.Pins[item] as Pin; }).Where(item => { return item != null && item.Option.ContainsKey(OptionItem.ComparatorInput); }))
                {
                    pin.Option.Remove(OptionItem.ComparatorInput);
                }
                // The chip-level entry is removed whichever pair was trimmed, so once found it
                // does not outlast this method.
                view.Option.Remove(OptionItem.ComparatorInput);
            }
        }
    }
}
