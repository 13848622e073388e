/*
 * Abstract base for every state: an offset, a channel, a State tag set by subclasses, and a Length
 * that is 0, with writes ignored, unless a subclass ties it to a wrapped event code. Bounds builds
 * a new EventCodeStateBounds from offset and length on each read, so changing the returned object
 * does not move the state. HasContinue becomes true once ContinueEventCodeState is set.
 */
namespace Quaneno.Md2FileConverter
{
    abstract class EventCodeState : IEventCodeState
    {
        internal abstract void Accept(IEventCodeStateVisitor visitor);
        public long Offset { get; set; }
        public int Channel { get; set; }
        public virtual int Length
        {
            get { return 0; }
            set { }
        }
        internal EventCodeState(int channel, long time)
        {
            this.Offset = time;
            this.Channel = channel;
        }
        internal EventCodeState() { }

        public EventState State { get; set; }
        
        public EventCodeStateBounds Bounds
        {
            get { return new EventCodeStateBounds(this.Offset, this.Length); }
        }
        internal IEventCodeState ContinueEventCodeState { get; set; }

        internal virtual bool HasContinue
        {
            get { return this.ContinueEventCodeState != null; }
        }

    }
}
