/*
 * Byte-sized API codes: open 0, close 1, reset 2, control read 17.
 */
namespace NxpWriter.Domain
{
    internal enum AIceApi : byte
    {
        AICE_OPEN       = 0,
        AICE_CLOSE      = 1,
        AICE_RESET      = 2,
        AICE_READ_CTRL  = 17,
    }
}
