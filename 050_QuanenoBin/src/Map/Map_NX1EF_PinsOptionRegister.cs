/*
 * Maps each of 48 pins, PA0–PA15, PB0–PB15, PC0–PC7 and PD0–PD7, to its own option table holding a
 * single Reset entry. Inside this type, the nested Map_NX1EF_OptionRegister hides the top-level
 * class of the same name. The constructor's new expression therefore builds the one-entry pin
 * table, not the full chip table.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NX1EF_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NX1EF_PinsOptionRegister()
        {
            PinType[] pins = new PinType[]
            {
                PinType.PA0, PinType.PA1, PinType.PA2, PinType.PA3, PinType.PA4, PinType.PA5, PinType.PA6, PinType.PA7,
                PinType.PA8, PinType.PA9, PinType.PA10, PinType.PA11, PinType.PA12, PinType.PA13, PinType.PA14, PinType.PA15,
                PinType.PB0, PinType.PB1, PinType.PB2, PinType.PB3, PinType.PB4, PinType.PB5, PinType.PB6, PinType.PB7,
                PinType.PB8, PinType.PB9, PinType.PB10, PinType.PB11, PinType.PB12, PinType.PB13, PinType.PB14, PinType.PB15,
                PinType.PC0, PinType.PC1, PinType.PC2, PinType.PC3, PinType.PC4, PinType.PC5, PinType.PC6, PinType.PC7,
                PinType.PD0, PinType.PD1, PinType.PD2, PinType.PD3, PinType.PD4, PinType.PD5, PinType.PD6, PinType.PD7
            };
            for (int i = 0; i < pins.Length; i++)
            {
                PinType pin = pins[i];
                // Setting through the indexer adds or replaces, so a pin listed twice would
                // overwrite its entry instead of throwing as Add would.
                base[pin] = new Map_NX1EF_OptionRegister();
            }
        }

        internal class Map_NX1EF_OptionRegister : Quaneno.Bin.Core.BaseOptionRegister
        {
            internal Map_NX1EF_OptionRegister()
            {
                // Inverted form: code 0 is Enabled and 1 Disabled. Each pin's table gets its own
                // Register with identical arguments 1504, 1, 1.
                this[Quaneno.Bin.Core.OptionItem.Reset] = new Quaneno.Bin.Core.Register<Quaneno.Bin.Core.Options.SwitchType>(Quaneno.Bin.Core.Options.SwitchType.Disabled, new System.Collections.Generic.Dictionary<int, Quaneno.Bin.Core.Options.SwitchType>
                {
                    { 1, Quaneno.Bin.Core.Options.SwitchType.Disabled },
                    { 0, Quaneno.Bin.Core.Options.SwitchType.Enabled }
                }, 1504, 1, 1);
            }
        }
    }
}
