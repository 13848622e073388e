/*
 * State that groups initial event codes, always at channel 0 and offset 0 and tagged
 * EventState.Initial; its Length stays 0 as in the base class.
 */
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter
{
    class InitialState : EventCodeState
    {
        internal List<InitialEventCode> InitialEventCodes { get; } = new List<InitialEventCode>();

        internal InitialState(IEnumerable<InitialEventCode> initialEventCodes)
            : base(0, 0)
        {
            this.State = EventState.Initial;
            this.InitialEventCodes.AddRange(initialEventCodes);
        }

        internal InitialState(InitialEventCode initialEventCode)
            : base(0, 0)
        {
            this.State = EventState.Initial;
            this.InitialEventCodes.Add(initialEventCode);
        }

        /// <summary>
        /// Sets the same channel, offset and tag as the other constructors, but starts with an
        /// empty InitialEventCodes list.
        /// </summary>
        internal InitialState()
        {
            Offset = 0;
            Channel = 0;
            State = EventState.Initial;
        }

        public override string ToString()
        {
            return $"{this.Offset} [Initial] Ch:{this.Channel} ";
        }

        internal override void Accept(IEventCodeStateVisitor visitor)
        {
            visitor.VisitInitialState(this);
        }
    }
}
