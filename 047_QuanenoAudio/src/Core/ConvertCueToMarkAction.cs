/*
 * Turns the audio source's cue points into a sorted list of numbered marks, reading each mark's
 * number from its cue label. Execute walks the cue points once. It drops points numbered above
 * MaxMarkNumber or lying past the audio, and keeps one mark per position. It returns the marks
 * together with the number of the last mark added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.Audio.Core
{
    internal class ConvertCueToMarkAction
    {
        protected IRawAudioSource AudioSource { get; }
        protected int MaxMarkNumber { get; }

        internal ConvertCueToMarkAction(IRawAudioSource audioSource, int maxMarkNumber)
        {
            AudioSource = audioSource;
            MaxMarkNumber = maxMarkNumber;
        }

        internal Tuple<List<Mark>, ushort> Execute()
        {
            List<Mark> marks = new List<Mark>();
            // This holds the number of the last mark added, not the largest one, and stays 1 when
            // no mark is added.
            ushort maxMarkNumber = 1;

            Regex digitRegex = new Regex(@"\D");
            Regex markLabelRegex = new Regex(@"^(\((?<MARK>[\d]+)(,[\d]+)?\))$");

            // Falls back to the format's sample count when no sample data is loaded.
            int sampleCount = AudioSource.SampleDatas.Length != 0
                    ? AudioSource.SampleDatas.Length
                    : AudioSource.Format.SampleCount;
            var cuePoints = AudioSource.CuePoints ?? new WaveCuePoint[0];
            for (int i = 0; i < cuePoints.Length; i++)
            {
                var cuePoint = cuePoints[i];
                // By default every digit in the label is joined together, so "(5,3)" gives "53".
                // When the label matches the pattern below, the first number is used instead,
                // giving 5.
                string numberStr = digitRegex.Replace(cuePoint.Label, string.Empty);
                Match m = markLabelRegex.Match(cuePoint.Label);
                if (m.Success && m.Groups["MARK"].Success)
                {
                    numberStr = m.Groups["MARK"].Value;
                }
                ushort number;
                // Labels with no digits, or with a number above the ushort range, fall back to
                // mark number 1.
                if (!ushort.TryParse(numberStr, NumberStyles.Any, new CultureInfo("en-US"), out number))
                {
                    number = 1;
                }
                if (number > MaxMarkNumber)
                {
                    continue;
                }
                // A later cue at the same position with a different number replaces the earlier
                // mark. One with the same number is ignored by the check below.
                Mark otherMark = marks.FirstOrDefault(mark => mark.Position == cuePoint.Position
                                                          && mark.Number != number);
                if (otherMark != null)
                {
                    marks.Remove(otherMark);
                }
                if (cuePoint.Position < sampleCount
                 && marks.All(mark => mark.Position != cuePoint.Position))
                {
                    marks.Add(new Mark((uint)cuePoint.Position, number));
                    maxMarkNumber = number;
                }
            }
            marks.Sort();
            return Tuple.Create(marks, maxMarkNumber);
        }
    }
}
