/*
 * Holds one audio entry of a project: its path, ROM size, duration, type, quality and
 * voice-encoding settings. Setting LoudnessValue or Quality marks the entry as needing a rebuild.
 * Nothing here clears that flag, so it stays set until a caller resets IsNeedToRebuilded.
 */
using System;
using System.IO;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Core;

namespace Quaneno.Mp3Like.Core.Data
{
    [Serializable]
    public class AudioFile
    {
        private int _loudnessValue;
        private QualityTypes _quality = QualityTypes.High;
        public int LoudnessValue
        {
            get => _loudnessValue;
            set
            {
                _loudnessValue = value;
                // The flag is set on every assignment, even when the new value equals the old one.
                IsNeedToRebuilded = true;
            }
        }

        public long RomSize { get; set; }

        /// <summary>
        /// Derived from FilePath on each read, so it never goes stale; a null or empty path gives
        /// an empty string, and "C:\a\b.wav" gives "b.wav".
        /// </summary>
        public string FileName
        {
            get
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    return Path.GetFileName(FilePath);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        ///  Audio file path
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// Starts as NaN so an unknown duration can be told apart from a real zero.
        /// </summary>
        public double Duration { get; set; } = double.NaN;
        public AudioTypes AudioType { get; set; }

        public QualityTypes Quality
        {
            get => _quality;
            set
            {
                _quality = value;
                IsNeedToRebuilded = true;
            }
        }

        public VoiceEncodingFactor VoiceEncodingFactor { get; set; }
        public VoiceEncodingBandwidth VoiceEncodingBandwidth { get; set; }
        public bool IsNeedToRebuilded { get; set; }
    }
}
