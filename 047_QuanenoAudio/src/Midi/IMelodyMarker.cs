/*
 * A melody marker exposes only a read-only integer number.
 */
namespace Quaneno.Audio.Midi
{
    public interface IMelodyMarker
    {
        int Number { get; }
    }
}
