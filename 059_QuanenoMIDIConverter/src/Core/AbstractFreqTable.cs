/*
 * Builds the frequency table of one melodic patch as eight groups of twelve values, one value for
 * each pitch from 24 to 119. Each pitch inside the patch's playable window gets a value from
 * CalculateTimeCounterValueOfFreqTable, and every other pitch stays 0. The constructor does all
 * the work, so the table is complete once it is created.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractFreqTable : AbstractFreqTableBase
    {
        protected AbstractFreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config)
        {
            CreateFreqTable(patchContentPair, config);
        }

        private void CreateFreqTable(PatchTypeContentPair patchContentPair, AbstractQMidiConfig config)
        {
            // For VALRATRA the pitch shift takes the place of the extend range.
            int extendRange = config.ExtendRange;
            if (config.ChipFamily == ChipFamily.VALRATRA)
            {
                extendRange = config.PitchShift;
            }
            SubPatchDataBase content = patchContentPair.PatchContent;
            for (int i = 1; i <= 8; i++)
            {
                List<int> groupValues = new List<int>(12);
                for (int j = 0; j < 12; j++)
                {
                    // Group i covers the octave that starts at (i + 1) * 12, so i = 1 gives 24 to
                    // 35 and i = 8 gives 108 to 119.
                    int basePitch = (i + 1) * 12 + j;
                    // midi의 pitch는 0부터 시작, core는 24부터 시작하므로 보정 필요. 
                    int minPitch = content.MinPitch - extendRange <= 24 ? 24 : content.MinPitch - extendRange;
                    // midi는 0~127을 쓰지만 core는 0~119를 최대값으로 가짐. 
                    int maxPitch = content.MaxPitch + extendRange >= 119 ? 119 : content.MaxPitch + extendRange;
                    // Example: MinPitch 60, MaxPitch 72 and an extend range of 12 give the window
                    // 48 to 84, so pitch 47 stores 0 and pitch 48 stores a computed value.
                    if ((minPitch <= basePitch) && (basePitch <= maxPitch))
                    {
                        // Whether the converted MIDI uses pitchbend is passed on to the
                        // calculation.
                        int value = CalculateTimeCounterValueOfFreqTable(basePitch, config.ConvertedMidiInfo.UsedPitchbend, content);
                        groupValues.Add(value);
                    }
                    else
                    {
                        groupValues.Add(0);
                    }
                }
                FreqGroup group = new FreqGroup(groupValues);
                FreqGroups.Add(group);
            }
        }
    }
}
