/*
 * Parser contract: feed text to Parse, read Success and Done, and wait against a Process.
 */
using System.Diagnostics;

namespace Quaneno.USBClassLibrary.Devices.Andes.GDBParser
{
    interface IParser
    {
        void Parse(string value);

        bool Success { get;}
        bool Done { get; }

        void Wait(Process process);
    }
}
