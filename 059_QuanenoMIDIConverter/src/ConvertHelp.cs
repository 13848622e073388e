/*
 * Static helpers for the converters. One maps an absolute tick to a channel, bar, beat and clock
 * position for error reports. The other finds the IDB patch a note will play: by note number on
 * channel 10, and by program number plus key range on other channels.
 */
using System;
using System.Linq;

using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Util;

namespace Quaneno.MIDIConverter
{
	/// <summary>
	/// コンバートに使用するユーティリティを行う
	/// </summary>
	internal class ConvertHelp
	{
		/// <summary>
		/// イベント毎のノーツ、小節、拍、クロックを計算する
		/// </summary>
		public static MidiLocation CalculateMidiLocation(TimeSignatureCollection ts,
														   int deltaTicksPerQuarterNote,
														   int realChannel,
														   long noteStartTime)
		{
			int barNo = 1;
			int noteNo = 1;
			int clockNo = 0;

			//拍子が変更される前の拍子の小節と拍をカウントする
			long loopcount = 0;
			int index = 0;
			// With no time signatures it defaults to 4/4: the denominator is a power of two, so 2
			// means quarter-note beats.
			TimeSignature timeSignature = ts.Count == 0 ? new TimeSignature(0, 4, 2, 24, 8) : ts[index];
			// Beat length in ticks is 4 / 2^denominator quarter notes; e.g. 6/8 at 480 ticks per
			// quarter gives 240.
			int onebeatlen = (int)((4.0 / System.Math.Pow(2.0, timeSignature.Denominator)) * deltaTicksPerQuarterNote);
			int barlen = timeSignature.Numerator;

			// Steps forward one beat at a time and switches to the next time signature once its
			// offset has been reached, ending with the signature in force at the note.
			while (noteStartTime >= loopcount)
			{
				if (index + 1 < ts.Count && loopcount >= ts[index + 1].Offset)
				{
					index++;
					timeSignature = ts[index];
					onebeatlen = (int)((4.0 / System.Math.Pow(2.0, timeSignature.Denominator)) * deltaTicksPerQuarterNote);
					barlen = timeSignature.Numerator;
				}
				else
				{
					loopcount += onebeatlen;
				}
			}

			//拍子が変更された時点の小節と拍をカウントする
			long cnt = noteStartTime;
			// Beat is 1-based and clock is 0-based, both counted from the current signature's
			// offset; e.g. 4/4 at 480 ticks per quarter, tick 1700 gives beat (3 % 4) + 1 = 4 and
			// clock 260.
			noteNo = (int)(((cnt - timeSignature.Offset) / onebeatlen) % barlen) + 1;
			clockNo = (int)((cnt - timeSignature.Offset) % onebeatlen);

			barNo = 0;
			var usePtsList = ts.Where(t => t.Offset <= noteStartTime).ToList();
			for (int i = 0; i < usePtsList.Count; i++)
			{
				if (usePtsList[i].Offset <= noteStartTime)
				{
					if (i < usePtsList.Count - 1)
					{
						// A finished signature span adds its whole bars; the last span adds the
						// bars elapsed plus one, so tick 1700 in 4/4 (1920-tick bars) is bar 1.
						barNo += (int)((usePtsList[i + 1].Offset - usePtsList[i].Offset) / (deltaTicksPerQuarterNote * 4 / System.Math.Pow(2.0, usePtsList[i].Denominator) * usePtsList[i].Numerator));
					}
					else
					{
						barNo += (int)((noteStartTime - usePtsList[i].Offset) / (deltaTicksPerQuarterNote * 4 / System.Math.Pow(2.0, usePtsList[i].Denominator) * usePtsList[i].Numerator) + 1);
					}
				}
			}

			return new MidiLocation(realChannel, barNo, noteNo, clockNo);
		}

		/// <summary>
		/// パッチとMIDIイベントから設定済みの楽器IDからPatchContentオブジェクトを探し出す。見つからない場合はnullを返却する
		/// </summary>
		public static PatchContent FindUsedPatch(int patchId,
												  NoteOnEvent noteOn,
												  IdbFileV2Format idbPatches)
		{
			//ドラムチャンネルはMIDIのノートナンバーでパッチ検索
			if (noteOn.Channel == 10)
			{
				foreach (IdbFileV2Patch drumPatch in idbPatches.PercussionPatches)
				{
					if (drumPatch != null && noteOn.NoteNumber == drumPatch.Id)
					{
						return drumPatch.Content;
					}
				}
			}
			else
			{
				foreach (IdbFileV2Patch pc in idbPatches.GeneralPatches)
				{
					if ((pc != null) && (patchId == pc.Id))
					{
						foreach (PatchContent pc2 in pc.SubPatches)
						{
							// Key ranges are inclusive, and the first sub-patch whose range holds
							// the note wins.
							if ((pc2.MinPitch <= noteOn.NoteNumber) &&
								(noteOn.NoteNumber <= pc2.MaxPitch))
							{
								return pc2;
							}
						}
					}
				}
			}

			return null;
		}
	}
}
