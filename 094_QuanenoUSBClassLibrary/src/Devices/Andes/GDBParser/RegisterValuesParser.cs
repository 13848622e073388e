/*
 * Parses the first register-values line into a string-keyed map of integer values and marks
 * success. Registers stays null when the parse returns no result.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    using System;
    using System.Collections.Generic;

    internal class RegisterValuesParser : ParserBase
    {
        public Dictionary<string, int> Registers { get; private set; }

        protected override bool ParseKey(string value)
        {
            if (value.Contains("register-values"))
            {
                var result = ParseMessage(value, DebugInfoType.SocRegister);
                if (result != null)
                {
                    Registers = result.Registers;
                }
                Success = true;
                return true;
            }
            return false;
        }
    }
}
