/*
 * Writes length-prefixed packets to a stream, turning write failures into a WriteFailed event
 * instead of an exception.
 */
namespace Miviria.ValneBex.BuildWorker.Interprocess {
    using System;
    using System.IO;

    public sealed class PacketSender {
        public PacketSender(Stream stream) {
            if (stream == null)
                throw new ArgumentNullException("stream");

            targetStream = stream;
        }

        public void Send(byte[] packet) {
            if (packet == null)
                throw new ArgumentNullException("packet");

            Send(new MemoryStream(packet, false));
        }

        public void Send(Stream stream) {
            if (stream == null)
                throw new ArgumentNullException("stream");

            // The four-byte little-endian prefix holds the total frame length including itself, so
            // a 10-byte packet is sent as a 14-byte frame prefixed with 14.
            byte[] buffer = new byte[4 + stream.Length];
            buffer[0] = (byte)buffer.Length;
            buffer[1] = (byte)(buffer.Length >> 8);
            buffer[2] = (byte)(buffer.Length >> 16);
            buffer[3] = (byte)(buffer.Length >> 24);

            int position = 4, read;
            // Reads until Read returns 0, which happens at the latest once the buffer is full and
            // the requested count drops to 0.
            do {
                read = stream.Read(buffer, position, buffer.Length - position);
                position += read;
            } while (read > 0);

            // Only IOException and ObjectDisposedException are caught and reported through
            // WriteFailed; other exceptions propagate to the caller.
            try {
                targetStream.Write(buffer, 0, buffer.Length);
            }
            catch (IOException) {
                OnWriteFailed();
            }
            catch (ObjectDisposedException) {
                OnWriteFailed();
            }
        }

        private void OnWriteFailed() {
            if (WriteFailed != null) {
                WriteFailed(this, EventArgs.Empty);
            }
        }

        public event EventHandler WriteFailed;
        private Stream targetStream;
    }
}
