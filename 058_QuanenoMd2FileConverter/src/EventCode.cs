
/*
 * Abstract base holding the channel and time offset that every event code shares; both stay
 * settable after construction.
 */
namespace Quaneno.Md2FileConverter
{
    abstract class EventCode
    {
        public int Channel { get; set; }
        public long Offset { get; set; }

        internal EventCode(int channel, long offset)
        {
            this.Channel = channel;
            this.Offset = offset;
        }
    }
}
