/*
 * Holds the frequency data of one percussion patch. The base constructor fills eight all-zero
 * pitch groups, and the one value the visitor prints for it is computed later by SetDrumFreqValue
 * and read back through DrumFreqValue.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
	internal abstract class AbstractDrumFreqTable : AbstractFreqTableBase
    {
        protected AbstractDrumFreqTable()
        {
            for (int i = 0; i < 8; i++)
            {
                System.Collections.Generic.List<int> groupValues = new System.Collections.Generic.List<int>(12);
                for (int j = 0; j < Services.GetPitchCount; j++)
                {
                    groupValues.Add(0);
                }
                FreqGroup group = new FreqGroup(groupValues);
                FreqGroups.Add(group);
            }
        }

        internal int DrumFreqValue
        {
            get;
            private set;
        }

        internal void SetValue(PatchTypeContentPair patchContentPair)
        {
        }

        internal void SetDrumFreqValue(PatchTypeContentPair patchContentPair)
        {
            SubPatchDataBase content = patchContentPair.PatchContent;
            int basePitch = content.BasePitch;
            // A drum plays at its patch's base pitch, so one value is computed from that pitch,
            // with pitchbend forced off.
            DrumFreqValue = CalculateTimeCounterValueOfFreqTable(basePitch, false, content);
        }
    }
}
