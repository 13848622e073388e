/*
 * With None there is no resampling; the other modes limit it by loop multiple or by loop length.
 */
namespace Quaneno.MIDIConverter.Core
{
    enum ResampleMode
    {
        None,

        LimitLoopMultiple,

        LimitLoopLength,
    }
}
