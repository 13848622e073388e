/*
 * BY_REFERENCE is 1 and BY_SENSITIVITY is 2. The value 0 has no name, and UNKNOWN is -1.
 */
namespace Quaneno.Core
{
    public enum TouchPalType
    {
        UNKNOWN = -1,
        BY_REFERENCE = 0x0001,
        BY_SENSITIVITY = 0x0002
    }
}
