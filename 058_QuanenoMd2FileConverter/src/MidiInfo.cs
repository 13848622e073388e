/*
 * Describes one MIDI entry by name, raw bytes and a channel count fixed at construction.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;

using System.Collections.Generic;
using System.IO;

namespace Quaneno.Md2FileConverter
{
    public class MidiInfo : IMidiInfo
    {
        private readonly int _usedChannelCount;

        internal MidiInfo(string name, byte[] data, int channel)
        {
            this.Name = name;
            this.Data = data;
            this._usedChannelCount = channel;
        }

        public string Name { get; }

        internal byte[] Data { get; }

        public List<IMelodyMarker> MelodyMarker
        {
            get
            {
                // The data is reparsed on every read of this property, and each read returns a new
                // list.
                var midiFile = new NormalMidiFile(new MemoryStream(this.Data), this.Name);
                var markers = new List<IMelodyMarker>();
                foreach (TextEvent markerEvent in midiFile.MarkerEvents)
                {
                    // Marker text that does not parse is skipped, and only Melody and Start
                    // markers become melody markers, keyed by the marker's number.
                    if (InsertMarker.TryParse(markerEvent.Text, out InsertMarker marker))
                    {
                        if (marker.MarkerType == InsertMarker.Type.Melody || marker.MarkerType == InsertMarker.Type.Start)
                            markers.Add(new MelodyMarker(marker.Number));
                    }
                }
                return markers;
            }
        }

        public int GetUsedMaxChannel(ChipFamily chipFamily)
        {
            // The chip family argument is ignored, so every family gets the count passed to the
            // constructor.
            return this._usedChannelCount;
        }
    }
}
