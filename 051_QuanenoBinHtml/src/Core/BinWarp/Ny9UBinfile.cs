/*
 * Adapts a bin file that reads DriveCurrent and Oscillator as SwitchType and ReleaseVoltage as
 * VoltageType, passing all other items to BinFileWarp. Ny9UBBinfile reads the same DriveCurrent
 * item as CurrentType instead.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny9UBinfile: BinFileWarp
    {
        public Ny9UBinfile(IBinFile binfile, IConfig config, Quaneno.Core.OtpId? otp)
            :base(binfile, config, otp)
        { }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.DriveCurrent:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.ReleaseVoltage:
                    return GetFileOption<VoltageType>(option);
                case OptionItem.Oscillator:
                    return GetFileOption<SwitchType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
