/*
 * Recognises a pause in one of two ways. An exact '\nProgram' console line starts matching, and a
 * later SIGINT, Quit or signal-received line before the prompt marks success. A key line
 * containing 'Quit' sets Success and Done at once, so no prompt is awaited.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;

    internal class PauseParser : ParserBase
    {

        protected override void ParseItem(string value)
        {
            if (value.Contains("SIGINT"))
            {
                Success = true;
                return;
            }
            if (value.Contains("Quit"))
            {
                Success = true;
                return;
            }
            if (value.Contains("signal-received"))
            {
                Success = true;
                return;
            }
        }

        protected override bool ParseKey(string value)
        {
            if("~\"\\nProgram\"" == value)
            {
                return true;
            }
            if (value.Contains("Quit"))
            {
                Success = true;
                Done = true;
                return true;
            }
            return false;
        }
    }
}
