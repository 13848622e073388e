/*
 * Holds the settings for an MD3 conversion as plain settable properties on a serializable class.
 * The constructor supplies a default for every property.
 */
using System;

namespace Quaneno.MIDIConverter
{
    [Serializable]
    public class Md3FileConverterOptions
    {
        public int Md3Version { get; set; }        
        public bool IsCheck { get; set; }        
        public string OutputPath { get; set; }        
        public int SystemClock { get; set; }        
        public double TimeBase { get; set; }        
        public int InitialVolume { get; set; }        
        public int GainIndex { get; set; }        
        public ChipSeriesEnum ChipSeries { get; set; }        
        public VoiceOutputModeEnum VoiceOutputMode { get; set; }        
        public bool Interpolation { get; set; }        
        public bool IsEncrypt { get; set; }        
        public bool IsDebug { get; set; }        
        public bool IsCrossFade { get; set; }        
        public bool IsLinearVelocity { get; set; }        
        public double EnvelopeServiceTime { get; set; }

        /// <summary>
        /// Defaults are version 2, interpolation and encryption on, and checking, debug, cross-fade
        /// and linear velocity off. The output path is empty, the chip series is NY7B_C and the
        /// output mode is push-pull. No setter validates its value.
        /// </summary>
        public Md3FileConverterOptions()
        {
            Md3Version = 2;
            IsCheck = false;
            OutputPath = string.Empty;
            SystemClock = 4000000;
            TimeBase = 0.256;
            InitialVolume = 5;
            GainIndex = 3;
            ChipSeries = ChipSeriesEnum.NY7B_C;
            VoiceOutputMode = VoiceOutputModeEnum.Push_Pull;
            Interpolation = true;
            IsEncrypt = true;
            IsDebug = false;
            IsCrossFade = false;
            IsLinearVelocity=false;
            EnvelopeServiceTime = 5.12;
        }
    }
}
