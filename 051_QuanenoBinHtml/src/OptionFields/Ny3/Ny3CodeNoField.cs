/*
 * Adds a series-specific amount to the trim offset that CodeNo uses, but only for mask builds that
 * produce the internal confirm table. Every other combination returns the offset unchanged.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Bin.Html.ProjectOption;

namespace Quaneno.Bin.Html.OptionFields.Ny3
{
    internal class Ny3CodeNoField : CodeNo
    {
        public Ny3CodeNoField(ConfigData config) : base(config)
        {
        }

        protected override double FixTrimOffset(double trimOffset, ConfigData coderConfig, IBinFileWrap binfile)
        {
            // Mask build and internal confirm table must both hold before any series is checked.
            if (coderConfig.BuildType == BuildType.Mask)
            {
                if (coderConfig.DocType == DocType.InternalConfirmTable)
                {
                    ChipSeries series = binfile.GetChip().ChipSeries;
                    switch (series)
                    {
                        case ChipSeries.NY3C:
                            // Example: an offset of 0.10 becomes 0.13 for NY3C.
                            return trimOffset + 0.03;
                        case ChipSeries.NY3CP:
                        case ChipSeries.NY3CPS:
                            // NY3CP and NY3CPS share an adjustment of 0.02, so 0.10 becomes 0.12.
                            return trimOffset + 0.02;
                        default:
                            break;
                    }
                }
            }
            // Series not listed, and non-mask or non-confirm documents, keep the offset as given.
            return trimOffset;
        }
    }
}
