// Stand-in for System.Speech.AudioFormat (not on Mono): the wave format description the audio classes derive from.
namespace System.Speech.AudioFormat
{
    public enum EncodingFormat
    {
        Pcm = 1,
        ALaw = 6,
        ULaw = 7
    }

    public class SpeechAudioFormatInfo
    {
        private readonly byte[] _formatSpecificData;

        public SpeechAudioFormatInfo(EncodingFormat encodingFormat, int samplesPerSecond, int bitsPerSample, int channelCount, int averageBytesPerSecond, int blockAlign, byte[] formatSpecificData)
        {
            EncodingFormat = encodingFormat;
            SamplesPerSecond = samplesPerSecond;
            BitsPerSample = bitsPerSample;
            ChannelCount = channelCount;
            AverageBytesPerSecond = averageBytesPerSecond;
            BlockAlign = blockAlign;
            _formatSpecificData = formatSpecificData == null ? new byte[0] : (byte[])formatSpecificData.Clone();
        }

        public EncodingFormat EncodingFormat { get; }

        public int SamplesPerSecond { get; }

        public int BitsPerSample { get; }

        public int ChannelCount { get; }

        public int AverageBytesPerSecond { get; }

        public int BlockAlign { get; }

        public byte[] FormatSpecificData()
        {
            return (byte[])_formatSpecificData.Clone();
        }
    }
}
