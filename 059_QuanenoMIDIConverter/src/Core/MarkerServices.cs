/*
 * Classifies MIDI marker text into three kinds of mark. Each method returns true with a filled
 * MarkInfo only when the text parses and every range check passes; otherwise it returns false with
 * a null MarkInfo. Envelope and instrument marks go through InsertMarker.TryParse, while plain
 * marks are matched by a regular expression.
 */
using System.Drawing;
using System.Text.RegularExpressions;
using Quaneno.Audio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    internal class MarkInfo
    {
        internal int MarkNumber { get; set; }

        internal int TrackIndex { get; set; }

        internal MarkTypes MarkType { get; set; }

        internal string MarkText { get; set; } = string.Empty;

        internal Color Color { get; set; } = Color.Empty;
    }

    internal static class MarkerServices
    {
        internal static bool IsMatchEnvelopMark(string text, out MarkInfo markInfo)
        {
            markInfo = null;
            InsertMarker marker;
            // Any failure, including a marker of another type, leaves markInfo null, so callers
            // can try the next matcher.
            if (!InsertMarker.TryParse(text, out marker)
                || marker.MarkerType != InsertMarker.Type.Envelope
                || marker.Number < 0 || marker.Number > 15
                || marker.Track < 0 || marker.Track > 2)
            {
                return false;
            }
            markInfo = new MarkInfo
            {
                MarkType = MarkTypes.Envelope,
                MarkNumber = marker.Number,
                TrackIndex = marker.Track,
                Color = marker.Color
            };
            return true;
        }

        internal static bool IsMatchInstrumentMark(string text, out MarkInfo markInfo)
        {
            markInfo = null;
            InsertMarker marker;
            // Instrument marks accept only track 2, whereas envelope marks accept tracks 0 to 2.
            if (!InsertMarker.TryParse(text, out marker)
                || marker.MarkerType != InsertMarker.Type.Instrument
                || marker.Number < 0 || marker.Number > 15
                || marker.Track != 2)
            {
                return false;
            }
            markInfo = new MarkInfo
            {
                MarkType = MarkTypes.Instrument,
                MarkNumber = marker.Number,
                TrackIndex = marker.Track,
                Color = marker.Color
            };
            return true;
        }

        internal static bool IsMatchMark(string text, out MarkInfo markInfo)
        {
            markInfo = null;
            // The groups are number, red, green and blue, followed by a single-digit track. For
            // example, M3-255-0-0-1 gives mark 3 on track 1 with color values 255, 0 and 0.
            Match match = Regex.Match(text, "^[Mm](\\d+)\\-(\\d+)\\-(\\d+)\\-(\\d+)\\-(\\d)$",
                RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            if (!match.Success)
            {
                return false;
            }
            int number, track, red, green, blue;
            // int.TryParse fails on digit runs too long for an int, so such text returns false.
            // Mark number 0 is rejected here, although the other two kinds of mark allow it.
            if (!int.TryParse(match.Groups[1].Value, out number)
                || !int.TryParse(match.Groups[5].Value, out track)
                || !int.TryParse(match.Groups[2].Value, out red)
                || !int.TryParse(match.Groups[3].Value, out green)
                || !int.TryParse(match.Groups[4].Value, out blue)
                || number < 1 || number > 15
                || track < 0 || track > 2)
            {
                return false;
            }
            markInfo = new MarkInfo
            {
                MarkType = MarkTypes.Mark,
                MarkNumber = number,
                TrackIndex = track,
                Color = InsertMarker.GetMarkerColor(red, green, blue)
            };
            return true;
        }
    }
}
