/*
 * Holds what a build removed, by kind, so the UI can tell the user: three flags for the voice,
 * mute and MIDI sections, per-table counts for two sets of sentences, and the encoding factor and
 * play tempos tied to the removed sections. A new instance starts with nothing flagged, Factor38
 * for the voice factor and F117 for both tempos.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// 紀錄 Build 中, 被刪除掉的資料是哪一類
    /// 使 UI 可以提示訊息給 User
    /// </summary>
    public class BuildRemoveResult
    {
        internal bool IsRemoveVoiceSection { get; set; }

        internal bool IsRemoveMuteSection { get; set; }

        internal bool IsRemoveMidiSection { get; set; }

        internal Dictionary<StepTableType, int> Sentences { get; set; }

        internal Dictionary<StepTableType, int> Sentences_2nd { get; set; }

        internal VoiceEncodingFactor VoiceSectionFactor { get; set; }

        internal PlayTempo MidiSectionPlayTempo { get; set; }

        internal PlayTempo MuteSectionPlayTempo { get; set; }

        internal BuildRemoveResult()
        {
            this.IsRemoveVoiceSection = false;
            this.IsRemoveMuteSection = false;
            this.IsRemoveMidiSection = false;
            // Both dictionaries start empty rather than null, so callers can add or read counts
            // without a null check.
            this.Sentences = new Dictionary<StepTableType, int>();
            this.Sentences_2nd = new Dictionary<StepTableType, int>();
            this.VoiceSectionFactor = VoiceEncodingFactor.Factor38;
            this.MidiSectionPlayTempo = PlayTempo.F117;
            this.MuteSectionPlayTempo = PlayTempo.F117;
        }
    }
}
