/*
 * Internal command run on an IEmulator_Keil with config, value and data, returning AGDIResult.
 */
namespace Quaneno.USBClassLibrary
{
    internal interface IAGDIDeiveCommand
    {
        AGDIResult Execute(IEmulator_Keil device, AGDIDownloadConfig config, string value, byte[] data, int length);
    }
}
