/*
 * MULTIPLE_KEY is 1 and SINGLE_KEY is 2. The value 0 has no name, and UNKNOWN is -1.
 */
namespace Quaneno.Core
{
    public enum TouchDetectMode
    {
        UNKNOWN = -1,
        MULTIPLE_KEY = 0x0001,
        SINGLE_KEY = 0x0002
    }
}
