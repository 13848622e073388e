/*
 * Per-channel record pairing a channel number with a time and a track.
 */
namespace Quaneno.MIDIConverter.NY2
{
    class ChannelInfo
    {
        public uint Channel;
        public double Time;
        public int Track;
    }
}
