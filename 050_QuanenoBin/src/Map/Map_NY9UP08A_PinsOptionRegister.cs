/*
 * Builds the NY9UP08A per-pin option map on top of the NY9UP01A one, replacing the registers for
 * PA0 to PA3 and PD0 with nested subclasses. Each subclass keeps its base's options and adds a
 * PinWakeUp register defaulting to Disabled; PD0 also gains IrTxCurrent. Base constructors run
 * first, so every entry here is assigned after the inherited ones.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY9UP08A_PinsOptionRegister : Map_NY9UP01A_PinsOptionRegister
    {
        internal Map_NY9UP08A_PinsOptionRegister()
        {
            // Only these five pins are reassigned here; any other pin entry is left as the base
            // constructor set it.
            this[PinType.PA0] = new Map_NY9UP08A_PA0_OptionRegister();
            this[PinType.PA1] = new Map_NY9UP08A_PA1_OptionRegister();
            this[PinType.PA2] = new Map_NY9UP08A_PA2_OptionRegister();
            this[PinType.PA3] = new Map_NY9UP08A_PA3_OptionRegister();
            this[PinType.PD0] = new Map_NY9UP08A_PD0_OptionRegister();
        }

        internal class Map_NY9UP08A_PA0_OptionRegister : Map_NY9UB_PA0_OptionRegister
        {
            internal Map_NY9UP08A_PA0_OptionRegister()
            {
                // The four PA wake-up registers pair up: PA0 and PA1 use 0x41 with 8 and 9, PA2
                // and PA3 use 0x42 with 8 and 9.
                this[OptionItem.PinWakeUp] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    0x41,
                    8,
                    1);
            }
        }

        internal class Map_NY9UP08A_PA1_OptionRegister : Map_NY9UB_PA1_OptionRegister
        {
            internal Map_NY9UP08A_PA1_OptionRegister()
            {
                this[OptionItem.PinWakeUp] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    0x41,
                    9,
                    1);
            }
        }

        internal class Map_NY9UP08A_PA2_OptionRegister : Map_NY9UB_PA2_OptionRegister
        {
            internal Map_NY9UP08A_PA2_OptionRegister()
            {
                this[OptionItem.PinWakeUp] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    0x42,
                    8,
                    1);
            }
        }

        internal class Map_NY9UP08A_PA3_OptionRegister : Map_NY9UB_PA3_OptionRegister
        {
            internal Map_NY9UP08A_PA3_OptionRegister()
            {
                this[OptionItem.PinWakeUp] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    0x42,
                    9,
                    1);
            }
        }

        /// <summary>
        /// Derives from the PD0 register map, so besides the two entries below it carries TScan,
        /// PinIOMode, PinInputType and OutputInitial.
        /// </summary>
        internal class Map_NY9UP08A_PD0_OptionRegister : Map_NY9UP01A_PD0_OptionRegister
        {
            internal Map_NY9UP08A_PD0_OptionRegister()
            {
                // Shares 0x47 with the inherited PD0 options, with 8 as its second number.
                this[OptionItem.PinWakeUp] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 0, SwitchType.Disabled },
                        { 1, SwitchType.Enabled }
                    },
                    0x47,
                    8,
                    1);

                // The table is inverted: raw 1 reads as Disabled and raw 0 as Enabled, so the
                // Disabled default corresponds to raw 1.
                this[OptionItem.IrTxCurrent] = new Register<SwitchType>(
                    SwitchType.Disabled,
                    new Dictionary<int, SwitchType>
                    {
                        { 1, SwitchType.Disabled },
                        { 0, SwitchType.Enabled }
                    },
                    0x4d,
                    7,
                    1);
            }
        }
    }
}
