/*
 * A named sequence of event-code states. On construction it copies the given states, groups them
 * by channel into a private table, and computes Length by running an M5XFormatLengthCounter
 * visitor over them. Length and the channel table are fixed at that point, so states added to
 * EventCodeStates later change neither. Export hands the whole file to an outputter.
 */
using System.Collections.Generic;
using Quaneno.Md2FileConverter.Visitor;

namespace Quaneno.Md2FileConverter
{
    public class M5XFile
    {
        private readonly Dictionary<int, EventCodeStateCollection> eventCodeStatesChannelTable = new Dictionary<int, EventCodeStateCollection>();
        
        internal EventCodeStateCollection EventCodeStates { get; } = new EventCodeStateCollection();

        public string Name { get; set; } = string.Empty;

        internal M5XFile(string name, IEnumerable<IEventCodeState> eventCodeStateCollection)
        {
            this.Name = name;
            this.EventCodeStates.AddRange(eventCodeStateCollection);
          
            this.AnalyzeChannel();
            
        }
        
        
        private void AnalyzeChannel()
        {
            foreach (IEventCodeState state in this.EventCodeStates)
            {
                EventCodeStateCollection codeStates;
                // A channel's collection is created the first time that channel is seen, so each
                // channel has one entry and its states keep their input order.
                if (!this.eventCodeStatesChannelTable.TryGetValue(state.Channel, out codeStates))
                {
                    codeStates = new EventCodeStateCollection();
                    this.eventCodeStatesChannelTable[state.Channel] = codeStates;
                }
                codeStates.Add(state);
            }
            using (M5XFormatLengthCounter visitor = new M5XFormatLengthCounter())
            {
                // Only states that derive from EventCodeState can accept the visitor; any other
                // state is skipped by the null-conditional call and adds nothing to Length.
                foreach (IEventCodeState state in this.EventCodeStates)
                {
                    (state as EventCodeState)?.Accept(visitor);
                }
                this.Length = visitor.Length;
            }
        }

        public int Length { get; private set; }
        

        internal void Export(IM5XFileOutputter outputter)
        {
            outputter.Output(this);
        }

        public override string ToString()
        {
            return "Name:\"" + this.Name + "\" ";
        }
    }
}
