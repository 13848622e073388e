/*
 * Drives one NY4 encode. LoadVoiceData turns 16-bit samples into 9-bit values on the voice source.
 * Compress then picks an encode action for the requested factor and lets its SortedEE fill the
 * Temp lists, frame sizes and PCM frame budget on this object. It next runs synthesis with or
 * without QIO, and finally builds the result through the action's ExcuseWithQIO or
 * ExcuseWithoutQIO. The actions read and write this class's internal fields directly, so loading
 * must come before Compress, and the search before synthesis.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY4
{
    /// <summary>
    /// Pairs a mode flag with a list of frames; both are set only in the constructor.
    /// </summary>
    internal class EncodeResult
    {
        internal List<New_Frame> Frames { get; }
        internal bool IsDifferenceMode { get; }
        internal EncodeResult(bool isDifferenceMode, List<New_Frame> frames)
        {
            this.IsDifferenceMode = isDifferenceMode;
            this.Frames = frames;
        }

    }
    // NY4 CBR, 4Bit DND, 5Bit DND encode class
    internal class CNY4CBR_4BitDND_5BitDND_Mute_PCM : System.IDisposable
    {
        #region Fields
        // target voice
        internal readonly CNY4VoiceSource voiceData;

        // Encode Result
        internal List<ushort> EncodedVector = new List<ushort>();
        internal List<short> DecodedVector = new List<short>();

        #region Serch area
        // Possible conversion factor array
        private double[] FactorVector;
        #endregion

        #region Buffer for encode
        // ADPCM test array
        private short[] d4encoded;
        private short[] d4decoded;
        private short[] nd4encoded;
        private short[] nd4decoded;
        private short[] d5encoded;
        private short[] d5decoded;
        private short[] nd5encoded;
        private short[] nd5decoded;
        private short[] PCModeFrame;

        // Voice data buffer during encoding
        internal List<ushort> TempEncodedVector;
        /// <summary>
        /// SortedEE replaces these with the winning pass's lists. The code and decoded lists hold
        /// one entry per input sample; the table index and mute lists hold one entry per frame.
        /// </summary>
        internal List<short> TempDecodedVector;
        internal List<int> SelectedTableIndexArray;
        internal List<bool> CheckMuteFrameArray;

        // Derivative comparison array
        internal List<FrameInfo> FrameInfoArraySortedByEE;
        #endregion

        // Encode information
        internal int FrameCount;
        /// <summary>
        /// Gets one entry per frame during the search; Compress copies its count into FrameCount.
        /// </summary>
        internal List<int> FrameSizeArray = new List<int>();
        internal int FrameSize;
        /// <summary>
        /// Set by SortedEE from the size estimate and the factor index.
        /// </summary>
        internal int ForcedToPCMFrameCount;
        internal bool IsDifferentialMode;
        internal int FactorIndex;
        /// <summary>
        /// Gets one count per frame, and only when QIO is enabled.
        /// </summary>
        internal List<short> QIOCountInFrameArray = new List<short>();

        internal readonly bool OutputDumpLogFile;
        #endregion

        #region Method

        public CNY4CBR_4BitDND_5BitDND_Mute_PCM(bool outputDumpLogFile = false)
        {
            voiceData = new CNY4VoiceSource();
            OutputDumpLogFile = outputDumpLogFile;
        }

        // read voice buffer
        public void LoadVoiceData(EncodeAudioSource source, short[] buffer, List<bool> vector, List<ushort> table, NY4EncodingConfigure configure)
        {
            voiceData.EncodeAudioSource = source;
            voiceData.Configure = configure;
            voiceData.QIOVector = vector;
            voiceData.QIOTableVector = table;
            // Each load builds a new sample list, replacing any earlier samples.
            voiceData.PCM9bitVector = new List<short>();

            foreach (var sample in buffer)
            {
                // Cancellation is checked before every sample.
                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // Maps a signed 16-bit sample to 0..510 with rounding: offset to 0..65535, drop 6
                // bits, add the lowest remaining bit to round halves up, then drop one more bit.
                // Sample 0 gives 32768 → 512 → 512 → 256; sample 64 gives 32832 → 513 → 514 → 257.
                // Sample 32767 gives 1023 → 1024 → 512, which is clamped to 510.
                var value = sample + 32768;
                value >>= 6;
                value += value & 1;
                value >>= 1;
                if (value >= 511)
                {
                    value = 510;
                }

                voiceData.PCM9bitVector.Add((short)value);
            }
        }

        /// <summary>
        /// encode and conversion function
        /// </summary>
        internal Tuple<int, IEncodedSource> Compress(V4xFileInfo format, bool bIsEnableEncryption, NY4EncodingConfigure configure, IProgressHandler handler)
        {
            // initialize parameter
            var parameter = new NY4EncodeParameter(format);
            // FrameSize and FactorIndex are also stored on this object, where the encode actions
            // can read them.
            FrameSize = parameter.FrameSize;
            FactorIndex = parameter.FactorIndex;

            // define encode
            var EncodeObjectTable = new Dictionary<VoiceEncodingFactor, AbstractNY4EncodeAction>
            {
                {VoiceEncodingFactor.Factor7_3dB, new ADPCM4_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor6_0dB, new ADPCM4_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor5_3dB, new ADPCM4_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor4_9dB, new ADPCM4_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor4_5dB, new ADPCM4_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor4_3dB, new ADPCM4_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor4_1dB, new ADPCM4_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor3_9dB, new ADPCM4_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor3_0dB, new ADPCM5_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor2_2dB, new ADPCM5_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor1_4dB, new ADPCM5_NY4EncodeAction()},
                {VoiceEncodingFactor.Factor0_0dB, new ADPCM5_NY4EncodeAction()},
                {VoiceEncodingFactor.Disabled, new PCM_Factor_NY4EncodeAction()},
            };

            // if not has factor element or null parameter
            if (!EncodeObjectTable.ContainsKey(format.Factor) || voiceData == null)
            {
                // Factor7_3dB to Factor3_9dB use the 4-bit action, Factor3_0dB to Factor0_0dB the
                // 5-bit action, and Disabled the PCM action. Any other factor returns -1 with no
                // result.
                return Tuple.Create(-1, (IEncodedSource)null);
            }

            // split search method
            EncodeObjectTable[format.Factor].SortedEE(this, parameter, configure.Token, new RangeProgressHandler(handler, 0, 95));
            // The search gets 0..95 of the progress range. Synthesis is given no handler, and the
            // final 100 is sent after the result is built.
            if (configure.Token.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            // The number of frames the search recorded.
            FrameCount = FrameSizeArray.Count;

            // encode data buffer initialize
            EncodedVector.Clear();
            DecodedVector.Clear();

            // define missmatch
            try
            {
                // unsynchronized process -> has error
                if (!(parameter.EnableQIO ? EncodeObjectTable[format.Factor].SynthesizeWithQIO(this, parameter.Interpolation, configure.OutputStreamProvider, configure.Token)
                    : EncodeObjectTable[format.Factor].SynthesizeWithoutQIO(this, parameter.Interpolation, configure.OutputStreamProvider, configure.Token)))
                {
                    // A synthesis that returns false gives -1 when QIO is enabled and -2
                    // otherwise.
                    return Tuple.Create(parameter.EnableQIO ? -1 : -2, (IEncodedSource)null);
                }

                if (configure.Token.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
            }
            catch
            {
                // Any exception raised in the try block is reported as the same -1 or -2 code
                // instead of propagating.
                return Tuple.Create(parameter.EnableQIO ? -1 : -2, (IEncodedSource)null);
            }
            if (configure.Token.IsCancellationRequested)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
            }

            // generate ny4 file
            var result = parameter.EnableQIO ? EncodeObjectTable[format.Factor].ExcuseWithQIO(this, parameter, format, bIsEnableEncryption, configure)
                : EncodeObjectTable[format.Factor].ExcuseWithoutQIO(this, parameter, format, bIsEnableEncryption, configure);
            handler.ProgressChange(100);

            return result;
        }
        #endregion

        #region IDisposable members
        protected bool Disposed
        {
            get { lock (this) return m_Disposed; }
        }

        /// <summary>
        /// Runs Cleanup once under a lock on this object and suppresses the finalizer; the
        /// finalizer calls Cleanup directly.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (!m_Disposed)
                {
                    Cleanup();
                    m_Disposed = true;
                    GC.SuppressFinalize(this);
                }
            }
        }

        protected virtual void Cleanup()
        {
            // Only drops references. After it, EncodedVector, DecodedVector and the other lists
            // are null.
            if (FactorVector != null)
            {
                FactorVector = null;
            }
            if (d4encoded != null)
            {
                d4encoded = null;
            }
            if (nd4encoded != null)
            {
                nd4encoded = null;
            }
            if (d5encoded != null)
            {
                d5encoded = null;
            }
            if (nd5encoded != null)
            {
                nd5encoded = null;
            }
            if (d4decoded != null)
            {
                d4decoded = null;
            }
            if (nd4decoded != null)
            {
                nd4decoded = null;
            }
            if (d5decoded != null)
            {
                d5decoded = null;
            }
            if (nd5decoded != null)
            {
                nd5decoded = null;
            }
            if (PCModeFrame != null)
            {
                PCModeFrame = null;
            }
            if (EncodedVector != null)
            {
                EncodedVector = null;
            }
            if (DecodedVector != null)
            {
                DecodedVector = null;
            }
            if (TempEncodedVector != null)
            {
                TempEncodedVector = null;
            }
            if (TempDecodedVector != null)
            {
                TempDecodedVector = null;
            }
            if (FrameSizeArray != null)
            {
                FrameSizeArray = null;
            }
            if (SelectedTableIndexArray != null)
            {
                SelectedTableIndexArray = null;
            }
            if (CheckMuteFrameArray != null)
            {
                CheckMuteFrameArray = null;
            }
            if (QIOCountInFrameArray != null)
            {
                QIOCountInFrameArray = null;
            }
        }

        ~CNY4CBR_4BitDND_5BitDND_Mute_PCM()
        {
            Cleanup();
        }
        #endregion

        #region Private Fields
        private bool m_Disposed;
        #endregion

        internal class NY4EncodeParameter
        {
            internal NY4EncodeParameter(V4xFileInfo format)
            {
                // Any frame size other than Length_64 becomes 32, so this constructor yields only
                // 32 or 64.
                this.FrameSize = format.FrameSize == NY4VoiceFrameSize.Length_64 ? 64 : 32;
                this.FactorIndex = EncodingFactorConverter.GetIndex(format.Factor);
                this.EnableQIO = format.HasQio;
                this.Interpolation = format.NoiseFilter;
            }
            internal int FrameSize { get; set; }
            internal int FactorIndex { get; set; }
            internal bool EnableQIO { get; set; }
            internal bool Interpolation { get; set; }
        }
    }

    internal class EncodingFactorConverter
    {
        /// <summary>
        /// Maps the factors to 12 down to 0 in the order listed, and any unlisted factor gets 12.
        /// The 4-bit action subtracts an index-12 term, so index 12 yields no forced PCM frames.
        /// </summary>
        public static int GetIndex(VoiceEncodingFactor factor)
        {
            switch (factor)
            {
                case VoiceEncodingFactor.Factor7_3dB:
                    return 12;

                case VoiceEncodingFactor.Factor6_0dB:
                    return 11;

                case VoiceEncodingFactor.Factor5_3dB:
                    return 10;

                case VoiceEncodingFactor.Factor4_9dB:
                    return 9;

                case VoiceEncodingFactor.Factor4_5dB:
                    return 8;

                case VoiceEncodingFactor.Factor4_3dB:
                    return 7;

                case VoiceEncodingFactor.Factor4_1dB:
                    return 6;

                case VoiceEncodingFactor.Factor3_9dB:
                    return 5;

                case VoiceEncodingFactor.Factor3_0dB:
                    return 4;

                case VoiceEncodingFactor.Factor2_2dB:
                    return 3;

                case VoiceEncodingFactor.Factor1_4dB:
                    return 2;

                case VoiceEncodingFactor.Factor0_0dB:
                    return 1;

                case VoiceEncodingFactor.Disabled:
                    return 0;

                default:
                    return 12;
            }
        }
    }
}
