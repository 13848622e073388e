/*
 * Rewrites instruments in a MIDI event collection as one IMidiModify step. Tracks are copied into
 * a new collection that keeps type 0, or type 1 for any other format, and the events in it are
 * edited in place. Each key of ChangeInstInfo is read as either a track index or a channel number,
 * depending on the mode. On channel 10 the note numbers of note-ons are replaced; on other
 * channels the program numbers of patch changes are replaced.
 */
using System;
using System.Collections.Generic;
using NAudio.Midi;
using System.Linq;

namespace Quaneno.Audio.Midi
{
    public class InstrumentReplacement : IMidiModify
    {
        /// <summary>
        /// Chooses whether ChangeInstInfo keys mean track indexes or channel numbers.
        /// </summary>
        private readonly ModifyMidiEventBy _modifyBy;

        /// <summary>
        /// Maps a track index or a channel number to the timbre replacements that apply there.
        /// </summary>
        internal Dictionary<int, List<InstReplaceInfo>> ChangeInstInfo { get; }

        public InstrumentReplacement(
            ModifyMidiEventBy modifyBy,
            Dictionary<int, List<InstReplaceInfo>> changeInstInfo)
        {
            _modifyBy = modifyBy;
            ChangeInstInfo = changeInstInfo;
        }

        /// <summary>
        /// The result is a new collection that has the same resolution as the input.
        /// </summary>
        MidiEventCollection IMidiModify.Modify(MidiEventCollection inputEvents)
        {
            var modifyEvents =
                new MidiEventCollection(inputEvents.MidiFileType == 0 ? 0 : 1, inputEvents.DeltaTicksPerQuarterNote);

            foreach (var midiEventList in inputEvents)
            {
                modifyEvents.AddTrack(midiEventList);
            }

            switch (_modifyBy)
            {
                case ModifyMidiEventBy.Track:
                {
                    ModifyEventByTrack(ref modifyEvents);
                    break;
                }

                case ModifyMidiEventBy.Channel:
                {
                    ModifyEventByChannel(ref modifyEvents);
                    break;
                }

                // Any mode other than Track or Channel throws.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return modifyEvents;
        }

        private void ModifyEventByTrack(ref MidiEventCollection modifyEvents)
        {
            var track = modifyEvents.Tracks;
            foreach (var changeInfo in ChangeInstInfo)
            {
                // Keys are track indexes in this mode. Key 0 and keys past the last track are
                // skipped, so track 0 is never changed here.
                int channel = changeInfo.Key;
                var instReplaceList = changeInfo.Value;
                //内部で+1しているので本来の最大チャンネルより増やている
                //-1してチャンネルの調整を行う
                if (channel == 0 || channel > track - 1)
                {
                    continue;
                }

                foreach (var midiEvent in modifyEvents.GetTrackEvents(channel))
                {
                    //Percussionの場合
                    if (midiEvent.Channel == 10)
                    {
                        if (midiEvent.CommandCode != MidiCommandCode.NoteOn)
                        {
                            continue;
                        }

                        if (!(midiEvent is NoteOnEvent noteOnEvent) || noteOnEvent.OffEvent == null)
                        {
                            continue;
                        }

                        // Where is evaluated lazily against the note that is already being
                        // changed. With entries 36→38 then 38→40, note 36 ends as 40.
                        foreach (var instReplace in instReplaceList.Where(instReplace =>
                                     noteOnEvent.NoteNumber == instReplace.OriginalTimbre))
                        {
                            noteOnEvent.NoteNumber = instReplace.ReplaceTimbre;
                        }
                    }
                    //Instrunmentの場合
                    else
                    {
                        if (midiEvent.CommandCode != MidiCommandCode.PatchChange)
                        {
                            continue;
                        }

                        if (!(midiEvent is PatchChangeEvent patchChangeEvent))
                        {
                            continue;
                        }

                        // Same chained matching as for drum notes: each entry is tested against
                        // the patch as changed by the entries before it.
                        foreach (var instReplace in instReplaceList.Where(instReplace =>
                                     patchChangeEvent.Patch == instReplace.OriginalTimbre))
                        {
                            patchChangeEvent.Patch = instReplace.ReplaceTimbre;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keys are channel numbers in this mode. Every track except track 0 is scanned, and each
        /// event looks up the list for its own channel.
        /// </summary>
        private void ModifyEventByChannel(ref MidiEventCollection modifyEvents)
        {
            var track = modifyEvents.Tracks;
            //内部で+1しているので本来のトラック数より増やている
            //-1してトラック数の調整を行う
            for (int trackId = 1; trackId < track; trackId++)
            {
                foreach (var midiEvent in modifyEvents.GetTrackEvents(trackId))
                {
                    //Percussionの場合
                    if (midiEvent.Channel == 10)
                    {
                        // Drum notes use the list under key 10, and only note-ons that have an off
                        // event are changed.
                        if (!ChangeInstInfo.ContainsKey(10))
                        {
                            continue;
                        }

                        if (midiEvent.CommandCode != MidiCommandCode.NoteOn)
                        {
                            continue;
                        }

                        if (!(midiEvent is NoteOnEvent noteOnEvent) || noteOnEvent.OffEvent == null)
                        {
                            continue;
                        }

                        // The query is lazy as well, so replacements chain in list order, just as
                        // in track mode.
                        foreach (var instReplace in from instReplace in ChangeInstInfo[noteOnEvent.Channel]
                                 where noteOnEvent.NoteNumber == instReplace.OriginalTimbre
                                 select instReplace)
                        {
                            noteOnEvent.NoteNumber = instReplace.ReplaceTimbre;
                        }
                    }
                    //Instrunmentの場合
                    else
                    {
                        if (!ChangeInstInfo.ContainsKey(midiEvent.Channel))
                        {
                            continue;
                        }

                        if (midiEvent.CommandCode != MidiCommandCode.PatchChange)
                        {
                            continue;
                        }

                        if (!(midiEvent is PatchChangeEvent patchChangeEvent))
                        {
                            continue;
                        }

                        foreach (var instReplace in from instReplace in ChangeInstInfo[patchChangeEvent.Channel]
                                 where patchChangeEvent.Patch == instReplace.OriginalTimbre
                                 select instReplace)
                        {
                            patchChangeEvent.Patch = instReplace.ReplaceTimbre;
                        }
                    }
                }
            }
        }
    }
}
