/*
 * Product details for a generated binary file: its name, length and checksum, the client and
 * product names, the chip series, and capacity limits.
 */
namespace Quaneno.NorriTec.Core
{
    using System.Runtime.CompilerServices;

    public class Ny1BinProductInfo
    {
        public string BinFileName { get; set; } = string.Empty;

        public long BinFileLength { get; set; }

        public string CheckSum { get; set; } = string.Empty;

        public string Client { get; set; } = string.Empty;

        public string ProductName { get; set; } = string.Empty;

        public string ProductVersion { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to IcSeries.EV, while the strings start empty and the counts start at 0.
        /// </summary>
        public IcSeries IcName { get; set; } = IcSeries.EV;

        public int MaxSentenceCount { get; set; }

        public long MaxDataRomsize { get; set; }
    }
}
