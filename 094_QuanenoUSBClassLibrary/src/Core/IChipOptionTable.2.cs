/*
 * Declares one call that builds an option table result from a chip, a bin file, writer config and
 * a mixed-body flag.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Core.Sys;
using Quaneno.Tools;

namespace Quaneno.USBClassLibrary.Core
{
    internal interface IChipOptionTable
    {
        OptionTableResult GetChipOptionTable(Otp currentOtp, IBinFile binFile, WriterConfigData configData, bool mixedBodyMode);
    }
}
