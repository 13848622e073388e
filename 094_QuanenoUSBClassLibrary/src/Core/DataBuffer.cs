/*
 * Holds a chip query result and two IChecksumMethod implementations that reduce a byte sequence to
 * an int sum.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.USBClassLibrary.Core
{
    /// <summary>
    /// Immutable record of one chip query; only code in this assembly can create or read it.
    /// </summary>
    public class GetChipResult
    {
        internal bool CpPass { get; }
        internal bool VddCheck { get; }
        internal Otp Otp { get; }

        internal bool ChipInserted { get; }

        internal GetChipResult(bool cpPass, bool vddCheck, Otp otp, bool chipInserted)
        {
            CpPass = cpPass;
            VddCheck = vddCheck;
            Otp = otp;
            ChipInserted = chipInserted;
        }
    }

    public class ChecksumAddMethod : IChecksumMethod
    {
        public int DataChecksumCalculation(IEnumerable<byte> dataBytes, int startIndex = 0)
        {
            // Plain sum of every byte as an int. An empty sequence gives 0, and startIndex is
            // ignored.
            return dataBytes.Aggregate(0, (current, t) => current + t);
        }
    }

    public class ChecksumXorMethod : IChecksumMethod
    {
        public int DataChecksumCalculation(IEnumerable<byte> dataBytes, int startIndex = 0)
        {
            var checksum = 0;
            foreach (var b in dataBytes)
            {
                // Each byte is XORed with its running position (starting at startIndex) before
                // being added. For example, bytes {1, 1} from 0 give (1^0)+(1^1) = 1.
                checksum += b ^ startIndex;
                ++startIndex;
            }

            return checksum;
        }
    }
}
