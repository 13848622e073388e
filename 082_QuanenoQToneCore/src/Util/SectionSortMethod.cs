/*
 * Sets the order in which voice, MIDI and mute sections are laid out and numbers them by that
 * order. The three section lists are merged and sorted with one comparison, then each section's
 * BinId is set to its index. The comparison puts voice sections with a non-empty Path first, then
 * MIDI sections, then voice sections with an empty Path, then mute sections.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QTone.Core.Util
{
    internal class SectionSortMethod
    {
        internal static List<NY2Section> Sort(QToneProject project)
        {
            var sections = new List<NY2Section>();
            sections.AddRange(project.VoiceSection.Items);
            sections.AddRange(project.MidiSection.Items);
            sections.AddRange(project.MuteSection.Items);

			// Sort sections
			sections.Sort((lhs, rhs) =>
            {
				#region Voice 設定した場合の並び順
				if (lhs.SectionType == SectionType.Voice && rhs.SectionType == SectionType.Voice)
				{
					var lhsVoice = lhs as NY2VoiceSection;
					var rhsVoice = rhs as NY2VoiceSection;
					if (lhsVoice == null || rhsVoice == null) return 0;
					if (String.IsNullOrEmpty(lhsVoice.Path.Value) && String.IsNullOrEmpty(rhsVoice.Path.Value)) return 0;
					if (String.IsNullOrEmpty(lhsVoice.Path.Value) && !String.IsNullOrEmpty(rhsVoice.Path.Value)) return 1;
					if (!String.IsNullOrEmpty(lhsVoice.Path.Value) && String.IsNullOrEmpty(rhsVoice.Path.Value)) return - 1;
					// Larger EncodeData_EV length minus half of BaseMute goes first, so 100 with
					// BaseMute 40 gives 80 and sorts after 90 with BaseMute 0. A tie puts the
					// higher Index first.
					if (!String.IsNullOrEmpty(lhsVoice.Path.Value) && !String.IsNullOrEmpty(rhsVoice.Path.Value))
					{
						// 圧縮済み音声データ容量で優先順位を設定
						if ((lhs.EncodeData_EV.Length - lhsVoice.BaseMute / 2) < (rhs.EncodeData_EV.Length - rhsVoice.BaseMute / 2)) return 1;
						if ((lhs.EncodeData_EV.Length - lhsVoice.BaseMute / 2) > (rhs.EncodeData_EV.Length - rhsVoice.BaseMute / 2)) return -1;
						// 同じ場合は音声セクションピン番号で優先順位を設定
						if (lhsVoice.Index < rhsVoice.Index) return 1;
						if (lhsVoice.Index > rhsVoice.Index) return -1;
						return 0;
					}
				}

				// A voice section with a path goes before a MIDI section and one without goes
				// after it; the MIDI-versus-voice case below mirrors this.
				if (lhs.SectionType == SectionType.Voice && rhs.SectionType == SectionType.Midi)
				{
					var lhsVoice = lhs as NY2VoiceSection;
					if (lhsVoice == null) return 0;
					if (!String.IsNullOrEmpty(lhsVoice.Path.Value)) return -1;
					return 1;
				}

				// Voice and MIDI sections precede mute sections, matched by the mute-first case
				// below.
				if (lhs.SectionType == SectionType.Voice || lhs.SectionType == SectionType.Midi)
				{
				    if (rhs.SectionType == SectionType.Mute) return -1;
				}

				if (lhs.SectionType == SectionType.Midi && rhs.SectionType == SectionType.Voice)
				{
					var rhsVoice = rhs as NY2VoiceSection;
					if (rhsVoice == null) return 0;
					if (!String.IsNullOrEmpty(rhsVoice.Path.Value)) return 1;
					return -1;
				}

				if (lhs.SectionType == SectionType.Mute)
				{
					if (rhs.SectionType == SectionType.Voice || rhs.SectionType == SectionType.Midi) return 1;
				}

				// Equal MIDI sizes fall back to the higher Index first; if both tie, control
				// reaches the final return 0.
				if (lhs.SectionType == SectionType.Midi && rhs.SectionType == SectionType.Midi)
				{
					var lhsMidi = lhs as NY2MidiSection;
					var rhsMidi = rhs as NY2MidiSection;
					if (lhsMidi == null || rhsMidi == null) return 0;
					// 圧縮済み音声データ容量で優先順位を設定
					if ((lhs.EncodeData_EV.Length - lhsMidi.BaseMute / 2) < (rhs.EncodeData_EV.Length - rhsMidi.BaseMute / 2)) return 1;
					if ((lhs.EncodeData_EV.Length - lhsMidi.BaseMute / 2) > (rhs.EncodeData_EV.Length - rhsMidi.BaseMute / 2)) return -1;
					// 同じ場合はミディセクションピン番号で優先順位を設定
					if (lhs.Index < rhs.Index) return 1;
					if (lhs.Index > rhs.Index) return -1;
				}

				if (lhs.SectionType == SectionType.Mute && rhs.SectionType == SectionType.Mute)
				{
					var lhsMute = lhs as NY2MuteSection;
					var rhsMute = rhs as NY2MuteSection;
					if (lhsMute == null || rhsMute == null) return 0;
					// 圧縮済み音声データ容量で優先順位を設定
					if ((lhs.EncodeData_EV.Length - lhsMute.BaseMute / 2) < (rhs.EncodeData_EV.Length - rhsMute.BaseMute / 2)) return 1;
					if ((lhs.EncodeData_EV.Length - lhsMute.BaseMute / 2) > (rhs.EncodeData_EV.Length - rhsMute.BaseMute / 2)) return -1;
				}
				#endregion 

				// Unmatched pairs count as equal; List.Sort is not stable, so equal sections have
				// no guaranteed relative order or BinId.
				return 0; 
            });

			// update BinId
			for (var i = 0; i < sections.Count; i++) sections[i].BinId = i;
            return sections;
        }
    }
}
