/*
 * Builds a lookup from each of the 32 pins, PA0 to PD7, to a newly built register of where that
 * pin's options live. Each register's constructor adds the shared options first and then its
 * port's own, so every entry carries both. The map is filled once here, and each instance holds
 * its own register objects.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal partial class Map_TELTENIX_PinsOptionRegister : Dictionary<PinType, BaseOptionRegister>
    {
        /// <summary>
        /// Uses the Dictionary indexer rather than Add, so assigning a key twice replaces the
        /// earlier register instead of throwing. A pin type left out of this list is simply absent,
        /// and the indexer throws KeyNotFoundException when asked for it.
        /// </summary>
        internal Map_TELTENIX_PinsOptionRegister()
        {
            this[PinType.PA0] = new Map_TELTENIX_PA0_OptionRegister();
            this[PinType.PA1] = new Map_TELTENIX_PA1_OptionRegister();
            this[PinType.PA2] = new Map_TELTENIX_PA2_OptionRegister();
            this[PinType.PA3] = new Map_TELTENIX_PA3_OptionRegister();
            this[PinType.PA4] = new Map_TELTENIX_PA4_OptionRegister();
            this[PinType.PA5] = new Map_TELTENIX_PA5_OptionRegister();
            this[PinType.PA6] = new Map_TELTENIX_PA6_OptionRegister();
            this[PinType.PA7] = new Map_TELTENIX_PA7_OptionRegister();
            this[PinType.PB0] = new Map_TELTENIX_PB0_OptionRegister();
            this[PinType.PB1] = new Map_TELTENIX_PB1_OptionRegister();
            this[PinType.PB2] = new Map_TELTENIX_PB2_OptionRegister();
            this[PinType.PB3] = new Map_TELTENIX_PB3_OptionRegister();
            this[PinType.PB4] = new Map_TELTENIX_PB4_OptionRegister();
            this[PinType.PB5] = new Map_TELTENIX_PB5_OptionRegister();
            this[PinType.PB6] = new Map_TELTENIX_PB6_OptionRegister();
            this[PinType.PB7] = new Map_TELTENIX_PB7_OptionRegister();
            this[PinType.PC0] = new Map_TELTENIX_PC0_OptionRegister();
            this[PinType.PC1] = new Map_TELTENIX_PC1_OptionRegister();
            this[PinType.PC2] = new Map_TELTENIX_PC2_OptionRegister();
            this[PinType.PC3] = new Map_TELTENIX_PC3_OptionRegister();
            this[PinType.PC4] = new Map_TELTENIX_PC4_OptionRegister();
            this[PinType.PC5] = new Map_TELTENIX_PC5_OptionRegister();
            this[PinType.PC6] = new Map_TELTENIX_PC6_OptionRegister();
            this[PinType.PC7] = new Map_TELTENIX_PC7_OptionRegister();
            this[PinType.PD0] = new Map_TELTENIX_PD0_OptionRegister();
            this[PinType.PD1] = new Map_TELTENIX_PD1_OptionRegister();
            this[PinType.PD2] = new Map_TELTENIX_PD2_OptionRegister();
            this[PinType.PD3] = new Map_TELTENIX_PD3_OptionRegister();
            this[PinType.PD4] = new Map_TELTENIX_PD4_OptionRegister();
            this[PinType.PD5] = new Map_TELTENIX_PD5_OptionRegister();
            this[PinType.PD6] = new Map_TELTENIX_PD6_OptionRegister();
            this[PinType.PD7] = new Map_TELTENIX_PD7_OptionRegister();
        }
    }
}
