
/*
 * Initial event code that always sits on channel 0 and carries a settable UseChannel value, which
 * ToString labels as a count.
 */
namespace Quaneno.Md2FileConverter
{
    class UseChannelEventCode : InitialEventCode
    {
        internal UseChannelEventCode(long time, int useChannel) : base(0, time)
        {
            this.UseChannel = useChannel;
        }
        public int UseChannel { get; set; }
        public override string ToString()
        {
            return $"{this.Offset} [Use Channel] Ch:{this.Channel}, Count:{this.UseChannel}";
        }
    }
}
