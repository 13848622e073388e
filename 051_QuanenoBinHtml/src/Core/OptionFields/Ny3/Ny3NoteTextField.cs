/*
 * Extends the base note text with a transfer warning for NY3-family chips that are not mask chips.
 * The warning appears only while the stored build type is anything other than OTP, and never in
 * internal confirm tables.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Core.ProjectOption;
    using Quaneno.Core;

    internal class Ny3NoteTextField : NoteTextField
    {
        private readonly IConfigImp _config;

        public Ny3NoteTextField(IConfigImp config)
            : base(config)
        {
            this._config = config;
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            var text = base.GetText(config, binfile);
            bool flagIsOtp = !binfile.GetChip().IsMaskChip;
            // The build-type check reads the config stored at construction, while the
            // document-type check reads the argument.
            bool flagIsMask = this._config.BuildType != BuildType.Otp;
            bool flagIsNy3 = binfile.GetChip().ChipFamily == ChipFamily.Ny3;

            if (config.DocType != DocType.InternalConfirmTable
                && flagIsOtp
                && flagIsMask
                && flagIsNy3)
            {
                text += " Transferring NY3P(B) to NY3(B), the file must be verified on NY3(B)_FDB or NY_Romter.";
            }

            return text;
        }
    }
}
