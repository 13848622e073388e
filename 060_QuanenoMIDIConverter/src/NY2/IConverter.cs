/*
 * Contract for converters that turn an encoding configuration into a MelodyEncodeResult.
 */
namespace Quaneno.MIDIConverter.NY2
{
    internal interface IConverter
    {
        MelodyEncodeResult Convert(MelodyEncodingConfigure configure);
    }
}
