/*
 * Adjusts the trim offset used by the code-number field for NY3 chips. Only mask builds documented
 * as internal confirm tables get a per-series increment.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Core.ProjectOption;

    internal class Ny3CodeNoField : CodeNo
    {
        public Ny3CodeNoField(IConfigImp config)
            : base(config)
        {
        }

        protected override double FixTrimOffset(double trimOffset, ICoderConfig coderConfig, IBinFileWarp binfile)
        {
            if (coderConfig.BuildType == BuildType.Mask
                && coderConfig.DocType == DocType.InternalConfirmTable)
            {
                // Series not listed fall through unchanged; for example a trim offset of 1.00
                // becomes 1.03 on Ny3PBNp and 1.02 on Ny3B or Ny3Bm.
                switch (binfile.GetChip().ChipSeries)
                {
                    case Quaneno.Core.New.ChipSeries.Ny3PBNp: return trimOffset + 0.03;
                    case Quaneno.Core.New.ChipSeries.Ny3B:
                    case Quaneno.Core.New.ChipSeries.Ny3Bm: return trimOffset + 0.02;
                }
            }

            return trimOffset;
        }
    }
}
