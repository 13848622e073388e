/*
 * Bypass mode byte values; 2, 4 and 5 have no member.
 */
namespace NxpWriter.Domain
{
    internal enum BypassMode : byte
    {
        MCP0       = 0,
        MCP1       = 1,
        SPI_18V    = 3,
        OTP        = 6,
        SPI_30V    = 7,
    }
}
