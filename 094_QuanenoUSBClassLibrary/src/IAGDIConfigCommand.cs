/*
 * Internal command mapping a string value and an AGDIDownloadConfig to an AGDIDownloadConfig.
 */
namespace Quaneno.USBClassLibrary
{
    internal interface IAGDIConfigCommand
    {
        AGDIDownloadConfig Execute(string value, AGDIDownloadConfig downloadConfig);
    }
}
