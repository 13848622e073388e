/*
 * Converts one tone config and returns a MIDI convert result.
 */
namespace Quaneno.MIDIConverter.Core
{
    interface IToneConverter
    {
        IMidiConvertResult Convert(AbstractToneConfig config);
    }
}
