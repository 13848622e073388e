/*
 * Adjusts the code-number trim offset for NY4 and NY5 chips in mask builds documented as internal
 * confirm tables. The amount added is chosen by the system voltage option.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny45
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Core.ProjectOption;
    using Quaneno.Core;

    internal class Ny45CodeNoField : CodeNo
    {
        public Ny45CodeNoField(IConfigImp config)
            : base(config)
        {
        }

        protected override double FixTrimOffset(double trimOffset, ICoderConfig coderConfig, IBinFileWarp binfile)
        {
            ChipFamily family = binfile.GetChip().ChipFamily;
            if (coderConfig.BuildType == BuildType.Mask)
            {
                if (family == ChipFamily.Ny4 || family == ChipFamily.Ny5)
                {
                    if (coderConfig.DocType == DocType.InternalConfirmTable)
                    {
                        // Trace: an offset of 1.000 becomes 1.003 for VoltageType.Below3_6 and
                        // 1.005 for Up4_5; any other voltage value leaves it unchanged.
                        ITypeResult<VoltageType> voltageResult = (ITypeResult<VoltageType>)binfile.GetOption(OptionItem.SystemVoltage);
                        if (voltageResult.Value == VoltageType.Below3_6)
                            return trimOffset + 0.003;
                        if (voltageResult.Value == VoltageType.Up4_5)
                            return trimOffset + 0.005;
                    }
                }
            }

            return trimOffset;
        }
    }
}
