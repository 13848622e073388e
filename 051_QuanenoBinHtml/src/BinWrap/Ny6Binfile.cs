/*
 * Wraps a bin file for the NY6 chip. PASEN reads as a SwitchType and LDO as an LDOType. BVDD reads
 * as an array of VoltageType values, so its result holds several voltages, not one; other items go
 * to the base.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny6Binfile : BinFileWrap
    {
        public Ny6Binfile(IBinFile binfile, ConfigData config, OtpId? otp) : base(binfile, config, otp)
        {

        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.PASEN:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.BVDD:
                    return GetFileOption<VoltageType[]>(option);
                case OptionItem.LDO:
                    return GetFileOption<LDOType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
