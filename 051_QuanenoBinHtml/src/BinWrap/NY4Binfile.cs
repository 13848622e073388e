/*
 * Wraps a bin file for the NY4 chip. PASEN is read as a SwitchType, and every other option item is
 * left to BinFileWrap.GetOption.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.BinWrap
{
    class NY4Binfile : BinFileWrap
    {
        public NY4Binfile(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid)
        {

        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.PASEN:
                    return GetFileOption<SwitchType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
