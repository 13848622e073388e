/*
 * Lists the NY2 body variants NY2AB, NY2C and NY2D.
 */
namespace Quaneno.MIDIConverter.NY2
{
    public enum NY2Body
    {
        NY2AB,
        NY2C,
        NY2D,
    }
}
