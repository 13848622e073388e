/*
 * Converts between sample positions and the text shown on the horizontal ruler. The display unit
 * comes from the HRulerMode setting and can be a plain sample count, seconds, or
 * hours:minutes:seconds. Conversions use the sample rate of the current project item's format.
 * GetString formats positions for display, and GetSample parses user text back and returns -1 when
 * the text cannot be converted.
 */
#region

using System;

#endregion

namespace Quaneno.QSound.Util
{
    internal class RulerSystemConverter
    {
        #region Static Method

        /// <summary>
        /// The Sample mode uses thousands grouping, so 1234567 shows as "1,234,567" in cultures
        /// that group with commas. An unrecognised mode falls back to the seconds format below.
        /// </summary>
        public static string GetString(int Sample)
        {
            switch ((Gui.Component.WaveComponent.HorizontalRulerMode) Properties.Settings.Default.HRulerMode)
            {
                case Gui.Component.WaveComponent.HorizontalRulerMode.Sample:
                    return string.Format("{0:N0}", Sample);

                case Gui.Component.WaveComponent.HorizontalRulerMode.Second:
                    return
                        string.Format("{0:F3}",
                                      (double) Sample/Service.ProjectService.CurrentItem.Format.SampleRate);

                case Gui.Component.WaveComponent.HorizontalRulerMode.Time:

                    // For example, at a rate of 44100, sample 4,000,000 is about 90.703 s. That
                    // gives minute 1 and secOffset about 30.703, which shows as "00:01:30.703".
                    // Hours and minutes are padded to two digits, but the seconds part is not.
                    float second = (float) Sample/Service.ProjectService.CurrentItem.Format.SampleRate;

                    int minute = (int) (second/60.0f);
                    float secOffset = second%60.0f;

                    int minOffset = minute%60;
                    int hourOffset = minute/60;

                    return
                        hourOffset.ToString().PadLeft(2, '0') + ":" + minOffset.ToString().PadLeft(2, '0') + ":" +
                        string.Format("{0:F3}", secOffset);
            }

            return
                string.Format("{0:F3}",
                              (double) Sample/Service.ProjectService.CurrentItem.Format.SampleRate);
        }


        /// <summary>
        /// IsLength matters only in Sample mode: a length is returned as typed, while a position is
        /// shifted from 1-based text to a 0-based index. Any unparsable input gives -1.
        /// </summary>
        public static int GetSample(string Text, bool IsLength)
        {
            switch ((Gui.Component.WaveComponent.HorizontalRulerMode) Properties.Settings.Default.HRulerMode)
            {
                case Gui.Component.WaveComponent.HorizontalRulerMode.Sample:
                    return ConverteSampleToSample(Text, IsLength);

                case Gui.Component.WaveComponent.HorizontalRulerMode.Second:
                    return ConverteSecondToSample(Text);

                case Gui.Component.WaveComponent.HorizontalRulerMode.Time:
                    return ConverteTimeToSample(Text);
            }

            return ConverteSecondToSample(Text);
        }

        private static int ConverteSecondToSample(string Text)
        {
            try
            {
                // Commas are stripped before parsing, so "1,234.5" reads as 1234.5 s. The product
                // is truncated: "0.5" at 44100 gives 22050.
                return (int) (float.Parse(Text.Replace(",", string.Empty))*Service.ProjectService.CurrentItem.Format.SampleRate);
            }
            catch
            {
                return -1;
            }
        }

        private static int ConverteTimeToSample(string Text)
        {
            try
            {
                // The last field is seconds with a fraction, and each earlier field is weighted by
                // a power of 60 counted from the right. For example, "00:01:30.5" is 0*3600 + 1*60
                // + 30.5 = 90.5 s, which gives 724000 samples at a rate of 8000. A single field
                // such as "12.5" is taken as seconds alone.
                var items = Text.Split(":".ToCharArray());
                var result = 0.0f;

                for (int i = 0; i < items.Length - 1; i++)
                {
                    int val = int.Parse(items[i]);
                    // Every integer field, the leading one included, must be below 60, otherwise
                    // the result is -1.
                    if (val < 60)
                    {
                        result += val*(int) Math.Pow(60, items.Length - i - 1);
                    }
                    else
                    {
                        return -1;
                    }
                }

                float sec = float.Parse(items[items.Length - 1]);
                if (sec < 60)
                {
                    result += sec;
                }
                else
                {
                    return -1;
                }

                return
                    (int)
                    (result*Service.ProjectService.CurrentItem.Format.SampleRate);
            }
            catch
            {
                return -1;
            }
        }

        private static int ConverteSampleToSample(string Text, bool IsLength)
        {
            try
            {
                // Whitespace and commas are removed first, so " 1,000 " parses as 1000.
                int Sample = int.Parse(Text.Trim().Replace(",", string.Empty));
                if (IsLength)
                {
                    return Sample;
                }
                // Converts the 1-based typed position to a 0-based sample, so "1" becomes 0.
                return Sample - 1;
            }
            catch
            {
                return -1;
            }
        }

        #endregion
    }
}
