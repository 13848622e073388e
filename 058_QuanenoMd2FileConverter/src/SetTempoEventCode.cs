
/*
 * Control event code carrying a tempo value fixed at construction, with a channel and offset like
 * every event code.
 */
namespace Quaneno.Md2FileConverter
{
    class SetTempoEventCode : ControlEventCode
    {
        internal SetTempoEventCode(int channel, long time, int tempo) : base(channel, time)
        {
            this.Tempo = tempo;
        }

        public int Tempo { get; }
        public override string ToString()
        {
            return $"{this.Offset} [Tempo] Ch:{this.Channel}, Tempo:{this.Tempo}";
        }
    }
}
