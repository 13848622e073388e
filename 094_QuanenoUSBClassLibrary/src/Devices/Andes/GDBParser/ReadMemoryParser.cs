/*
 * Takes the first line containing 'memory' as the reply, parses it into Memory, and marks success
 * even when parsing returns nothing.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class ReadMemoryParser : ParserBase
    {
        public MemoryInfo Memory { get; private set; }

        protected override bool ParseKey(string value)
        {
            // This is a plain substring test, so any line mentioning memory qualifies.
            if (value.Contains("memory"))
            {
                var result = ParseMessage(value, DebugInfoType.Memory);
                if (result != null)
                {
                    Memory = result.Memory;
                }
                Success = true;
                return true;
            }
            return false;
        }
    }
}
