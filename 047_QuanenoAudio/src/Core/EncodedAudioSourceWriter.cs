/*
 * Base for writers of encoded audio sources that emits its chunks only when disposed. It writes
 * the encrypted data chunk first, then any external chunks, then the subclass's chunks from
 * TryWrite, and finally disposes the base writer. Subclasses build TryWrite from the protected
 * Write*Chunk helpers, each of which tags its payload with a ChunkId description.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal abstract class EncodedAudioSourceWriter : AudioSourceWriter
    {
        protected IEncodedSource EncodedSource { get; }

        /// <summary>
        /// Called from Dispose after the data and external chunks, so whatever it writes follows
        /// them.
        /// </summary>
        protected abstract void TryWrite();

        protected EncodedAudioSourceWriter(Stream outStream, IEncodedSource encodedSource) 
            : base(outStream, encodedSource)
        {
            this.EncodedSource = encodedSource;
        }

        /// <summary>
        /// Creates or overwrites the file at the path exactly as given.
        /// </summary>
        protected EncodedAudioSourceWriter(string path, IEncodedSource encodedSource) 
            : this(new FileStream(path, FileMode.Create), encodedSource)
        {
            
        }
        
        public override void Dispose()
        {
            try
            {
                WriteDataChunk(new QuanenoRiffBytes(EncodedSource.GetData()));
                if (EncodedSource.ExternChunk != null)
                {
                    foreach (IExternalRiffSerializable iters in EncodedSource.ExternChunk)
                    {
                        base.WriteChunkBy(iters.GetChunkId(), iters);
                    }
                }

                TryWrite();
            }
            catch (FormatException e)
            {
                // A FormatException keeps its message but is rethrown as a new exception; any
                // other failure becomes the generic format error.
                throw new FormatException(e.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno encoded audio source file format.");
            }
            finally
            {
                // The base writer is disposed even when writing fails.
                base.Dispose();
            }
        }

        private void WriteDataChunk(QuanenoRiffBytes bytes)
        {
            base.WriteChunkBy(ChunkId.Data_Encrypt.GetDescription(), bytes);
        }

        protected void WriteOtpDataChunk(QuanenoRiffBytes bytes)
        {
            base.WriteChunkBy(ChunkId.OtpData_Encrypt.GetDescription(), bytes);
        }


        protected void WriteScaleChunk(int scaleIndex, QuanenoRiffScale scale)
        {
            // Only indices 0 and 1 write a chunk; any other index writes nothing.
            switch (scaleIndex)
            {
                case 0:
                    base.WriteChunkBy(ChunkId.Scale0_Encrypt.GetDescription(), scale);
                    break;
                case 1:
                    base.WriteChunkBy(ChunkId.Scale1_Encrypt.GetDescription(), scale);
                    break;
            }
        }

        protected void WriteInfoChunk(IRiffFormatSerializable riffFormatSerializable)
        {
            base.WriteChunkBy(ChunkId.Info_Encrypt.GetDescription(), riffFormatSerializable);
        }

        protected void WriteQioTableChunk(QuanenoRiffBytes bytes)
        {
            base.WriteChunkBy(ChunkId.QioTable_Encrypt.GetDescription(), bytes);
        }

        /// <summary>
        /// Close does the same work as Dispose.
        /// </summary>
        public override void Close()
        {
            Dispose();
        }
    }
}
