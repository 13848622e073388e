/*
 * Fills a caller-supplied format string from values[1] with details of the loaded file's audio
 * format. The placeholders are the sample count as {0}, bits per sample as {1}, the length in
 * milliseconds as {2} and samples per second as {3}.
 */
using Quaneno.Audio.Core;
using System;
using System.Globalization;
using System.Speech.AudioFormat;

namespace Quaneno.Quick_IO.Core
{
    internal class VoiceInfoToStringConverter : IMultiValueConverters<string>
    {
        protected TelrevanFile TelrevanFile { get; private set; }

        protected string Tilte { get; private set; }

        public VoiceInfoToStringConverter() : base(2, string.Empty)
        {

        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || (values[0]?.GetType() != typeof(TelrevanFile) || values[1].GetType() != typeof(string)))
                {
                    return DefaultValue;
                }

                TelrevanFile = (TelrevanFile)values[0];
                Tilte = (string)values[1];
                // The length is SampleCount * 1000 / SamplesPerSecond, rounded away from zero, so
                // 88200 samples at 44100 give 2000. A format that is not SpeechAudioFormatInfo, a
                // zero rate, or a bad format string throws, and an empty string is returned.
                return string.Format(Tilte, ((AbstractRawAudioSource)TelrevanFile).Format.SampleCount, ((SpeechAudioFormatInfo)((AbstractRawAudioSource)TelrevanFile).Format).BitsPerSample, System.Convert.ToUInt64(Math.Round(((AbstractRawAudioSource)TelrevanFile).Format.SampleCount * 1000.0 / ((SpeechAudioFormatInfo)((AbstractRawAudioSource)TelrevanFile).Format).SamplesPerSecond, MidpointRounding.AwayFromZero)), ((SpeechAudioFormatInfo)((AbstractRawAudioSource)TelrevanFile).Format).SamplesPerSecond);
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
