/*
 * Internal contract that encodes an LED strip file with a configuration and reports progress
 * through a handler.
 */
using Quaneno.Core;
using Quaneno.Signal;

namespace Quaneno.Action
{
    internal interface ILEDStripEncoder
    {
        LEDStripEncodingResult Encode(LEDStripFile file, LEDStripEncodingConfigure configure, IProgressHandler handler);
    }
}
