/*
 * Three kinds of mark: a plain mark, an envelope and an instrument.
 */
namespace Quaneno.MIDIConverter.Core
{
    enum MarkTypes
    {
        Mark,
        Envelope,
        Instrument,
    }
}
