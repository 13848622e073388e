/*
 * Gives each of the 32 pins PA0 to PD7 an option register whose only option is Reset. The Reset
 * option is stored as a 6-bit code spread over three fields of byte 0x403. Every pin is given its
 * own code, and the codes run consecutively in pin order from 0x20 for PA0 to 0x3F for PD7. In
 * each pin's table, that pin's code maps to Disabled and all other 63 codes map to Enabled.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// Unlike the NY8F2481 map, this derives straight from a dictionary, so the constructor adds
    /// every pin entry itself.
    /// </summary>
    internal class Map_NY8F9_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY8F9_PinsOptionRegister() : base()
        {
            // The port A pins take codes 0x20 to 0x27, one per pin in order.
            this[PinType.PA0] = new Map_NY8E_OptionRegister(0x20);
            this[PinType.PA1] = new Map_NY8E_OptionRegister(0x21);
            this[PinType.PA2] = new Map_NY8E_OptionRegister(0x22);
            this[PinType.PA3] = new Map_NY8E_OptionRegister(0x23);
            this[PinType.PA4] = new Map_NY8E_OptionRegister(0x24);
            this[PinType.PA5] = new Map_NY8E_OptionRegister(0x25);
            this[PinType.PA6] = new Map_NY8E_OptionRegister(0x26);
            this[PinType.PA7] = new Map_NY8E_OptionRegister(0x27);

            // Port B continues at 0x28, which is 0x20 plus 8, so each port begins eight codes
            // after the one before it.
            this[PinType.PB0] = new Map_NY8E_OptionRegister(0x28);
            this[PinType.PB1] = new Map_NY8E_OptionRegister(0x29);
            this[PinType.PB2] = new Map_NY8E_OptionRegister(0x2A);
            this[PinType.PB3] = new Map_NY8E_OptionRegister(0x2B);
            this[PinType.PB4] = new Map_NY8E_OptionRegister(0x2C);
            this[PinType.PB5] = new Map_NY8E_OptionRegister(0x2D);
            this[PinType.PB6] = new Map_NY8E_OptionRegister(0x2E);
            this[PinType.PB7] = new Map_NY8E_OptionRegister(0x2F);

            // Port C takes 0x30 to 0x37.
            this[PinType.PC0] = new Map_NY8E_OptionRegister(0x30);
            this[PinType.PC1] = new Map_NY8E_OptionRegister(0x31);
            this[PinType.PC2] = new Map_NY8E_OptionRegister(0x32);
            this[PinType.PC3] = new Map_NY8E_OptionRegister(0x33);
            this[PinType.PC4] = new Map_NY8E_OptionRegister(0x34);
            this[PinType.PC5] = new Map_NY8E_OptionRegister(0x35);
            this[PinType.PC6] = new Map_NY8E_OptionRegister(0x36);
            this[PinType.PC7] = new Map_NY8E_OptionRegister(0x37);

            // Port D takes 0x38 to 0x3F, the last of the 32 codes.
            this[PinType.PD0] = new Map_NY8E_OptionRegister(0x38);
            this[PinType.PD1] = new Map_NY8E_OptionRegister(0x39);
            this[PinType.PD2] = new Map_NY8E_OptionRegister(0x3A);
            this[PinType.PD3] = new Map_NY8E_OptionRegister(0x3B);
            this[PinType.PD4] = new Map_NY8E_OptionRegister(0x3C);
            this[PinType.PD5] = new Map_NY8E_OptionRegister(0x3D);
            this[PinType.PD6] = new Map_NY8E_OptionRegister(0x3E);
            this[PinType.PD7] = new Map_NY8E_OptionRegister(0x3F);
        }

        /// <summary>
        /// Each instance holds a single Reset option whose table depends on the pin code passed to
        /// the constructor.
        /// </summary>
        internal class Map_NY8E_OptionRegister : BaseOptionRegister
        {
            internal Map_NY8E_OptionRegister(byte resetEnabledValue)
            {
                Dictionary<int, SwitchType> dic = new Dictionary<int, SwitchType>();
                // The byte counter runs from 0 to 63, which covers every value of the 6 bits
                // formed by the three fields below (3 + 2 + 1 bits).
                for (byte i = 0; i < 64; i++)
                {
                    // Only the code passed in maps to Disabled. For PA2, for example, code 0x22
                    // (34) maps to Disabled, while 0 to 33 and 35 to 63 map to Enabled. A code of
                    // 64 or more would leave no Disabled entry at all.
                    dic.Add(i, (i == resetEnabledValue ? SwitchType.Disabled : SwitchType.Enabled));
                }

                // The three fields are bits 0-2, bits 4-5 and bit 7 of 0x403, skipping bits 3 and
                // 6. The default is Enabled.
                this[OptionItem.Reset] = new MultiRegister<SwitchType>(SwitchType.Enabled, dic, new IntRegister[]
                {
                    new IntRegister(0x403, 0, 3),
                    new IntRegister(0x403, 4, 2),
                    new IntRegister(0x403, 7, 1)
                });
            }
        }
    }
}
