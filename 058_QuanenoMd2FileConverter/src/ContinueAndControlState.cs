/*
 * Wraps one ContinueEventCode and any number of control event codes into a single state at the
 * continue code's channel and offset, tagged EventState.ContinueAndControl. Length is read from
 * and written to the wrapped continue code, and visitors are sent to VisitContinueAndControlState.
 */
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter
{
    class ContinueAndControlState : EventCodeState
    {
        internal List<ControlEventCode> ControlEventCodes { get; } = new List<ControlEventCode>();
        /// <summary>
        /// Chains to the single-argument constructor first, so State and ContinueEventCode are set
        /// before the control codes are appended in the order given.
        /// </summary>
        internal ContinueAndControlState(ContinueEventCode continueEventCode, IEnumerable<ControlEventCode> controlEventCodes)
            : this(continueEventCode)
        {
            this.ControlEventCodes.AddRange(controlEventCodes);
        }

        internal ContinueAndControlState(ContinueEventCode continueEventCode)
            : base(continueEventCode.Channel, continueEventCode.Offset)
        {
            this.State = EventState.ContinueAndControl;
            this.ContinueEventCode = continueEventCode;
        }
        internal ContinueEventCode ContinueEventCode { get; set; }

        /// <summary>
        /// Length has no storage of its own: setting it changes the wrapped ContinueEventCode
        /// object, so every holder of that code sees the new value.
        /// </summary>
        public override int Length
        {
            get
            {
                return this.ContinueEventCode.Length;
            }
            set
            {
                this.ContinueEventCode.Length = value;
            }
        }

        internal bool IsContinueEnd
        {
            get { return this.ContinueEventCode.IsContinueEnd; }
        }

        internal override void Accept(IEventCodeStateVisitor visitor)
        {
            visitor.VisitContinueAndControlState(this);
        }

        public override string ToString()
        {
            return $"{this.Offset} [ContinueAndControl] Ch:{this.Channel} Len:{this.Length}";
        }
    }
}
