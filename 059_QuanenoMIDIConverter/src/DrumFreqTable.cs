/*
 * Builds eight FreqGroup rows of zeros, each with one slot per PitchConvertTable entry. It then
 * fills either one slot or a single standalone value from a patch's base pitch, using the
 * inherited calculation.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter
{
	internal class DrumFreqTable : FreqTable
	{
		public DrumFreqTable()
		{
			for (int octaveIndex = 0; octaveIndex < 8; octaveIndex++)
			{
				var octave = new List<int>(12);
				for (int ivalue = 0; ivalue < PitchConvertTable.Count; ivalue++)
				{
					octave.Add(0);
				}
				var fg = new FreqGroup(octave);
				FreqGroups.Add(fg);
			}
		}

		/// <summary>
		/// just for one drum format
		/// </summary>
		public int DrumFreqValue { get; private set; }
		internal void SetValue(PatchTypeContentPair patchContentPair)
		{
			PatchContent patchContent = patchContentPair.PatchContent;
			int basePitch = patchContent.BasePitch;
			int fValue = CalculateTimeCounterValueOfFreqTable(basePitch, patchContent);

			// Row is pitch/12 - 2 and slot is pitch%12, so base pitch 60 lands in row 3, slot 0.
			// Pitches below 24 or above 119 map to rows outside the eight built by the
			// constructor.
			var octave = basePitch / 12 - 2;
			int ivalue = basePitch % 12;
			FreqGroups[octave][(ivalue)] = fValue;

		}
		internal void SetDrumFreqValue(PatchTypeContentPair patchContentPair)
		{
			PatchContent patchContent = patchContentPair.PatchContent;
			int basePitch = patchContent.BasePitch;
			DrumFreqValue = CalculateTimeCounterValueOfFreqTable(basePitch, patchContent);
		}
	}
}
