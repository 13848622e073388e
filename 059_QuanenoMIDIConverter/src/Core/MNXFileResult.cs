/*
 * Holds the NX1-specific parts of a full MIDI conversion result. It chooses which converted-info
 * type is built, the minimum runtime version the output needs, the preprocessor define text, and
 * how note-on patches are gathered into the used-patch collection. MinVersion and ProgramDefine
 * both depend on PitchBendFixedFactor together with what the converted MIDI info reports.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.Audio.Midi;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Core;
using Quaneno.Util;
using Quaneno.Tools;

namespace Quaneno.MIDIConverter.Core {
    internal class MNXFileResult : AbstractMidiConvertFullResult<NX1QMidiConfig, NX1MidiInfoProvider>
    {
        internal override IConvertedMidiInfo GetConvertedMidiInfo(List<NX1MidiInfoProvider> midiFiles, ICollection<IdbFileV2Patch> usedPatches)
        {
            return new NX1ConvertedMidiInfo(midiFiles, usedPatches);
        }

        public override Dictionary<ToolId, ProductVersion> MinVersion
        {
            get
            {
                // Delta_Q8 is checked first, so when it is used its version requirement applies
                // whether or not pitch bend is used. If neither condition holds, an empty map is
                // returned and the MNX SPI export adds no version chunk.
                if(ConvertedMidiInfo.UsedVoiceEncodingAlgorithm.Contains(VoiceEncodingAlgorithm.Delta_Q8))
                {
                    return new Dictionary<ToolId, ProductVersion>
                    {
                        {ToolId.Runtime_NX1Q, new ProductVersion("0", "390", "0", "00")},
                    };
                }
                if (ConvertedMidiInfo.UsedPitchbend && PitchBendFixedFactor)
                {
                    return new Dictionary<ToolId, ProductVersion>
                    {
                        {ToolId.Runtime_NX1Q, new ProductVersion("0", "210", "0", "00")},
                    };
                }
                return new Dictionary<ToolId, ProductVersion>();
            }
        }

        public override string ProgramDefine
        {
            get
            {
                var programList = new List<string>();
                if (PitchBendFixedFactor)
                {
                    // Produces a single define line ending in a tab and 1 when pitch bend is used,
                    // or a tab and 0 when it is not. With PitchBendFixedFactor false, the list
                    // stays empty and the result is an empty string.
                    programList.Add("#define QMIDI_PITCH_EVENT " + (ConvertedMidiInfo.UsedPitchbend ? "\t1" : "\t0"));
                }
                return string.Join("\n", programList.ToArray());
            }
        }

        internal override void CaptureNoteOnUsedPatch(IPatchCollection usedPatches, INoteOnEventData noteOnEventData)
        {
            if (noteOnEventData.UsedPatch == null) { return; }

            IdbFileV2Patch currentPatch;
            // The lookup uses the id and the percussion flag together. A missing percussion patch
            // is stored as the same object. A missing melodic patch gets a new IdbFileV2Patch with
            // the same id, name and flag, so the sub-patches added below go onto that new object.
            if (!usedPatches.TryGetPatch(noteOnEventData.UsedPatch.Id, noteOnEventData.UsedPatch.IsPercussion, out currentPatch))
            {
                currentPatch = noteOnEventData.UsedPatch.IsPercussion ? noteOnEventData.UsedPatch : new IdbFileV2Patch(noteOnEventData.UsedPatch.Id, noteOnEventData.UsedPatch.Name, noteOnEventData.UsedPatch.IsPercussion);
                usedPatches.Add(currentPatch);
            }
            // 音色情報
            if (!noteOnEventData.UsedPatch.IsPercussion && noteOnEventData.UsedPatchContent != null && !currentPatch.SubPatches.Contains(noteOnEventData.UsedPatchContent))
            {
                // 未登録の音色情報だったら登録する
                currentPatch.SubPatches.Add(noteOnEventData.UsedPatchContent);
            }
        }


        /// <summary>
        /// ピッチベンド値の固定小数化
        /// </summary>
        internal bool PitchBendFixedFactor { get; set; } = true;

    }
}
