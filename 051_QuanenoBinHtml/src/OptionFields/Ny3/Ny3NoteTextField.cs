/*
 * Extends the base note text with a verification reminder. It is added only when the document is
 * not the internal confirm table, the chip is not a mask chip, the build type is not Otp, and the
 * chip family is Ny_3.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.ProjectOption;
using Quaneno.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny3
{
    internal class Ny3NoteTextField : NoteTextField
    {
        private readonly ConfigData _config;

        public Ny3NoteTextField(ConfigData config) : base(config)
        {
            _config = config;
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            string txt = base.GetText(config, binfile);

            // True for OTP parts, because it is the inverse of the chip's mask flag.
            var isOtp = !binfile.GetChip().IsMaskChip;
            // Reads the stored constructor config and is true for any build type except Otp.
            var isMask = _config.BuildType != BuildType.Otp;
            var isNy3 = binfile.GetChip().ChipFamily == ChipFamily.Ny_3;

            // The DocType check uses the config argument, while the build type check uses the
            // stored config.
            if (config.DocType != DocType.InternalConfirmTable && isOtp && isMask && isNy3) 
            {
                txt += " Transferring NY3P(B) to NY3(B), the file must be verified on NY3(B)_FDB or NY_Romter.";
            }

            return txt;
        }
    }
}
