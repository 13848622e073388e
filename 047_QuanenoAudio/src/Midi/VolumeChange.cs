/*
 * Rewrites main-volume controller events per track: the input tracks are copied into a new
 * collection, then each track in the dictionary has its time-zero volume events set, inserted or
 * deleted. A negative value deletes them. A value from 0 to 127 overwrites them, or inserts one
 * when none exists. The all-track flag extends the overwrite to every main-volume event in the
 * track.
 */
using NAudio.Midi;
using System.Linq;

namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// 音量変更クラス
    /// </summary>
    public class VolumeChange : IMidiModify
    {
        /// <summary>
        /// トラック内の全ての音量イベントを更新するフラグ
        /// </summary>
        private readonly bool _allTrack;
        
        /// <summary>
        /// トラック番号と音量の辞書
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, int> _changeVolume;

        /// <summary>
        /// 音量変更クラスのコンストラクタ
        /// </summary>
        /// <param name="allTrack">トラック内の全ての音量イベントに適応する場合はtrueを指定</param>
        /// <param name="changeVolume">トラック番号と音量の辞書</param>
        public VolumeChange(bool allTrack, System.Collections.Generic.Dictionary<int, int> changeVolume)
        {
            _allTrack = allTrack;
            // The dictionary reference is kept as given, so changes the caller makes to it before
            // Modify are seen.
            _changeVolume = changeVolume;
        }
        
        /// <summary>
        /// MIDIイベントボリュームを修正
        /// </summary>
        /// <param name="inputEvents">入力データ</param>
        /// <returns>
        /// 置き換え済みデータ
        /// </returns>
        MidiEventCollection IMidiModify.Modify(MidiEventCollection inputEvents)
        {
            // Format 0 stays 0 and any other format becomes 1; ticks per quarter note are carried
            // over so absolute times keep their meaning.
            var outputEvents = new MidiEventCollection(inputEvents.MidiFileType == 0 ? 0 : 1, inputEvents.DeltaTicksPerQuarterNote);

            var maxTrack = inputEvents.Tracks;

            foreach (System.Collections.Generic.IList<MidiEvent> list in inputEvents)
            {
                // Tracks are added in input order, so dictionary keys address the same track
                // numbers as in the input.
                outputEvents.AddTrack(list);
            }

            foreach (System.Collections.Generic.KeyValuePair<int, int> pair in _changeVolume)
            {
                int trackNumber = pair.Key;
                int volume = pair.Value;
                
                // Tracks past the last one and volumes above 127 are skipped; negative volumes
                // pass and select deletion. Example: with 3 tracks, key 3 is skipped and key 2 is
                // processed.
                if (trackNumber > maxTrack - 1 || volume > 127)
                {
                    continue;
                }
                
                System.Collections.Generic.IList<MidiEvent> trackEvents = outputEvents.GetTrackEvents(trackNumber);

                var isControlChange = false;

                var deleteControlChangeEvents = new System.Collections.Generic.List<ControlChangeEvent>();
                
                // A negative value, such as the -1 that NormalMidiFile.DefaultTrackVolume holds
                // for a track without a time-zero volume, takes the delete path.
                bool isDeleteVreate = volume < 0;
                
                foreach (MidiEvent trackEvent in trackEvents)
                {
                    if (trackEvent.CommandCode != MidiCommandCode.ControlChange)
                    {
                        continue;
                    }
                    
                    var eventInfo = trackEvent as ControlChangeEvent;

                    if (eventInfo?.Controller != MidiController.MainVolume)
                    {
                        continue;
                    }

                    // Time-zero deletions are only queued here, because the track list is being
                    // enumerated.
                    if (eventInfo.AbsoluteTime == 0)
                    {
                        isControlChange = true;

                        if (isDeleteVreate)
                        {
                            deleteControlChangeEvents.Add(eventInfo);
                        }
                        else
                        {
                            eventInfo.ControllerValue = volume;
                        }
                    }

                    // Example: volume events at tick 0 (80) and tick 960 (60) with value 100
                    // become 100 and 60, or 100 and 100 with the flag; with -1 the tick-0 event is
                    // removed and the tick-960 one kept.
                    if (_allTrack && !isDeleteVreate)
                    {
                        eventInfo.ControllerValue = volume;
                    }
                }

                if (isControlChange)
                {
                    if (isDeleteVreate)
                    {
                        foreach (ControlChangeEvent controlChangeEvent in deleteControlChangeEvents)
                        {
                            trackEvents.Remove(controlChangeEvent);
                        }
                    }
                }
                else
                {
                    if (!isDeleteVreate)
                    {
                        // Inserted at index 0 with time 0 on the channel of the track's first
                        // note-on; First throws InvalidOperationException if the track has no
                        // note-on. Delete mode never inserts.
                        var controlChangeEvent = new ControlChangeEvent(0, trackEvents.First(x => x.CommandCode == MidiCommandCode.NoteOn).Channel, MidiController.MainVolume, volume);
                        trackEvents.Insert(0, controlChangeEvent);
                    }
                }
            }

            return outputEvents;
        }
    }
}
