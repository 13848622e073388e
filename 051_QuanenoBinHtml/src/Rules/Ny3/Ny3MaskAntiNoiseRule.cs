/*
 * Sets the anti-noise text from the tool version and document type. Tool versions below 2.0 always
 * show "Disable". From 2.0 on the original result is kept, except in internal confirm tables,
 * which get "(KEY)" or "(SYSEN)" appended.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    class Ny3MaskAntiNoiseRule : AbstractRule
    {
        ConfigData _config;

        public Ny3MaskAntiNoiseRule(ConfigData config)
        {
            _config = config;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig, _config);
        }

        private class Field : OptionFieldAdapter
        {
            private readonly ConfigData _config;

            public Field(IOptionField other, ConfigData config) : base(other)
            {
                _config = config;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                // The original result is read with GetText only from tool 2.0 on; a null result
                // is then returned as it is.
                var orig = base.GetOption(target, binfile);

                // A version string that fails to parse leaves ver at 0, so the file is handled
                // like a pre-2.0 file.
                double.TryParse(binfile.ToolVersion, System.Globalization.NumberStyles.Float, new System.Globalization.CultureInfo("en-US"), out var ver);
                if (ver >= 2.0 && _config.DocType != DocType.InternalConfirmTable)
                    return orig;

                string text;
                if (ver < 2.0)
                    text = "Disable";
                else if (orig == null)
                    return orig;
                else
                    text = orig.GetText();


                // Example: tool "1.5" in an internal confirm table gives "Disable(KEY)", and "2.1"
                // with original text "Enable" gives "Enable(SYSEN)". Any text other than "Disable"
                // gets "(SYSEN)".
                if(_config.DocType == DocType.InternalConfirmTable)
                {
                    if (text == "Disable")
                        text += "(KEY)";
                    else
                        text += "(SYSEN)";
                }


                return new ChangeTextResult(text, orig);
            }
        }
    }
}
