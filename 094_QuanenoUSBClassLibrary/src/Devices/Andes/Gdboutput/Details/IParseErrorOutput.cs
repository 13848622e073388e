/*
 * Sink that collects parse error messages one string at a time.
 */
namespace Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details
{
    interface IParseErrorOutput
    {
        void Add(string msg);
    }
}
