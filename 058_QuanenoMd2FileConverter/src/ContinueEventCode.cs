
/*
 * Event code for a continued note, with a settable length and a fixed flag telling whether it ends
 * the continuation, on top of the channel and offset from EventCode.
 */
namespace Quaneno.Md2FileConverter
{
    class ContinueEventCode : EventCode
    {
        internal ContinueEventCode(int channel, long time, int length, bool isContinueEnd) : base(channel, time)
        {
            this.Length = length;
            this.Length = length;
            this.IsContinueEnd = isContinueEnd;
        }

        public int Length { get; set; }

        public bool IsContinueEnd { get; }

    }
}
