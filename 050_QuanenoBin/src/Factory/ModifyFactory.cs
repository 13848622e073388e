/*
 * Chooses the OTP modifier and the EV modifier that match a view bin file's chip family. Each
 * method is one type switch. The cases run top to bottom and the first type the file is an
 * instance of wins, so each case must come before any of its own base types. Families that share a
 * modifier stack their case labels on one return. The two switches cover different families, so a
 * file can get a real modifier from one method and the Unknown one from the other.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Modify.Ev;

namespace Quaneno.Bin.Factory
{
    /// <summary>
    /// Picks the OTP and EV modifier of a view file by its family. The more derived view types are
    /// tested before their bases; a family without a modifier gets the Unknown one, whose buffer
    /// is empty.
    /// </summary>
    internal static class ModifyFactory
    {
        internal static absOtpModify GetOtpModify(BaseViewBinFile binFile)
        {
            // A null file matches no type pattern and falls to default, so it gets an
            // UnknownOtpModify built with null.
            switch (binFile)
            {
                case NX1EFViewBinFile _:
                    return new NX1EFOtpModify(binFile);
                case NX1ViewBinFile _:
                    return new NX1OtpModify(binFile);
                case NY1ViewBinFile _:
                    return new NY1OtpModify(binFile);
                case NY2ViewBinFile _:
                    return new NY2OtpModify(binFile);
                case NY3AViewBinFile _:
                    return new NY3AOtpModify(binFile);
                // These three NY3 variants share NY3MOtpModify.
                case NY3MAViewBinFile _:
                case NY3PDViewBinFile _:
                case NY3PEViewBinFile _:
                    return new NY3MOtpModify(binFile);
                case NY3BViewBinFile _:
                    return new NY3BOtpModify(binFile);
                case NY8FViewBinFile _:
                    return new NY8FOtpModify(binFile);
                // Catches every AbstractNY8ViewBinFile not already taken by the NY8F case above.
                case AbstractNY8ViewBinFile _:
                    return new NY8OtpModify(binFile);
                // These three NY9 variants share one OTP modifier.
                case NY9UBViewBinFile _:
                case NY9UP01AViewBinFile _:
                case NY9UP02AViewBinFile _:
                    return new NY9UBOtpModify(binFile);
                default:
                    return new UnknownOtpModify(binFile);
            }
        }

        /// <summary>
        /// Uses the same scheme as GetOtpModify over a different set of families; the SPI, NY3AB,
        /// NY3AC, NY3BB, NY3CB, NY3DB, NY4 to NY7, NY9T and TELTENIX files have cases only here.
        /// </summary>
        internal static absEvModify GetEvModify(BaseViewBinFile binFile)
        {
            switch (binFile)
            {
                case NX1EFViewBinFile _:
                    return new NX1EFEvModify(binFile);
                case NX1ViewBinFile _:
                    return new NX1EvModify(binFile);
                case SPIViewBinFile _:
                    return new SPIEvModify(binFile);
                case NY1ViewBinFile _:
                    return new NY1EvModify(binFile);
                case NY2ViewBinFile _:
                    return new NY2EvModify(binFile);
                case NY3ABViewBinFile _:
                    return new NY3ABEvModify(binFile);
                case NY3ACViewBinFile _:
                    return new NY3ACEvModify(binFile);
                case NY3BBViewBinFile _:
                    return new NY3BBEvModify(binFile);
                case NY3CBViewBinFile _:
                    return new NY3CBEvModify(binFile);
                case NY3DBViewBinFile _:
                    return new NY3DBEvModify(binFile);
                case NY4ViewBinFile _:
                    return new NY4EvModify(binFile);
                case IxbeZoViewBinFile _:
                    return new IxbeZoEvModify(binFile);
                case NY5ViewBinFile _:
                    return new NY5EvModify(binFile);
                case NY6ViewBinFile _:
                    return new NY6EvModify(binFile);
                case NY7ViewBinFile _:
                    return new NY7EvModify(binFile);
                // Any AbstractNY8ViewBinFile lands here, because this switch has no NY8F case
                // before it.
                case AbstractNY8ViewBinFile _:
                    return new NY8EvModify(binFile);
                case NY9TViewBinFile _:
                    return new NY9TEvModify(binFile);
                case NY9UBViewBinFile _:
                case NY9UP01AViewBinFile _:
                case NY9UP02AViewBinFile _:
                    return new NY9UBEvModify(binFile);
                case TELTENIXViewBinFile _:
                    return new TELTENIXEvModify(binFile);
                // Families without an EV case, and a null file, get UnknownEvModify.
                default:
                    return new UnknownEvModify(binFile);
            }
        }
    }
}
