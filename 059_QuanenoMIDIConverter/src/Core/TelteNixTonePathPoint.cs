/*
 * The point counts 4, 8 and 16 are coded as 0, 1 and 2.
 */
namespace Quaneno.MIDIConverter.Core
{
    public enum TelteNixTonePathPoint
    {
        Point_4 = 0,

        Point_8 = 1,

        Point_16 = 2,
    }
}
