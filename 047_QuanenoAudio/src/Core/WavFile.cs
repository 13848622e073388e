using Quaneno.Audio.Wave;
using Quaneno.Core;
using System;
using System.Linq;
using System.Speech.AudioFormat;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Microsoft WAVE file (.wav).
    /// </summary>
    public class WavFile : AbstractRawAudioSource
    {
        internal WavFile ( ) {

        }


        public WavFile ( IRawAudioSource source)
            : this( source.Format.SamplesPerSecond,source.SampleDatas,source.CuePoints) {
        }

        /// <summary>
        /// Always builds 16-bit mono PCM whatever the source was. The sample count comes from
        /// sampleDatas, so a null array throws.
        /// </summary>
        public WavFile ( Int32 samplesPerSecond, Int16[] sampleDatas, WaveCuePoint[] cuePoints = null ) {
            this.Format = new AudioSourceFormat(
                EncodingFormat.Pcm,
                samplesPerSecond,
                16,
                1,
                samplesPerSecond * 2,
                2,
                sampleDatas.Length );

            this.SampleDatas = sampleDatas;
            this.CuePoints = cuePoints ?? new WaveCuePoint[ 0 ];
        }

        public override FileType FileType => FileType.Wav;

        /// <summary>
        /// Relative file path.
        /// </summary>
        public override String RelativeFilePath {
            get;
            internal set;
        }

        public Boolean HasLoopSection {
            get;
            internal set;
        }

        public Int32 MidiUnityNote {
            get;
            internal set;
        }

        public Int32 LoopStart {
            get;
            internal set;
        }

        public Int32 LoopEnd {
            get;
            internal set;
        }


        /// <summary>
        /// Obtains the waveform data of the specified section.<para/>
        /// Use this method when the data needs to be stored in a TempFile.
        /// </summary>
        /// <param name="start">Start Offset in Sample units.</param>
        /// <param name="length">Section length in Sample units.</param>
        public Byte[] GetSectionData ( Int32 start, Int32 length ) {
            // The buffer size is computed from length alone, so length counts samples from start.
            // Each sample takes 2 bytes.
            var byteDatas = new Byte[ length * 2 ];
            Buffer.BlockCopy( this.SampleDatas.ToArray(), start * 2, byteDatas, 0, byteDatas.Length );

            return byteDatas.ToArray();
        }

        protected override void Dispose ( AbstractRawAudioSource audioSource ) {
            this.RelativeFilePath = null;
        }
    }
}
