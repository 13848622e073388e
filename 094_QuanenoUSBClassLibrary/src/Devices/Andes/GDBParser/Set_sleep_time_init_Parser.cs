/*
 * Waits for the echo of the sleep_time_init assignment, then succeeds on a memory-changed
 * notification before the prompt.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class Set_sleep_time_init_Parser : ParserBase
    {
        protected override void ParseItem(string value)
        {
            if (value.Contains("memory-changed"))
            {
                this.Success = true;
            }
        }

        protected override bool ParseKey(string value)
        {
            return value.Contains("set variable sleep_time_init = SysTick");
        }
    }
}
