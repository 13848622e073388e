/*
 * Describes one MIDI file by its name, raw bytes and per-chip-family configs. MelodyMarker
 * re-parses the bytes on every read and returns one marker per parsable melody insert marker.
 * GetUsedMaxChannel passes the bytes and the matching config to a shared service.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    public class MidiInfo : IMidiInfo
    {
        internal MidiInfo(string name, byte[] data, Dictionary<ChipFamily, AbstractQMidiConfig> options)
        {
            Name = name;
            Data = data;
            Options = options;
        }

        public string Name { get; }

        internal byte[] Data { get; }

        internal Dictionary<ChipFamily, AbstractQMidiConfig> Options { get; }

        public List<IMelodyMarker> MelodyMarker
        {
            get
            {
                List<IMelodyMarker> markers = new List<IMelodyMarker>();
                var midiFile = new NormalMidiFile(new MemoryStream(Data), Name);
                foreach (TextEvent textEvent in midiFile.MarkerEvents)
                {
                    // Marker texts that do not parse as an InsertMarker, or that parse to a type
                    // other than Melody, are skipped.
                    if (InsertMarker.TryParse(textEvent.Text, out var insertAlighMarker))
                    {
                        if (insertAlighMarker.MarkerType == InsertMarker.Type.Melody)
                            markers.Add(new MelodyMarker(insertAlighMarker.Number));
                    }
                }
                return markers;
            }
        }

        /// <summary>
        /// When Options has no entry for the chip family, null is passed as the config.
        /// </summary>
        public int GetUsedMaxChannel(ChipFamily chipFamily) =>
            Services.GetUsedMaxChannel(
                chipFamily,
                Data,
                Name,
                Options.ContainsKey(chipFamily) ? Options[chipFamily] : null);
    }
}
