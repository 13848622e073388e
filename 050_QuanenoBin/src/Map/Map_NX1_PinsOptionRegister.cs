/*
 * Maps each of 40 pins, PA0–PA15, PB0–PB15 and PC0–PC7, to its own one-entry option table holding
 * a Reset switch. Inside this type, the nested Map_NX1_OptionRegister hides the top-level class of
 * the same name. The loop therefore builds pin tables, not full chip tables.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NX1_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NX1_PinsOptionRegister()
        {
            PinType[] pins = new PinType[]
            {
                PinType.PA0, PinType.PA1, PinType.PA2, PinType.PA3, PinType.PA4, PinType.PA5, PinType.PA6, PinType.PA7,
                PinType.PA8, PinType.PA9, PinType.PA10, PinType.PA11, PinType.PA12, PinType.PA13, PinType.PA14, PinType.PA15,
                PinType.PB0, PinType.PB1, PinType.PB2, PinType.PB3, PinType.PB4, PinType.PB5, PinType.PB6, PinType.PB7,
                PinType.PB8, PinType.PB9, PinType.PB10, PinType.PB11, PinType.PB12, PinType.PB13, PinType.PB14, PinType.PB15,
                PinType.PC0, PinType.PC1, PinType.PC2, PinType.PC3, PinType.PC4, PinType.PC5, PinType.PC6, PinType.PC7
            };

            for (int i = 0; i < pins.Length; i++)
            {
                PinType pin = pins[i];
                // The dictionary indexer adds or overwrites, so listing a pin twice keeps the last
                // table rather than throwing.
                this[pin] = new Map_NX1_OptionRegister();
            }
        }

        internal class Map_NX1_OptionRegister : Quaneno.Bin.Core.BaseOptionRegister
        {
            internal Map_NX1_OptionRegister()
            {
                // Code 0 is Enabled and 1 Disabled, the same inverted form as the NX1EF pins but
                // with 373, 1, 1. Each pin gets its own instance with identical arguments.
                this[Quaneno.Bin.Core.OptionItem.Reset] = new Quaneno.Bin.Core.Register<Quaneno.Bin.Core.Options.SwitchType>(Quaneno.Bin.Core.Options.SwitchType.Disabled, new System.Collections.Generic.Dictionary<int, Quaneno.Bin.Core.Options.SwitchType>
                {
                    { 1, Quaneno.Bin.Core.Options.SwitchType.Disabled },
                    { 0, Quaneno.Bin.Core.Options.SwitchType.Enabled }
                }, 373, 1, 1);
            }
        }
    }
}
