/*
 * Wraps a bin file for the IxbeZo chip and changes only how options are looked up. Seven option
 * items are read from the file through GetFileOption, each with a fixed result type. Every other
 * item goes unchanged to BinFileWrap.GetOption, and the constructor just passes its arguments to
 * the base.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.BinWrap
{
    /// <summary>
    /// Wrapper for IxbeZo.
    /// </summary>
    class IxbeZoBinfile : BinFileWrap
    {
        public IxbeZoBinfile(IBinFile binfile, ConfigData config, OtpId? otp) : base(binfile, config, otp)
        {

        }

        public override IResult GetOption(OptionItem option)
        {
            // The type argument decides how the raw file value is read. The switch items use
            // SwitchType, AcouCompressor and EXT_BGL use QualityType, and DVDD_SEL uses
            // OutputInitialType.
            switch (option)
            {
                case OptionItem.E_OTPERM:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.PASEN:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.OPT_LVR:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.AcouCompressor:
                    return GetFileOption<QualityType>(option);
                case OptionItem.DVDD:
                    return GetFileOption<SwitchType>(option);
                case OptionItem.DVDD_SEL:
                    return GetFileOption<OutputInitialType>(option);
                case OptionItem.EXT_BGL:
                    return GetFileOption<QualityType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
