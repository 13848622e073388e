
/*
 * Control event code carrying a marker number; M5XFileInfoGetter counts these and tracks the
 * highest Number among them.
 */
namespace Quaneno.Md2FileConverter
{
    class InsertMarkerEventCode : ControlEventCode
    {
        internal InsertMarkerEventCode(int channel, long time, int number) : base(channel, time)
        {
            this.Number = number;
        }


        public int Number { get; }

        public override string ToString()
        {
            return $"{this.Offset} [Marker] Ch:{Channel}, Number:{this.Number}";
        }
    }
}
