using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// A marker inserted into a MIDI file as the text of a marker meta event. The form read here is
    /// the colour marker "M{number}-{red}-{green}-{blue}-{track}", e.g. "M3-255-0-0-1"; the text
    /// forms of the other kinds in <see cref="Type"/> are not part of this library, so such texts
    /// do not parse.
    /// </summary>
    public class InsertMarker
    {
        /// <summary>
        /// Kinds of inserted markers.
        /// </summary>
        public enum Type
        {
            Marker,
            ShortMarker,
            InsertJump,
            LoopStart,
            LoopEnd,
            MeasureStart,
            MeasureEnd,
            Melody,
            MelodyRepeat,
            Repeat,
            Envelope,
            Instrument,
            Enable,
            Disable,
            Enum,
            Other,
            Start,
        }

        private static readonly Regex MarkerRegex = new Regex(@"^[Mm](\d+)\-(\d+)\-(\d+)\-(\d+)\-(\d+)$");

        private InsertMarker(Type markerType, int number, int track, Color color)
        {
            MarkerType = markerType;
            Number = number;
            Track = track;
            Color = color;
        }

        public Type MarkerType { get; }

        public int Number { get; }

        /// <summary>
        /// Track number as written in the marker text.
        /// </summary>
        public int Track { get; }

        public Color Color { get; }

        /// <summary>
        /// The colour of a marker; each part is limited to 0 to 255.
        /// </summary>
        public static Color GetMarkerColor(int red, int green, int blue)
        {
            return Color.FromArgb(Math.Max(0, Math.Min(255, red)), Math.Max(0, Math.Min(255, green)), Math.Max(0, Math.Min(255, blue)));
        }

        /// <summary>
        /// Reads a marker text; false, with a null marker, when the text is not a marker or a
        /// number does not fit in an int.
        /// </summary>
        public static bool TryParse(string text, out InsertMarker marker)
        {
            marker = null;
            var match = MarkerRegex.Match(text ?? string.Empty);
            if (!match.Success
                || !int.TryParse(match.Groups[1].Value, out var number)
                || !int.TryParse(match.Groups[2].Value, out var red)
                || !int.TryParse(match.Groups[3].Value, out var green)
                || !int.TryParse(match.Groups[4].Value, out var blue)
                || !int.TryParse(match.Groups[5].Value, out var track))
            {
                return false;
            }

            marker = new InsertMarker(Type.Marker, number, track, GetMarkerColor(red, green, blue));
            return true;
        }

        /// <summary>
        /// Whether the text is a marker that TryParse reads.
        /// </summary>
        public static bool Validate(string text)
        {
            return TryParse(text, out _);
        }
    }
}
