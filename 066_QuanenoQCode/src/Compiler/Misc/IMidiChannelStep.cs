/*
 * Implemented by steps that take a MIDI channel as a NumberModel.
 */
namespace Quaneno.QCode.Compiler
{
    internal interface IMidiChannelStep
    {
        NumberModel Channel { get; }
    }
}
