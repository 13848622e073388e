using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.Midi;
using Quaneno.Audio.Md2;

namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// Helpers for MIDI events: percussion channels, tick and sample times, and locations as
    /// measure, beat and tick.
    /// </summary>
    public static class MidiEventHelper
    {
        /// <summary>
        /// Channels 10 and 16 (1-based) are the percussion channels.
        /// </summary>
        public static bool IsPercussionChannel(this int midiChannel)
        {
            return midiChannel == 10 || midiChannel == 16;
        }

        /// <summary>
        /// Milliseconds of a tick count at the tempo in beats per minute, e.g. 480 ticks at 120 BPM
        /// and 480 ticks per quarter note give 500.
        /// </summary>
        public static double TickToTime(long ticks, double tempo, int deltaTicksPerQuarterNote)
        {
            return ticks * 60000.0 / (tempo * deltaTicksPerQuarterNote);
        }

        /// <summary>
        /// Milliseconds of a sample count at the sample rate, e.g. 8000 samples at 16000 Hz give 500.
        /// </summary>
        public static double SampleToTime(double sampleCount, double sampleRate)
        {
            return sampleCount * 1000.0 / sampleRate;
        }

        /// <summary>
        /// The patch change events of every track, in track order.
        /// </summary>
        public static List<PatchChangeEvent> GetPatchChangeEvents(MidiFile midiFile)
        {
            var patchChangeEvents = new List<PatchChangeEvent>();
            for (var track = 0; track < midiFile.Tracks; track++)
            {
                patchChangeEvents.AddRange(midiFile.Events[track].OfType<PatchChangeEvent>());
            }
            return patchChangeEvents;
        }

        /// <summary>
        /// Converts an absolute tick time into a 1-based measure and beat plus a tick within the
        /// beat. timeSignatures must hold at least one entry or indexing the first element throws.
        /// </summary>
        public static MidiLocation CalculateMidiLocation(TimeSignatureCollection timeSignatureCollection, int ticksPerCrtNote, int track, long time)
        {
            long absoluteTime = 0;
            int index = 0;
            TimeSignature timeSignature = timeSignatureCollection[index];

            // One beat lasts 4 / 2^Denominator quarter notes, so Denominator is a power-of-two
            // exponent: with 480 ticks per quarter and Denominator 3 (eighth notes) this gives
            // 240. Despite its name the value is ticks per beat, not per measure.
            int ticksPerMeasure = (int)((4.0 / Math.Pow(2, timeSignature.Denominator)) * ticksPerCrtNote);
            int numerator = timeSignature.Numerator;
            // Walks forward one beat at a time, switching to the next signature once the walked
            // position reaches its offset; it stops at the first step at or past time.
            while (true)
            {
                if (time <= absoluteTime) break;

                // A signature change is only noticed on a step boundary, so a change that falls
                // mid-beat takes effect on the next step.
                if ((index + 1) < timeSignatureCollection.Count && absoluteTime >= timeSignatureCollection[index + 1].Offset)
                {
                    index++;
                    timeSignature = timeSignatureCollection[index];

                    ticksPerMeasure = (int)((4.0 / Math.Pow(2, timeSignature.Denominator)) * ticksPerCrtNote);
                    numerator = timeSignature.Numerator;
                }
                else
                {
                    absoluteTime += ticksPerMeasure;
                }
            }

            //計算小節拍
            long tempTime = time - timeSignature.Offset;

            // Example with 240 ticks per beat in 3/8 and tempTime 1000: 1000 / 240 = 4 whole
            // beats, so measure 4 / 3 + 1 = 2, beat 4 % 3 + 1 = 2, and tick 1000 % 240 = 40.
            int measure = (int)(tempTime / ticksPerMeasure) / numerator + 1;
            int beat = (int)(tempTime / ticksPerMeasure) % numerator + 1;
            int tick = (int)(tempTime % ticksPerMeasure);

            return new MidiLocation(track, measure, beat, tick);
        }
    }
}
