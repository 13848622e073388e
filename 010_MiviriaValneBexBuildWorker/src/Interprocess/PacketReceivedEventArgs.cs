/*
 * Carries one received packet's bytes to event handlers; the constructor stores the given array
 * reference directly.
 */
namespace Miviria.ValneBex.BuildWorker.Interprocess {
    using System;

    public class PacketReceivedEventArgs : EventArgs {
        public byte[] Packet {
            get { return packet; }
        }

        public PacketReceivedEventArgs(byte[] packet) {
            this.packet = packet;
        }

        private byte[] packet;
    }
}
