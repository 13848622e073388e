/*
 * Output current choices A20000 to A220000 take the implicit values 0 to 5, and UNKNOWN is -1.
 */
namespace Quaneno.Core
{
    public enum OutputCurrentType
    {
        A20000,
        A80000,
        A100000,
        A160000,
        A180000,
        A220000,
        UNKNOWN = -1
    }
}
