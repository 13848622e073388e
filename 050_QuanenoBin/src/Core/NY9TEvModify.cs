/*
 * Copies the NY9T view's EV bytes, overlays any PAL EV data starting at byte 190, then forces byte
 * 100 to 0x0F.
 */
namespace Quaneno.Bin.Core
{
    internal class NY9TEvModify : absEvModify
    {
        public NY9TEvModify(IBinFile binFile) : base(binFile) { }

        private NY9TViewBinFile ViewBinFile => BinFile as NY9TViewBinFile;

        internal override void Execute()
        {
            EvBuffer = new ByteBuffer(ViewBinFile.EvBuffer, 1, 0x00);
            if (ViewBinFile.PalBuffer.ContainsKey(RawDataType.Ev))
            {
                for (int i = 0; i < ViewBinFile.PalBuffer[RawDataType.Ev].Length; i++)
                {
                    // The overlay length follows the PAL data, so longer data writes further past
                    // byte 190.
                    EvBuffer[190 + i] = ViewBinFile.PalBuffer[RawDataType.Ev][i];
                }
            }

            EvBuffer[100] = 0x0F;
        }
    }
}
