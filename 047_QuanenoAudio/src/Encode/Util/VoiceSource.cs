/*
 * Holds a 16-bit PCM buffer, derives a 10-bit version from it, and can pad that version by one
 * sample to reach an even or odd length. The pad methods read PCM10BitVector, so GetPCM10BtiVector
 * must run first. Dispose clears the sample and QIO arrays once, under a lock.
 */
using System;


namespace Quaneno.Audio.Encode.Util
{
    internal class VoiceSource : IDisposable
    {
        #region Property

        public short[] PCM16BitVector { get; set; }

        public short[] PCM10BitVector { get; private set; }

        public int SampleRate;

        internal EncodeAudioSource EncodeAudioSource;

        #endregion Property

        #region Constructor

        #endregion Constructor

        #region Enum

        #endregion Enum

        #region Public Method


        /// <summary>
        /// Appends a copy of the last sample when the length is odd, e.g. [5,7,9] → [5,7,9,9]. An
        /// empty array counts as even and is left unchanged.
        /// </summary>
        public void AdjustPCM10BitVectorToEvenByDuplicateLast()
        {
            if (PCM10BitVector.Length % 2 == 0)
            {
                return;
            }

            var tempData = new short[PCM10BitVector.Length + 1];
            // BlockCopy counts bytes, hence the length times two for shorts.
            Buffer.BlockCopy(PCM10BitVector, 0, tempData, 0, PCM10BitVector.Length * 2);
            tempData[PCM10BitVector.Length] = PCM10BitVector[PCM10BitVector.Length - 1];
            PCM10BitVector = tempData;
        }



        public void AdjustPCM10BitVectorToEvenByAddMuteFront()
        {
            if (PCM10BitVector.Length % 2 == 0)
            {
                return;
            }

            var tempData = new short[PCM10BitVector.Length + 1];
            // A destination offset of 2 bytes shifts every sample one slot right, leaving slot 0
            // for the mute value.
            Buffer.BlockCopy(PCM10BitVector, 0, tempData, 2, PCM10BitVector.Length * 2);
            tempData[0] = PCM10BitMute;
            PCM10BitVector = tempData;
        }


        /// <summary>
        /// Same front padding, but it runs when the length is even, so an empty array becomes
        /// [512].
        /// </summary>
        public void AdjustPCM10BitVectorToOddByAddMuteFront()
        {
            if (PCM10BitVector.Length % 2 == 1)
            {
                return;
            }

            var tempData = new short[PCM10BitVector.Length + 1];
            Buffer.BlockCopy(PCM10BitVector, 0, tempData, 2, PCM10BitVector.Length * 2);
            tempData[0] = PCM10BitMute;
            PCM10BitVector = tempData;
        }


        /// <summary>
        /// Offsets samples to 0..65535, drops 5 bits, rounds half up and halves again. For example,
        /// 0 → 32768 → 1024 → 512, and 32767 → 2047 → 2048 → 1024, which is capped to 1022.
        /// </summary>
        public void GetPCM10BtiVector()
        {
            PCM10BitVector = new short[PCM16BitVector.Length];

            for (var i = 0; i < PCM16BitVector.Length; i++)
            {
                var data = PCM16BitVector[i] + 32768;

                data >>= 5;
                data += data & 1;
                data >>= 1;

                // Results 1023 and 1024 both collapse to 1022, so the output range is 0..1022.
                if (data >= 1023)
                {
                    data = 1022;
                }

                PCM10BitVector[i] = (short)data;
            }
        }

        protected bool Disposed
        {
            get
            {
                lock (this)
                    return _mDisposed;
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                if (!_mDisposed)
                {
                    Cleanup();

                    _mDisposed = true;

                    GC.SuppressFinalize(this);
                }
            }
        }

        /// <summary>
        /// The finalizer also calls this, without taking the lock.
        /// </summary>
        protected virtual void Cleanup()
        {
            PCM10BitVector = null;
            PCM16BitVector = null;

            QIOVector = null;
            QIOTableVector = null;
        }

        #endregion Public Method

        #region Private Method

        ~VoiceSource()
        {
            Cleanup();
        }

        /// <summary>
        /// Equals what a 16-bit zero sample becomes in GetPCM10BtiVector.
        /// </summary>
        private const int PCM10BitMute = 512;

        private bool _mDisposed;

        public bool[] QIOVector;

        public UInt16[] QIOTableVector;

        public bool QioEnable;

        #endregion Private Method
    }
}
