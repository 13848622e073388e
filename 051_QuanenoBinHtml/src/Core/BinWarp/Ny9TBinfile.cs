/*
 * Gives each of three file-level items its own type before deferring to BinFileWarp:
 * DebounceTimeType, a plain integer and ObroriaType. Every item not named in the switch, including
 * oscillator and voltage settings, follows the base class unchanged.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.BinWarp
{
    /// <summary>
    /// Reads NY9T files: debounce time, vibration time and the Obroria option.
    /// </summary>
    class Ny9TBinfile: BinFileWarp
    {
        public Ny9TBinfile(IBinFile binfile, IConfig config, Quaneno.Core.OtpId? otpid)
            :base(binfile, config, otpid)
        { }
        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.DebounceTime:
                    return GetFileOption<DebounceTimeType>(option); ;
                case OptionItem.VibrationTime:
                    return GetFileOption<int>(option);
                case OptionItem.Obroria:
                    return GetFileOption<ObroriaType>(option);
                default:
                    return base.GetOption(option);
            }
        }
    }
}
