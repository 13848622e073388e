using System;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// The outcome of one conversion: whether it worked, why not, and the sizes of what it built.
    /// </summary>
    public class ConvertResult
    {
        public bool Ok { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// ROM used by the built program, in the unit of the chip family (words or bytes).
        /// </summary>
        public int TotalRomSize { get; set; }

        public int TotalSpiSizeInByte { get; set; }
    }
}
