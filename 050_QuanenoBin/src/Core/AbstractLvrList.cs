/*
 * Holds nested tables keyed by oscillator clock, then instruction clock, each giving voltage
 * choices keyed by int. GetLvrVoltageList returns the matching table, or the subclass's DefaultLvr
 * when the version is 0 or either key is absent.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    abstract class AbstractLvrList : Dictionary<OscillatorClockType, Dictionary<InstructionClockType, Dictionary<int, VoltageType >>>
    {
        protected abstract Dictionary<int, VoltageType> DefaultLvr { get; }

        internal Dictionary<int, VoltageType> GetLvrVoltageList(int ver, OscillatorClockType freq, InstructionClockType instructionClock)
        {
            if (ver == 0)
            {
                return this.DefaultLvr;
            }

            if (this.ContainsKey(freq) && this[freq].ContainsKey(instructionClock))
            {
                return this[freq][instructionClock];
            }
            return this.DefaultLvr;
        }
    }
}
