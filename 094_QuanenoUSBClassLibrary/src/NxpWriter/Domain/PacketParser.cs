/*
 * Checks an adapter reply in place. A first byte of 0x02 means failure, and shorter replies report
 * size 0. Replies of six or more bytes carry a 4-byte little-endian length, and they pass only
 * when that much data follows the 5 header bytes.
 */
namespace NxpWriter.Domain
{
    internal static class PacketParser
    {
        private const byte AICE_FAIL = 0x02;
        public static bool Parse(Packet inPacket, out int size)
        {
            var packetSize = inPacket.Size();

            if (packetSize <= 0)
            {
                size = 0;
                return false;
            }
            inPacket.ResetRead();
            if (inPacket.Read1Byte() == AICE_FAIL)
            {
                size = 0;
                return false;
            }
            if (packetSize >= 6)
            {
                size = (int)inPacket.Read4Byte(true);
                if (packetSize < 5 + size)
                {
                    return false;
                }
                return true;
            }

            size = 0;
            return true;
        }
    }
}
