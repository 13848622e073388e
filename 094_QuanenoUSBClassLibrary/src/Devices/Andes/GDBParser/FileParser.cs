/*
 * After the echoed file command, watches output until the prompt; success needs a 'done.' console
 * line.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class FileParser : ParserBase
    {
        protected override void ParseItem(string value)
        {
            if (value.Contains("~\"Read"))//Read from gdb debug image
            {
                // Once reading starts, Wait's iteration bound becomes int.MaxValue, so waiting
                // ends only on Done or on process exit.
                LifeTime = int.MaxValue;
            }
            if (value.Contains("~\"done."))
            {
                Success = true;

            }
        }

        protected override bool ParseKey(string value)
        {
            return value.Contains("&\"file");
        }

    }
}
