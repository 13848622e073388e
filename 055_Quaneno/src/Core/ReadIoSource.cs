/*
 * FromPin is 1 and FromRegister is 2. No member is 0, so default(ReadIoSource) has no name.
 */
namespace Quaneno.Core
{
    public enum ReadIoSource
    {
        Unknown = -1,
        FromPin = 0x0001,
        FromRegister = 0x0002
    }
}
