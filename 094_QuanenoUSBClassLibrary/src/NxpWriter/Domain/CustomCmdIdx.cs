/*
 * Custom command indexes: WRITE_MISC is 4 and READ_MISC is 5.
 */
namespace NxpWriter.Domain
{
    internal enum CustomCmdIdx : byte
    {
        WRITE_MISC = 4,
        READ_MISC  = 5,
    }
}
