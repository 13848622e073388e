/*
 * Adapts a bin file with four typed file-level options: DriveCurrent as CurrentType, HandDistance
 * as DistanceType, Oscillator as SwitchType and ReleaseVoltage as VoltageType. Unlisted items go
 * to BinFileWarp. Unlike Ny9UBinfile, DriveCurrent here is read as CurrentType rather than
 * SwitchType.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny9UBBinfile : BinFileWarp
    {
        public Ny9UBBinfile(IBinFile binfile, IConfig config, Quaneno.Core.OtpId? otp)
            :base(binfile, config, otp)
        { }
        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.DriveCurrent:
                    return GetFileOption<CurrentType>(option);
                case OptionItem.HandDistance:
                    return GetFileOption<DistanceType>(option);
                case OptionItem.Oscillator:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.ReleaseVoltage:
                    return GetFileOption<VoltageType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
