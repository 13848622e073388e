using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Quaneno.Networking
{
    /// <summary>
    /// Fetches network time over SNTP from a public pool and shifts it by a fixed hour offset
    /// instead of using local time zone rules.
    /// </summary>
    public static class StdTimeClient
    {
        /// <summary>
        /// Returns DateTime.MinValue when anything fails, such as DNS, the socket, or a short
        /// reply, so callers must check for it rather than catch.
        /// </summary>
        public static DateTime GetTime(int iUTCAdd = 8)
        {
            DateTime dtTime;
            try
            {
                //The first byte of the NTP client request is set to 27 [00011011].
                var ntpData = new byte[0x30];
                // 0x1B puts leap indicator 0, version 3 and mode 3 (client) into the first byte;
                // the other 47 bytes stay zero.
                ntpData[0] = 0x1B;
                //Setup a UDP end point.
                IPEndPoint ipEndPoint = new IPEndPoint(Dns.GetHostEntry("pool.ntp.org").AddressList[0], 123);
                //Create a socket
                Socket sSocket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
                //Send blank ntp packet to the time server
                sSocket.Connect(ipEndPoint);
                sSocket.ReceiveTimeout = 3000;
                sSocket.Send(ntpData);
                // Receive times out on an unanswered request, which throws and yields MinValue; the
                // reply overwrites the request buffer in place.
                sSocket.Receive(ntpData);
                sSocket.Close();//Close the socket connection
                //At position 40 and 44 there exist a 8 bytes length array of time
                ulong milliseconds;


                //We use ulong because ulong represents unsigned long
                var intPart = (ulong)BitConverter.ToUInt32(ntpData, 40);//The BitConverter class converts base data types to an array of bytes, and an array of bytes to base data types.
                // Bytes 40 to 47 hold the transmit timestamp as 32-bit seconds since 1900 and a
                // 32-bit binary fraction.
                var fractPart = (ulong)BitConverter.ToUInt32(ntpData, 44);

                //Convert Big-Endian to Little-Endian
                //since x86 machine is little-endian
                intPart = SwapEndianness(intPart);
                // NTP fields are big-endian and BitConverter follows the host order, so both words
                // are byte-reversed here.
                fractPart = SwapEndianness(fractPart);

                //NTP seconds are counted since 1900.
                //We work in milliseconds, so we need to times it by 1000
                milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000);
                //**UTC** time
                var networkDateTime = new DateTime(1900, 1, 1).AddMilliseconds((long)milliseconds);

                //So in Taiwan, add the UTC time by 8
                dtTime = networkDateTime.AddHours(iUTCAdd);
            }
            catch
            {
                // Any exception maps to MinValue, including a bad offset that pushes AddHours out
                // of range.
                dtTime = DateTime.MinValue;
            }
            //Return a new datetime objec
            return dtTime;
        }

        /// <summary>
        /// Only the low 32 bits are reversed, e.g. 0x11223344 becomes 0x44332211; the result fits
        /// back in ulong without loss.
        /// </summary>
        private static uint SwapEndianness(ulong x)
        {
            var bytes = System.BitConverter.GetBytes((uint)(x & 0xFFFFFFFF)).ToList(); ;
            bytes.Reverse();
            return BitConverter.ToUInt32(bytes.ToArray(), 0);
        }
    }
}
