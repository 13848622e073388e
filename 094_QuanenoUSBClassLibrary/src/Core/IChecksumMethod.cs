using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Core
{
    /// <summary>
    /// Represents a method of calculating the data checksum.
    /// </summary>
    public interface IChecksumMethod
    {
        /// <summary>
        /// startIndex selects where in dataBytes the calculation begins; the result is an int whose
        /// width and wrapping depend on the implementation.
        /// </summary>
        int DataChecksumCalculation(IEnumerable<byte> dataBytes, int startIndex);
    }
}
