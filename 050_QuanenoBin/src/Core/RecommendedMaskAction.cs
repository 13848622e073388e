/*
 * Chooses the recommended mask ROM id for a bin file. A mask chip simply returns its own MaskPN.
 * Otherwise the chip series decides which stored option is read. If the needed option is missing,
 * or the series is not listed, the result is MaskRomId.NotUsed.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class RecommendedMaskAction : IBinFileAction<MaskRomId>
    {
        protected IBinFile BinFile { get; }

        internal RecommendedMaskAction(IBinFile binFile)
        {
            this.BinFile = binFile;
        }

        public MaskRomId Execute()
        {
            if (this.BinFile.Chip.IsMaskChip)
            {
                return this.BinFile.Chip.MaskPN;
            }
            switch (this.BinFile.Chip.ChipSeries)
            {
                case ChipSeries.NY8A:
                case ChipSeries.NY8B:
                case ChipSeries.NY8C:
                case ChipSeries.NY8D:
                case ChipSeries.NY8E:
                case ChipSeries.NY8F:
                    // For NY8A through NY8F, the recommended used ROM size is mapped to a mask id
                    // by BinFileManager.
                    if (!this.BinFile.TryGetOption(OptionItem.RecommendedUsedRom, out Option<long> romSize))
                    {
                        return MaskRomId.NotUsed;
                    }
                    return BinFileManager.RecommendedMask(this.BinFile.Chip.ChipSeries, romSize.Value);
                case ChipSeries.NY8A002D:
                case ChipSeries.NY8A002F:
                case ChipSeries.NY8A004D:
                case ChipSeries.NY8A004F:
                case ChipSeries.NY8A008D:
                case ChipSeries.NY8A008F:
                case ChipSeries.NY8A016:
                case ChipSeries.NY8A016A:
                case ChipSeries.NY8A016AU:
                case ChipSeries.NY8A016BA:
                case ChipSeries.NY8A016BAU:
                case ChipSeries.NY8A016B:
                case ChipSeries.NY8A016D:
                case ChipSeries.NY8A016E:
                case ChipSeries.NY8A024E:
                case ChipSeries.NY8A032E:
                case ChipSeries.NY8A024CU:
                case ChipSeries.NY8A032A:
                case ChipSeries.NY8A032AU:
                case ChipSeries.NY8A024C:
                case ChipSeries.NY8A032D:
                    // For this group, a recommended IC name wins and is resolved through
                    // MaskRomManager. Only when it is absent does the stored mask body id decide.
                    if (this.BinFile.TryGetOption(OptionItem.RecommendedIC, out Option<string> body))
                    {
                        return MaskRomManager.GetBody(body.Value).Id;
                    }
                    if (!this.BinFile.TryGetOption(OptionItem.MaskBodyId, out Option<byte> id))
                    {
                        return MaskRomId.NotUsed;
                    }
                    return BinFileManager.RecommendedMask(this.BinFile.Chip.ChipSeries, id.Value);
                case ChipSeries.TinywhaleE:
                case ChipSeries.TinywhaleF:
                case ChipSeries.TNY8A:
                case ChipSeries.TNY8B:
                    // These series accept only a recommended IC name, with no numeric fallback.
                    if (!this.BinFile.TryGetOption(OptionItem.RecommendedIC, out Option<string> ic))
                    {
                        return MaskRomId.NotUsed;
                    }
                    return MaskRomManager.GetBody(ic.Value).Id;
                default:
                    return MaskRomId.NotUsed;
            }
        }
    }
}
