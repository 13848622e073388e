
/*
 * Picks the option-table builder for an OTP by the integer value of its ChipFamily: 128 or 129
 * selects McuOptionTable, 161 selects FlashTypeOptionTable, and any other value selects
 * SpeechOptionTable. It returns that builder's result for the same arguments unchanged, creating a
 * new builder on every call.
 */
namespace Quaneno.USBClassLibrary.Core
{
    internal static class ChipOptionTableManager
    {
        private const int McuFamilyFirst = 128;
        private const int McuFamilyLast = 129;
        private const int FlashTypeFamily = 161;

        internal static OptionTableResult GetChipOptionTable(Quaneno.Core.Otp currentOtp, Quaneno.Bin.Core.IBinFile binFile, WriterConfigData configData, bool mixedBodyMode)
        {
            IChipOptionTable optionTable;
            var family = (int)currentOtp.Family;
            if (family == McuFamilyFirst || family == McuFamilyLast)
            {
                optionTable = new McuOptionTable();
            }
            else if (family == FlashTypeFamily)
            {
                optionTable = new FlashTypeOptionTable();
            }
            else
            {
                optionTable = new SpeechOptionTable();
            }
            return optionTable.GetChipOptionTable(currentOtp, binFile, configData, mixedBodyMode);
        }
    }
}
