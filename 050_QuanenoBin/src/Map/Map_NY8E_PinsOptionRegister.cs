/*
 * Maps each of the 32 NY8E pins PA0–PD7 to its own set of pin option registers. Every pin uses the
 * same layout and differs only in the integer passed to the nested class.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Bin.Map
{
    class Map_NY8E_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Integers run consecutively from PA0 = 8, eight per port, so PB3 gets 16 + 3 = 19 and PD7
        /// gets 39.
        /// </summary>
        internal Map_NY8E_PinsOptionRegister()
        {
            this[PinType.PA0] = new Map_NY8E_OptionRegister(8);
            this[PinType.PA1] = new Map_NY8E_OptionRegister(9);
            this[PinType.PA2] = new Map_NY8E_OptionRegister(10);
            this[PinType.PA3] = new Map_NY8E_OptionRegister(11);
            this[PinType.PA4] = new Map_NY8E_OptionRegister(12);
            this[PinType.PA5] = new Map_NY8E_OptionRegister(13);
            this[PinType.PA6] = new Map_NY8E_OptionRegister(14);
            this[PinType.PA7] = new Map_NY8E_OptionRegister(15);
            this[PinType.PB0] = new Map_NY8E_OptionRegister(16);
            this[PinType.PB1] = new Map_NY8E_OptionRegister(17);
            this[PinType.PB2] = new Map_NY8E_OptionRegister(18);
            this[PinType.PB3] = new Map_NY8E_OptionRegister(19);
            this[PinType.PB4] = new Map_NY8E_OptionRegister(20);
            this[PinType.PB5] = new Map_NY8E_OptionRegister(21);
            this[PinType.PB6] = new Map_NY8E_OptionRegister(22);
            this[PinType.PB7] = new Map_NY8E_OptionRegister(23);
            this[PinType.PC0] = new Map_NY8E_OptionRegister(24);
            this[PinType.PC1] = new Map_NY8E_OptionRegister(25);
            this[PinType.PC2] = new Map_NY8E_OptionRegister(26);
            this[PinType.PC3] = new Map_NY8E_OptionRegister(27);
            this[PinType.PC4] = new Map_NY8E_OptionRegister(28);
            this[PinType.PC5] = new Map_NY8E_OptionRegister(29);
            this[PinType.PC6] = new Map_NY8E_OptionRegister(30);
            this[PinType.PC7] = new Map_NY8E_OptionRegister(31);
            this[PinType.PD0] = new Map_NY8E_OptionRegister(32);
            this[PinType.PD1] = new Map_NY8E_OptionRegister(33);
            this[PinType.PD2] = new Map_NY8E_OptionRegister(34);
            this[PinType.PD3] = new Map_NY8E_OptionRegister(35);
            this[PinType.PD4] = new Map_NY8E_OptionRegister(36);
            this[PinType.PD5] = new Map_NY8E_OptionRegister(37);
            this[PinType.PD6] = new Map_NY8E_OptionRegister(38);
            this[PinType.PD7] = new Map_NY8E_OptionRegister(39);
        }

        /// <summary>
        /// This nested class shares its name with the chip-level register class in the Map
        /// namespace; inside this type the name resolves to the nested one.
        /// </summary>
        internal class Map_NY8E_OptionRegister : BaseOptionRegister
        {
            internal Map_NY8E_OptionRegister(int pinAddress)
            {
                // Reset and External_OscillatorClock use identical arguments (pinAddress, 0, 2)
                // and identical maps, so a raw value of 1 reads as Enabled for both;
                // SpecialOptionSetting then prefers Osc when both are enabled.
                this[OptionItem.Reset] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                {
                    {0, SwitchType.Disabled },
                    {1, SwitchType.Enabled},
                    { 2, SwitchType.Disabled },
                    {3, SwitchType.Disabled}
                }, pinAddress, 0, 2);
                this[OptionItem.External_OscillatorClock] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                 {
                {0, SwitchType.Disabled },
                {1, SwitchType.Enabled},
                { 2, SwitchType.Disabled },
                {3, SwitchType.Disabled}
                }, pinAddress, 0, 2);
                // INT and PullHighResistor are one-key-bit fields at 2 and 6; pull-high defaults
                // to Weak, with 0 meaning Strong.
                this[OptionItem.INT] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>()
                 {
                {0, SwitchType.Disabled },
                {1, SwitchType.Enabled}
                }, pinAddress, 2, 1);
                this[OptionItem.PullHighResistor] = new Register<PullHighResistorType>(PullHighResistorType.Weak, new Dictionary<int, PullHighResistorType>()
                 {
                { 0, PullHighResistorType.Strong },
                {1, PullHighResistorType.Weak}
                }, pinAddress, 6, 1);
            }
        }
    }
}
