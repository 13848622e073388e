/*
 * Holds the input of one NY4 encode: the 9-bit samples, per-sample QIO flags and the QIO table,
 * plus the audio source and configuration they came from. Dispose and the finalizer both call
 * Cleanup, which only drops the three list references. Dispose sets its flag under a lock, so a
 * second call does nothing.
 */
using Quaneno.Audio.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY4
{
    // NY4 CBR, 4Bit DND, 5Bit DND target voice
    internal class CNY4VoiceSource : System.IDisposable
    {
        // Save voice samples at 9 bit depth
        internal List<short> PCM9bitVector;

        // Save V.QIO
        internal List<bool> QIOVector;

        // Save QIO table in scetor
        internal List<ushort> QIOTableVector;

        internal EncodeAudioSource EncodeAudioSource;
        internal NY4EncodingConfigure Configure;

        public CNY4VoiceSource()
        {
            this.EncodeAudioSource = null;
            Configure = null;
        }

        #region IDisposable members
        protected bool Disposed
        {
            // Reads the disposed flag under the same lock Dispose uses.
            get { lock (this) return m_Disposed; }
        }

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
            PCM9bitVector = null;
            QIOVector = null;
            QIOTableVector = null;
        }

        ~CNY4VoiceSource()
        {
            Cleanup();
        }
        #endregion

        #region Private Fields
        private bool m_Disposed;
        #endregion
    }
}
