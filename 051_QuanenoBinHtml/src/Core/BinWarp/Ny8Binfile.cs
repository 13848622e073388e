/*
 * Adapts a bin file that reads the ReleaseVoltage option as a VoltageType, leaving every other
 * file option to the BinFileWarp base class.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
namespace Quaneno.Bin.Html.Core.BinWarp
{
    class Ny8Binfile:BinFileWarp
    {
        public Ny8Binfile(IBinFile binfile, IConfig config, Quaneno.Core.OtpId? otp)
            :base(binfile, config, otp)
        { }
        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.ReleaseVoltage:
                    return GetFileOption<VoltageType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
