/*
 * The power-on clock choice High is 0 and Low is 1; UNKNOWN is -1.
 */
namespace Quaneno.Core
{
    public enum PowerOnClock
    {
        High,
        Low,
        UNKNOWN = -1,
    }
}
