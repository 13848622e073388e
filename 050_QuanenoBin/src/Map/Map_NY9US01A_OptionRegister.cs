/*
 * Extends the NY9UP01A chip option map with a command transmission mode option that defaults to
 * Continuous.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY9US01A_OptionRegister : Map_NY9UP01A_OptionRegister
    {
        internal Map_NY9US01A_OptionRegister()
        {
            // Its first number, 0x3800, is far larger than the 0x4x values used by the other
            // option maps shown.
            this[OptionItem.CommandTransmissionMode] = new Register<CommandTransmissionMode>(
                CommandTransmissionMode.Continuous,
                new Dictionary<int, CommandTransmissionMode>
                {
                    { 0, CommandTransmissionMode.OneShot },
                    { 1, CommandTransmissionMode.Continuous }
                },
                0x3800,
                0,
                1);
        }
    }
}
