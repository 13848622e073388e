/*
 * Zero means success; error is 1 and warning is 2.
 */
namespace Quaneno.MIDIConverter.Core
{
    enum MidiConvertResultCode
    {
        Success = 0,

        Error = 1,

        Warning = 2,
    }
}
