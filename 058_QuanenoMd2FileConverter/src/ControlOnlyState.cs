/*
 * State that holds only control event codes, with no note, at a channel and offset, tagged
 * EventState.ControlOnly. Length is not overridden, so it stays 0 as in the base class.
 */
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter
{
    class ControlOnlyState : EventCodeState
    {
        internal List<ControlEventCode> ControlEventCodes { get; } = new List<ControlEventCode>();
        /// <summary>
        /// Channel and time are given explicitly here, so they need not match those of the control
        /// codes passed in.
        /// </summary>
        internal ControlOnlyState(int channel, long time, IEnumerable<ControlEventCode> controlEventCodes)
            : base(channel, time)
        {
            this.State = EventState.ControlOnly;
            this.ControlEventCodes.AddRange(controlEventCodes);
        }

        /// <summary>
        /// Channel and offset come from the single control code.
        /// </summary>
        internal ControlOnlyState(ControlEventCode controlEventCode)
            : base(controlEventCode.Channel, controlEventCode.Offset)
        {
            this.State = EventState.ControlOnly;
            this.ControlEventCodes.Add(controlEventCode);
        }
        public override string ToString()
        {
            return $"{this.Offset} [ControlOnly] Ch:{this.Channel}";
        }

        internal override void Accept(IEventCodeStateVisitor visitor)
        {
            visitor.VisitControlOnlyState(this);
        }
    }
}
