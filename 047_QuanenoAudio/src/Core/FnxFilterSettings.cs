using System.Collections.Generic;
using Quaneno.Audio.Encode;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// FnxFilterData Step settings
    /// </summary>
    public class FnxFilterStep
    {
        /// <summary>
        /// Filter Type
        /// </summary>
        public FilterType FilterType { get; set; }
        
        /// <summary>
        /// Frequency parameter. Depends on FilterType
        /// </summary>
        public int Frequency1 { get; set; }
        
        /// <summary>
        /// Second Frequency parameter. Depends on FilterType
        /// </summary>
        public int Frequency2 { get; set; }
        
        /// <summary>
        /// Gain parameter. Depends on FilterType
        /// </summary>
        public double Gain1 { get; set; }
        
        /// <summary>
        /// Second Gain parameter. Depends on FilterType
        /// </summary>
        public double Gain2 { get; set; }
        
        /// <summary>
        /// used to keep original formatting when compilink .wav/.fnxfilter
        /// </summary>
        internal byte[] ExtraData { get; set; }
    }

    /// <summary>
    /// Filter Data Sentence
    /// </summary>
    public class FnxFilterSentence: List<FnxFilterStep>
    {
        /// <summary>
        /// Filter sample rate (2000 - 32000)
        /// </summary>
        public int SampleRate { get; set; }
        
        /// <summary>
        /// Filter bandwidth
        /// </summary>
        public VoiceEncodingBandwidth Bandwidth { get; set; }
        
        /// <summary>
        /// Filter data Nyquist FIRMWARE start address
        /// </summary>
        public int StartAddress { internal get; set; }
        
        /// <summary>
        /// Filter data length in byte
        /// </summary>
        public int Length { internal get; set; }
        
        /// <summary>
        /// used to keep original formatting when compilink .wav/.fnxfilter
        /// </summary>
        internal byte[] ExtraData { get; set; }

        /// <summary>
        /// Binary format ready for wavefile injection
        /// </summary>
        public byte[] Data { get; internal set; } = new byte[0];
    }
}
