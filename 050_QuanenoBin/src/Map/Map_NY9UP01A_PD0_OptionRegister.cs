/*
 * Describes four options of the PD0 pin, each as a Register with a default value, a table from raw
 * values to option values, and three numbers; all four share the same first number, 0x47.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY9UP01A_PD0_OptionRegister : BaseOptionRegister
    {
        internal Map_NY9UP01A_PD0_OptionRegister()
        {
            this[OptionItem.TScan] = new Register<SwitchType>(
                SwitchType.Enabled,
                new Dictionary<int, SwitchType>
                {
                    { 1, SwitchType.Enabled },
                    { 0, SwitchType.Disabled }
                },
                0x47,
                3,
                1);

            // Raw values 0 and 1 both read as InOut, so two encodings map to one mode.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                PinIoModeType.InOut,
                new Dictionary<int, PinIoModeType>
                {
                    { 0, PinIoModeType.InOut },
                    { 1, PinIoModeType.InOut },
                    { 2, PinIoModeType.Output },
                    { 3, PinIoModeType.Input }
                },
                0x47,
                1,
                2);

            // Floating is the default and is reached only from raw value 6; raw 4 and 5 have no
            // entry.
            this[OptionItem.PinInputType] = new Register<PinInputType>(
                PinInputType.Floating,
                new Dictionary<int, PinInputType>
                {
                    { 0, PinInputType.OpenDrain },
                    { 1, PinInputType.OpenDrain },
                    { 2, PinInputType.PullHigh },
                    { 3, PinInputType.PullHigh },
                    { 6, PinInputType.Floating },
                    { 7, PinInputType.PullHigh }
                },
                0x47,
                0,
                3);

            // Passes the same three numbers as PinInputType; in this table raw 0 to 4 give Low, 5
            // gives High, and 6 and 7, which PinInputType maps, have no entry.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                OutputInitialType.Low,
                new Dictionary<int, OutputInitialType>
                {
                    { 0, OutputInitialType.Low },
                    { 1, OutputInitialType.Low },
                    { 2, OutputInitialType.Low },
                    { 3, OutputInitialType.Low },
                    { 4, OutputInitialType.Low },
                    { 5, OutputInitialType.High }
                },
                0x47,
                0,
                3);
        }
    }
}
