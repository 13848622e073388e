/*
 * Looks up an LVR voltage table by oscillator clock and then instruction clock, falling back to
 * DefaultLvr.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Core
{
    abstract class absLvrList : Dictionary<OscillatorClockType, Dictionary<InstructionClockType, Dictionary<int, VoltageType>>>
    {
        protected abstract Dictionary<int, VoltageType> DefaultLvr { get; }

        internal Dictionary<int, VoltageType> GetLvrVoltageList(int ver, OscillatorClockType freq, InstructionClockType instructionClock)
        {
            // Version 0 always gets the default table, as does any clock pair not present in the
            // nested dictionaries.
            if (ver == 0)
            {
                return DefaultLvr;
            }

            if (ContainsKey(freq) && this[freq].ContainsKey(instructionClock))
            {
                return this[freq][instructionClock];
            }

            return DefaultLvr;
        }
    }
}
